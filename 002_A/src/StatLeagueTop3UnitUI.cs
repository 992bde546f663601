/*
 * Displays one ranking entry: a rank, an optional hero portrait and hero name, the player's name,
 * and the stat value with a unit suffix. Awake hides the content so nothing shows before Init.
 * Init with null hides the content again. Init with data shows the content and colours the entry
 * yellow when its account matches the player's name. The overload that takes a rank writes the
 * rank label first, then delegates to the main Init.
 */
using UnityEngine;

public class StatLeagueTop3UnitUI : MonoBehaviour
{
    [SerializeField] private UILabel Rank = null;
    [SerializeField] private UITexture HeroPortrait = null;
    [SerializeField] private UILabel HeroName = null;
    [SerializeField] private UILabel PlayerName = null;
    [SerializeField] private UILabel StatValue = null;
    [SerializeField] private UILabel StatText = null;

    private void Awake()
    {
        // The portrait and hero name are checked before use because they may be left unassigned on
        // some prefabs; the three labels below are assumed to be present.
        if(this.HeroPortrait)
        {
            this.HeroPortrait.gameObject.SetActive(false);
        }
        if(this.HeroName)
        {
            this.HeroName.gameObject.SetActive(false);
        }
        this.PlayerName.gameObject.SetActive(false);
        this.StatValue.gameObject.SetActive(false);
        this.StatText.gameObject.SetActive(false);
    }

    public void Init(GamePlayerHistory.TopInfo info, int unitTextId, bool shortenNumber)
    {
        if(info == null)
        {
            if(this.HeroPortrait)
            {
                this.HeroPortrait.gameObject.SetActive(false);
            }
            if(this.HeroName)
            {
                this.HeroName.gameObject.SetActive(false);
            }
            this.PlayerName.gameObject.SetActive(false);
            this.StatValue.gameObject.SetActive(false);
            this.StatText.gameObject.SetActive(false);
        }
        else
        {
            this.PlayerName.gameObject.SetActive(true);
            this.StatValue.gameObject.SetActive(true);
            this.StatText.gameObject.SetActive(true);
            var myInfo = info.account.Equals(GamePlayer.Instance.PlayerName);

            if(this.HeroPortrait != null)
            {
                // When no default skin exists, the portrait's active state is left unchanged, so
                // it keeps whatever state it had before this call.
                var skin = SkinClientRepository.Instance.FindDefaultByHeroId(info.heroid);

                if(skin != null)
                {
                    this.HeroPortrait.gameObject.SetActive(true);
                    // The thumbnail is loaded by path, built from the skin's texture directory
                    // followed by "/thumb".
                    string path = "Textures/HeroUI/" + skin.textureDir + "/thumb";
                    this.HeroPortrait.mainTexture = ResourceWrapper.Load(path, typeof(Texture)) as Texture;
                }
            }

            if(this.HeroName)
            {
                this.HeroName.gameObject.SetActive(true);
                var heroclient = HeroClientCSVRepository.Instance.Find(info.heroid);
                this.HeroName.text = heroclient != null ? heroclient.localname : string.Empty;
                this.HeroName.color = myInfo ? Color.yellow : Color.white;
            }

            this.PlayerName.text = info.account;
            this.PlayerName.color = myInfo ? Color.yellow : Color.white;

            // Example: with shortenNumber on, 2,000,000,000 passes 2,000,000 into text 30005;
            // values under 1,000,000,000 or with shortening off are shown in full.
            if(shortenNumber && info.value >= 1000000000)
                this.StatValue.text = GameData.UITextRepository.Instance.GetText(30005, GameDataUtility.GetNumberString(info.value / 1000));
            else
                this.StatValue.text = GameDataUtility.GetNumberString(info.value);

            this.StatValue.color = myInfo ? Color.yellow : Color.white;
            if(unitTextId != 0)
            {
                // The trailing space separates the number from the unit. StatText is moved to
                // StatValue's x plus its width, with y and z kept, so the unit follows the
                // number's length.
                this.StatValue.text += " ";
                Vector3 originalLocalPos = this.StatText.transform.localPosition;
                this.StatText.transform.localPosition = new Vector3(this.StatValue.transform.localPosition.x + (float)this.StatValue.width, originalLocalPos.y, originalLocalPos.z);
                this.StatText.text = GameData.UITextRepository.Instance.GetText(unitTextId);
            }
            else
                this.StatText.text = string.Empty;

            this.StatText.color = myInfo ? Color.yellow : Color.white;
        }
    }

    /// <summary>
    /// The rank label may be absent, so its text is set only when the label exists.
    /// </summary>
    public void Init(int rank, GamePlayerHistory.TopInfo info, int unitTextId, bool shortenNumber)
    {
        if(this.Rank)
        {
            this.Rank.text = GameData.UITextRepository.Instance.GetText(30001, rank.ToString());
        }
        this.Init(info, unitTextId, shortenNumber);
    }
}
