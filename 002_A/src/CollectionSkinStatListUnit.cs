/*
 * Lets the player preview a skin option's stats at each enchant level from 0 up to the given
 * maximum. Init starts at level 0. The up and down buttons step the level within that range, and
 * each change redraws the stat labels and the level display through the base class.
 */
using VALMEBEX.GameLogic.Data;

public class CollectionSkinStatListUnit : SkinStatListBase
{
    private SkinOptionData CurrentOptionData;

    private int CurrentEnchantCount;
    private int MaxEnchantCount;

    public override void Init(SkinOptionData optionData, int maxEnchantCount)
    {
        this.CurrentEnchantCount = 0;
        this.MaxEnchantCount = maxEnchantCount;
        this.CurrentOptionData = optionData;
        this.Refresh();
        this.gameObject.SetActive(true);
    }

    private void Refresh()
    {
        this.SetStatLabels(this.CurrentOptionData, this.CurrentEnchantCount);
        this.SetEnchantLevel(this.CurrentEnchantCount, this.MaxEnchantCount);
    }

    public void OnClickLevelUp()
    {
        // At the maximum, for example 5 of 5, a tap does nothing.
        if (this.CurrentEnchantCount < this.MaxEnchantCount)
        {
            this.CurrentEnchantCount++;
            this.Refresh();
        }
    }

    public void OnClickLevelDown()
    {
        // At level 0, a tap does nothing.
        if (this.CurrentEnchantCount > 0)
        {
            this.CurrentEnchantCount--;
            this.Refresh();
        }
    }
}
