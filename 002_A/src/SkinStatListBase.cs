/*
 * Base row for one skin stat slot, holding the stat name, value and enchant-level labels.
 * Subclasses override the empty Init overloads and OnLevelUp, and use the two protected setters to
 * fill the labels.
 */
using Assets.GameClient.Script.Base;
using UnityEngine;

public class SkinStatListBase : MonoBehaviour
{
    [SerializeField] private UILabel StatType;
    [SerializeField] private UILabel StatValue;
    [SerializeField] private UILabel EnchantLevel;

    public virtual void Init(VALMEBEX.GameLogic.Data.SkinOptionData optionData, int maxEnchantCount)
    { }

    public virtual void Init(int slotIdx, VALMEBEX.GameLogic.Data.SkinOptionData optionData, bool bHasSkin, int enchantCount = 0, int maxEnchantCount = 0, SkinEnchantCostTypeCSV enchantCost = null)
    { }

    protected void SetStatLabels(VALMEBEX.GameLogic.Data.SkinOptionData optionData, int enchantCount)
    {
        StatType.text = string.Format(GameData.UITextRepository.Instance.GetText(85), GameDataUtility.GetItemStatName(optionData.OptionType));
        StatValue.text = GameDataUtility.GetSkinStatText(optionData, enchantCount, true);
    }

    protected void SetEnchantLevel(int enchantCount, int maxEnchantCount)
    {
        // At the cap this shows text 87; otherwise it shows a fraction, e.g. 2 of 5 reads "2/5".
        EnchantLevel.text = enchantCount == maxEnchantCount ? GameData.UITextRepository.Instance.GetText(87) : string.Format("{0}/{1}", enchantCount, maxEnchantCount);
    }

    /// <summary>
    /// Only deactivates the row; its labels keep their text until the next Init.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void OnLevelUp()
    {

    }
}
