/*
 * Builds the hero info popup's skill and skin panels. A skill detail row loads its icon from the
 * hero's default skin folder and fills its name, level, cooldown, skill type and a colored
 * physical/magic damage tag from the skill tables. It creates its level-up effect once and replays
 * it when OnLevelUp is called. The level-up dialog fills a before row and an after row, checks the
 * upgrade row for the next level against owned items and gold, and sends the upgrade with a
 * one-based slot. The skin tab listens for refresh, enchant and user-info messages and redraws its
 * stat list and buttons from the player's hero and the skin tables.
 */
using Assets.GameClient.Script.Base;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// One skill row in the hero info popup. Init must run first: it stores the hero, skill and level
/// that RefreshUI and MakeTooltipText read back.
/// </summary>
public class HeroInfoPopupSkillDetailItemUI : MonoBehaviour
{
    /// <summary>
    /// Receives the row's click through the "OnSkillSelected" delegate that Init binds to Trigger.
    /// </summary>
    [SerializeField]
    private HeroInfoPopupSkillDetailCommon mainHandler;
    [SerializeField]
    private UITexture SkillIcon;
    [SerializeField]
    private UILabel SkillLevel;
    [SerializeField]
    private UILabel SkillName;
    [SerializeField]
    private UILabel SkillCooltime;
    [SerializeField]
    private UILabel SkillType;
    [SerializeField]
    private UILabel SkillDamageType;
    [SerializeField]
    private UILabel SkillDescription;
    /// <summary>
    /// Highlight object that SetSelected turns on or off.
    /// </summary>
    [SerializeField]
    private GameObject Selected;
    [SerializeField]
    private UISlider SkillLevelGauge;
    [SerializeField]
    private UILabel SkillLevelGaugeLabel;
    [SerializeField]
    private UIEventTrigger Trigger;
    /// <summary>
    /// Color tags for the damage-type label; the label is tinted physical, magic, or both.
    /// </summary>
    [SerializeField]
    private Color PhysicalTypeColor = Color.white;
    [SerializeField]
    private Color MagicTypeColor = Color.white;
    protected int mHeroId;
    protected int mSkillId;
    protected int mSkillLevel;
    /// <summary>
    /// Created on first use by InitSkillLevelUpEffect and reused after that, so it stays null if
    /// the prefab fails to load.
    /// </summary>
    protected HeroInfoPopupSkillLevelUpEffectController LevelUpEffectController;
    /// <summary>
    /// Text id whose string is placed before the level number in SkillLevel.
    /// </summary>
    protected int skillLevelTextPrefixId = 0x283c;
    [SerializeField]
    private string SkillLevelupEffectPrefabPath = "Prefab/SkillLevelUp/HeroSkillLevelUpEffect";

    /// <summary>
    /// Spawns the effect prefab as a child of this row only on the first call. Later calls reuse
    /// the existing controller and just re-run Init, which hides its tweens and effect roots again.
    /// </summary>
    private void InitSkillLevelUpEffect()
    {
        if (this.LevelUpEffectController == null)
        {
            GameObject original = ResourceWrapper.Load<GameObject>(this.SkillLevelupEffectPrefabPath);
            // If the prefab is not found, no controller is made and OnLevelUp does nothing.
            if (original == null)
            {
                return;
            }
            this.LevelUpEffectController = NGUITools.AddChild(base.gameObject, original).GetComponent<HeroInfoPopupSkillLevelUpEffectController>();
            // The spawned prefab may lack the controller component; GetComponent then gives null
            // and Init is skipped.
            if (this.LevelUpEffectController)
            {
                this.LevelUpEffectController.Init(this.SkillLevelGauge);
            }
        }
        else
        {
            this.LevelUpEffectController.Init(this.SkillLevelGauge);
        }
    }

    /// <summary>
    /// Stores the ids before anything else, so they are set even when the skin lookup fails.
    /// </summary>
    public void Init(HeroInfoPopupSkillDetailCommon handler, int heroId, int slot, int skillId, int skillLevel)
    {
        this.mainHandler = handler;
        this.mHeroId = heroId;
        this.mSkillId = skillId;
        this.mSkillLevel = skillLevel;
        SkinClientCSV heroSkin = SkinClientRepository.Instance.FindDefaultByHeroId(heroId);
        // With no default skin the row shows an error popup and stops: no icon, labels, click
        // binding or effect are set.
        if (heroSkin == null)
        {
            SceneManager.Instance.ShowConfirmPopup(0x2714, string.Empty, string.Empty, null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null);
        }
        else
        {
            // The icon name uses the one-based slot padded to three digits, so slot 0 loads
            // ".../icon_skill_001" and slot 11 loads ".../icon_skill_012".
            string path = "Textures/HeroUI/" + heroSkin.textureDir + "/icon_skill_" + (slot + 1).ToString("D3");
            this.SkillIcon.mainTexture = ResourceWrapper.Load(path) as Texture;
            this.RefreshUI();
            if ((bool)this.Trigger)
            {
                // The click calls the handler's OnSkillSelected with this row's slot.
                // EventDelegate.Set replaces any earlier delegates, so calling Init again does not
                // stack clicks.
                EventDelegate field = GameDataUtility.MakeIntParameterEventDelegate(handler, "OnSkillSelected", slot);
                EventDelegate.Set(this.Trigger.onClick, field);
            }
            this.InitSkillLevelUpEffect();
        }
    }

    protected string MakeTooltipText()
    {
        // Returns an empty string when the skill is missing. Otherwise it returns
        // a header line of effect type plus optional range and width, followed by the effect text.
        string tooltip = string.Empty;
        VALMEBEX.GameLogic.Data.SkillData data = VALMEBEX.GameLogic.Data.SkillDataRepository.Instance.Find(this.mSkillId);
        if (data == null)
        {
            return tooltip;
        }
        // Range is read for the current level; a range of 0 leaves it out of the header.
        float range = Battle.SkillTypeCatalog.GetByLevel(data.TargetableRangeByLevel, this.mSkillLevel);
        float width = 0f;
        // Only area skills of this data type have a width; all other skills keep width 0, so no
        // width part is added.
        if (data is VALMEBEX.GameLogic.Data.ObbAreaSkillData)
        {
            width = Battle.SkillTypeCatalog.GetByLevel((data as VALMEBEX.GameLogic.Data.ObbAreaSkillData).WidthByLevel, this.mSkillLevel);
        }
        string areaText = string.Empty;
        // Range and width are joined with ", " only when both are positive. For example, range 5
        // and width 2 give "<range text> : 5m, <width text> : 2m".
        if (range > 0f)
        {
            areaText = areaText + string.Format("{0} : {1}m", GameData.UITextRepository.Instance.GetText(0x4272), range.ToString());
        }
        if (width > 0f)
        {
            areaText = areaText + string.Format("{0}{1} : {2}m", (range > 0f) ? ", " : string.Empty, GameData.UITextRepository.Instance.GetText(0x4273), width.ToString());
        }
        string effectTypeText = GameDataUtility.GetSkillEffectTypeLocalString(data);
        // The area part is wrapped in an NGUI color tag and closed with "[-]". When it is empty,
        // the header is just the effect type text.
        string areaTag = (areaText.Length > 0) ? (" [fed201](" + areaText + ")[-]") : string.Empty;
        string header = effectTypeText + areaTag;
        string skillEffectString = GameDataUtility.GetSkillEffectString(this.mHeroId, this.mSkillId, this.mSkillLevel);
        tooltip = header + "\n" + skillEffectString;
        return tooltip;
    }

    /// <summary>
    /// Replays the level-up effect if the controller exists.
    /// </summary>
    public void OnLevelUp()
    {
        if (this.LevelUpEffectController != null)
        {
            this.LevelUpEffectController.Play();
        }
    }

    /// <summary>
    /// Redraws every label from the skill tables at mSkillLevel. If either the logic data or the
    /// client info row is missing, nothing is changed and the old text stays.
    /// </summary>
    protected void RefreshUI()
    {
        VALMEBEX.GameLogic.Data.SkillData data = VALMEBEX.GameLogic.Data.SkillDataRepository.Instance.Find(this.mSkillId);
        SkillInfoCSV skillInfoCSV = SkillInfoRepository.Instance.Find(this.mSkillId);
        if ((data != null) && (skillInfoCSV != null))
        {
            this.SkillLevel.text = GameData.UITextRepository.Instance.GetText(this.skillLevelTextPrefixId) + this.mSkillLevel;
            this.SkillName.text = skillInfoCSV.LocalName;
            // The per-level cooldown value is multiplied by 333333 ticks of 100 ns each. For
            // example, a value of 30 gives 9,999,990 ticks, which prints as "1.0" seconds with F1.
            TimeSpan span = new TimeSpan((long) (Battle.SkillTypeCatalog.GetByLevel(data.CoolTimeByLevel, this.mSkillLevel) * 333333L));
            this.SkillCooltime.text = span.TotalSeconds.ToString("F1") + " " + GameData.UITextRepository.Instance.GetText(0x2afa);
            this.SkillType.text = GameDataUtility.GetSkillTypeLocalString(data.SkillType);
            if (this.SkillDescription != null)
            {
                this.SkillDescription.text = skillInfoCSV.Description;
            }
            float physicalAmount = 0f;
            float magicalAmount = 0f;
            // Adds up the per-level damage amounts over every effect of the skill, split by damage
            // type. Other effect kinds and other damage types are ignored.
            foreach (VALMEBEX.GameLogic.Data.SkillAbilityData effect in data.EffectTable.Values)
            {
                foreach (VALMEBEX.GameLogic.Data.LogicEffectData logic in effect.EffectData)
                {
                    if (logic is VALMEBEX.GameLogic.Data.DamageEffectData)
                    {
                        VALMEBEX.GameLogic.Data.DamageEffectData damage = logic as VALMEBEX.GameLogic.Data.DamageEffectData;
                        if (damage.DamageType == VALMEBEX.GameLogic.Skills.DamageTypes.Physical)
                        {
                            physicalAmount += Battle.SkillTypeCatalog.GetByLevel(damage.AmountByLevel, this.mSkillLevel);
                        }
                        else if (damage.DamageType == VALMEBEX.GameLogic.Skills.DamageTypes.Magic)
                        {
                            magicalAmount += Battle.SkillTypeCatalog.GetByLevel(damage.AmountByLevel, this.mSkillLevel);
                        }
                    }
                }
            }
            string damageTypeText = string.Empty;
            string physicalColorTag = GameDataUtility.GetColorTag(this.PhysicalTypeColor);
            string magicColorTag = GameDataUtility.GetColorTag(this.MagicTypeColor);
            // The label shows both types when both totals are positive, one type when only one is,
            // and stays empty for skills that deal no damage.
            if ((physicalAmount > 0f) && (magicalAmount > 0f))
            {
                damageTypeText = string.Format("({0}{1}[-], {2}{3}[-])", new object[] { physicalColorTag, GameData.UITextRepository.Instance.GetText(0x426c), magicColorTag, GameData.UITextRepository.Instance.GetText(0x426d) });
            }
            else if (physicalAmount > 0f)
            {
                damageTypeText = string.Format("{0}({1})[-]", physicalColorTag, GameData.UITextRepository.Instance.GetText(0x426c));
            }
            else if (magicalAmount > 0f)
            {
                damageTypeText = string.Format("{0}({1})[-]", magicColorTag, GameData.UITextRepository.Instance.GetText(0x426d));
            }
            this.SkillDamageType.text = damageTypeText;
            Vector3 localPosition = this.SkillDamageType.transform.localPosition;
            // Puts the damage-type label right after the skill name: name x plus name width. It
            // keeps its own y and z, so the name label must already hold its new text.
            this.SkillDamageType.transform.localPosition = new Vector3(this.SkillName.transform.localPosition.x + this.SkillName.width, localPosition.y, localPosition.z);
            if ((this.SkillLevelGauge != null) && (this.SkillLevelGaugeLabel != null))
            {
                // Casting to float first avoids integer division. For example, level 3 with a
                // maximum of 10 fills the gauge to 0.3.
                float gaugeValue = ((float) this.mSkillLevel) / GlobalConstants.MaxSkillLevel;
                this.SkillLevelGauge.value = gaugeValue;
                // Reuses SkillLevel.text, so the gauge label also carries the level prefix text
                // before " / " and the maximum.
                this.SkillLevelGaugeLabel.text = this.SkillLevel.text + " / " + GlobalConstants.MaxSkillLevel;
            }
        }
    }

    public void SetSelected(bool selected)
    {
        this.Selected.SetActive(selected);
    }
}

/// <summary>
/// Drives one level-up flourish: a set of tweens and effect roots that stay hidden until Play.
/// </summary>
public class HeroInfoPopupSkillLevelUpEffectController : MonoBehaviour
{
    [SerializeField]
    private UITweener[] TweenList;
    [SerializeField]
    private GameObject[] EffectRootList;
    [SerializeField]
    private LevelUpEffectPositionUpdater PositionUpdateEffect;
    [SerializeField]
    private string SoundEffectName = string.Empty;

    /// <summary>
    /// Passes the progress bar to the position updater and hides every tween object and effect
    /// root, so nothing shows until Play.
    /// </summary>
    public void Init(UIProgressBar bar)
    {
        if (this.PositionUpdateEffect)
        {
            this.PositionUpdateEffect.ExpProgressBar = bar;
        }
        foreach (UITweener tweener in this.TweenList)
        {
            if (tweener)
            {
                tweener.gameObject.SetActive(false);
            }
        }
        foreach (GameObject effectRoot in this.EffectRootList)
        {
            if (effectRoot)
            {
                effectRoot.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Meant as a tween finish callback; it hides the object that finished, ready for the next
    /// Play.
    /// </summary>
    public void OnTweenFinished(GameObject tweenObj)
    {
        if (tweenObj)
        {
            tweenObj.SetActive(false);
        }
    }

    public void Play()
    {
        if (!string.IsNullOrEmpty(this.SoundEffectName))
        {
            SoundEffectManager.Instance.PlayClip(this.SoundEffectName, true);
        }
        foreach (UITweener tweener in this.TweenList)
        {
            if (tweener != null)
            {
                tweener.gameObject.SetActive(true);
                // Rewinding before PlayForward makes a replay start from the first frame, even if
                // the previous run had not finished.
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
        }
        foreach (GameObject effectRoot in this.EffectRootList)
        {
            if (effectRoot != null)
            {
                // Switching each root off and then on forces a fresh enable, which restarts it
                // even when it is already active.
                effectRoot.SetActive(false);
                effectRoot.SetActive(true);
            }
        }
    }
}

/// <summary>
/// One side of the level-up comparison dialog. It throws NullReferenceException when the skill
/// data, the skill info row or the hero's default skin is missing.
/// </summary>
public class HeroInfoPopupSkillLevelUpItemUI : MonoBehaviour
{
    [SerializeField]
    private UITexture SkillIcon;
    [SerializeField]
    private UILabel SkillLevel;
    [SerializeField]
    private UILabel SkillName;
    [SerializeField]
    private UILabel SkillDescription;

    public void Init(int heroId, int slot, int skillId, int skillLevel, bool compareWithPrevLevel)
    {
        VALMEBEX.GameLogic.Data.SkillData data = VALMEBEX.GameLogic.Data.SkillDataRepository.Instance.Find(skillId);
        SkillInfoCSV skillInfoCSV = SkillInfoRepository.Instance.Find(skillId);
        SkinClientCSV heroSkin = SkinClientRepository.Instance.FindDefaultByHeroId(heroId);
        if (((data == null) || (skillInfoCSV == null)) || (heroSkin == null))
        {
            throw new NullReferenceException();
        }
        string path = "Textures/HeroUI/" + heroSkin.textureDir + "/icon_skill_" + (slot + 1).ToString("D3");
        this.SkillIcon.mainTexture = ResourceWrapper.Load(path) as Texture;
        // The level text here is the literal "Lv. " prefix, not the localized prefix used by the
        // detail row.
        this.SkillLevel.text = "Lv. " + skillLevel.ToString();
        this.SkillName.text = skillInfoCSV.LocalName;
        // In compare mode the description comes from the next-level string of the previous level.
        // For example, the after row at level 4 asks for level 3's next-level text.
        if (compareWithPrevLevel)
        {
            this.SkillDescription.text = GameDataUtility.GetNextLevelSkillEffectString(heroId, skillId, skillLevel - 1);
        }
        else
        {
            this.SkillDescription.text = GameDataUtility.GetSkillEffectString(heroId, skillId, skillLevel);
        }
    }
}

/// <summary>
/// Skill upgrade confirmation dialog. Init stores which hero and slot to upgrade, and
/// OnClickConfirm sends them.
/// </summary>
public class HeroInfoPopupSkillLevelUpUI : MonoBehaviour
{
    [SerializeField]
    private HeroInfoPopupSkillLevelUpItemUI Before;
    [SerializeField]
    private HeroInfoPopupSkillLevelUpItemUI After;
    [SerializeField]
    private UISprite RequiredItemIcon;
    [SerializeField]
    private UILabel RequiredItemName;
    [SerializeField]
    private UILabel RequiredItemAmount;
    [SerializeField]
    private UILabel RequiredCost;
    [SerializeField]
    private GameObject ButtonDisable;
    private int heroIndex;
    /// <summary>
    /// Zero-based slot, set by Init; it is sent as slot + 1.
    /// </summary>
    private int skillSlot = -1;

    public void Init(int heroId, int slot, int skillId, int skillLevel)
    {
        base.gameObject.SetActive(true);
        // The hero id is turned into the player's hero index, which the upgrade request uses.
        this.heroIndex = GamePlayer.Instance.HeroesComponent.FindIdxFromId(heroId);
        this.skillSlot = slot;
        this.Before.Init(heroId, slot, skillId, skillLevel, false);
        this.After.Init(heroId, slot, skillId, skillLevel + 1, true);
        bool hasGold = false;
        bool hasItems = false;
        // The upgrade cost row is looked up by the target level, skillLevel + 1. If it is missing,
        // Init throws after both item rows are already filled.
        HeroSkillUpgradeCSV skillUpgrade = A.HeroSkillUpgradeRepository.Instance.Find(skillLevel + 1);
        if (skillUpgrade != null)
        {
            CommonObjectTableCSV commonObjectTable = GamePlayer.Instance.GetCommonObjectTable(ObjectKind.KIND_HERO_SKILL_UPGRADE_MATERIAL, skillUpgrade.ItemId);
            // When the material has no object table row, hasItems stays false, so the button stays
            // disabled and the item labels keep their old text.
            if (commonObjectTable != null)
            {
                NGUIService.SetUISprite("ItemUI", commonObjectTable.IconName, this.RequiredItemIcon, false);
                int usableItemAmount = GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount(8, skillUpgrade.ItemId);
                hasItems = GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount(8, skillUpgrade.ItemId) >= skillUpgrade.ItemCount;
                this.RequiredItemName.text = commonObjectTable.Name;
                // The owned count turns red when short and pale otherwise, then the color closes
                // before "/needed". For example, 3 owned of 5 needed shows a red "3" followed by
                // "/5".
                this.RequiredItemAmount.text = string.Concat(new object[] { !hasItems ? "[F11100]" : "[FAF0E6]", usableItemAmount.ToString(), "[-]/", skillUpgrade.ItemCount });
            }
            hasGold = GamePlayer.Instance.CheckMyCurrency(CurrencyType.CURRENCY_GOLD, skillUpgrade.CostGold);
            this.RequiredCost.text = GameDataUtility.GetResourceColorTag(hasGold) + skillUpgrade.CostGold + "[-]";
        }
        else
        {
            throw new NullReferenceException();
        }
        // Both the gold check and the material check must pass; otherwise the disable overlay
        // covers the confirm button.
        if (hasGold && hasItems)
        {
            this.ButtonDisable.SetActive(false);
        }
        else
        {
            this.ButtonDisable.SetActive(true);
        }
    }

    public void OnClickClose()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_closepopup", true);
        base.gameObject.SetActive(false);
    }

    public void OnClickConfirm()
    {
        // The dialog hides before sending, and the loading indicator stays up until a response
        // handler removes it.
        base.gameObject.SetActive(false);
        SendManager.SendHeroSkillUp(this.heroIndex, this.skillSlot + 1);
        SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
    }
}

/// <summary>
/// Data-free marker messages; handlers tell them apart only by their type.
/// </summary>
internal class RefreshSkinInfoMessage : BaseMessage
{
}

internal class RefreshSkinListMessage : BaseMessage
{
}

internal class SkinEnchantSuccessMessage : BaseMessage
{
}
/// <summary>
/// Skin tab of the hero info popup. It tracks the selected hero index and skin id, and redraws
/// itself when messages attached in Awake arrive. SkinStatList, SkinStatGrid, NoStatAnounce and
/// SelectedSkinId are inherited from HeroInfoSkinTabBase.
/// </summary>
public class HeroInfoPopupSkinUI : HeroInfoSkinTabBase
{
    [SerializeField]
    private UILabel SkinPoint;
    [SerializeField]
    private UISprite ButtonBuySkin;
    [SerializeField]
    private UILabel BuyLabel;
    [SerializeField]
    private UISprite CurrencyIcon;
    [SerializeField]
    private UILabel CurrencyAmount;
    [SerializeField]
    private GameObject ButtonEquipSkin;
    private int SelectedHeroIndex;
    /// <summary>
    /// One-based option slot from the last enchant attempt; HandleSkinEnchantSuccessMessage
    /// subtracts 1 from it to index SkinStatList.
    /// </summary>
    private int SelectedSlot;

    /// <summary>
    /// Each handler returns false when the message is not of its type and true once it has handled
    /// it.
    /// </summary>
    private bool HandleRefreshSkinInfoMessage(BaseMessage msg)
    {
        if (msg as RefreshSkinInfoMessage == null)
        {
            return false;
        }
        this.RefreshSkinInfo();
        return true;
    }

    private bool HandleRefreshSkinListMessage(BaseMessage msg)
    {
        if (msg as RefreshSkinListMessage == null)
        {
            return false;
        }
        this.RefreshSkinThumbList();
        this.RefreshSkinInfo();
        return true;
    }

    /// <summary>
    /// Returns true for every message, even one that is not a success message. It relies on
    /// SelectedSlot having been set by an earlier HandleTrySkinEnchantMessage.
    /// </summary>
    private bool HandleSkinEnchantSuccessMessage(BaseMessage msg)
    {
        if (msg as SkinEnchantSuccessMessage != null)
        {
            this.SkinStatList[this.SelectedSlot - 1].OnLevelUp();
            this.RefreshSkinInfo();
        }
        return true;
    }

    private bool HandleTrySkinEnchantMessage(BaseMessage msg)
    {
        TrySkinEnchantMessage message = msg as TrySkinEnchantMessage;
        if (message == null)
        {
            return false;
        }
        PlayerHero hero;
        // The enchant popup opens only for a skin the hero owns. The slot is stored first, so the
        // later success message can find the right stat row.
        if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(this.SelectedHeroIndex, out hero) && hero.HasSkin(this.SelectedSkinId))
        {
            this.SelectedSlot = message.Slot;
            SceneManager.Instance.ShowPopup<SkinStatEnchantPopup>(PopupType.SkinEnchant, popup => popup.ShowSkinEnchantPopup(this.SelectedHeroIndex, hero.FindSkinIdxBySkinId(this.SelectedSkinId), this.SelectedSkinId, message.Slot), false);
        }
        return true;
    }

    /// <summary>
    /// Refreshes for any message routed here, without checking its type.
    /// </summary>
    private bool HandleUserInfoChangedMessage(BaseMessage msg)
    {
        this.RefreshCurrencies();
        this.RefreshSkinInfo();
        return true;
    }

    public void Init(PlayerHero playerHero)
    {
        this.SelectedHeroIndex = playerHero.HeroIndex;
        this.SelectedSkinId = playerHero.SkinId;
        // If the hero's skins are not synced yet, requests the list from the server. The tab still
        // draws from local data right away, and RefreshSkinListMessage redraws it later.
        if (!playerHero.IsSkinSynced)
        {
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
            SendManager.SendSkinList(this.SelectedHeroIndex);
        }
        this.RefreshCurrencies();
        this.RefreshSkinThumbList(playerHero, playerHero.HeroId, true);
        this.RefreshSkinInfo(playerHero);
    }

    public void OnClickBuySkin()
    {
        PlayerHero hero;
        if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(this.SelectedHeroIndex, out hero))
        {
            // Owning the skin already is only logged; no purchase popup is shown.
            if (hero.HasSkin(this.SelectedSkinId))
            {
                DebugTools.LogError(string.Format("You Already Have Skin[ {0} ] To Buy", this.SelectedSkinId));
            }
            else
            {
                SkinClientCSV csvSkinID = SkinClientRepository.Instance.Find(this.SelectedSkinId);
                if (csvSkinID != null)
                {
                    // Enough currency opens a confirm popup whose OK button calls ConfirmSkinBuy.
                    // Otherwise a not-enough-currency notice is shown and nothing is sent.
                    if (GamePlayer.Instance.CheckMyCurrency((CurrencyType) csvSkinID.PriceCurrencyType, csvSkinID.PriceAmount))
                    {
                        SceneManager.Instance.ShowOkCancelPopup(0x7532, csvSkinID.skinname, csvSkinID.localname, new EventDelegate(new EventDelegate.Callback(this.ConfirmSkinBuy)), null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null);
                    }
                    else
                    {
                        SceneManager.Instance.ShowConfirmPopup(0x7531, string.Empty, string.Empty, null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null);
                    }
                }
            }
        }
    }

    public void OnClickEquipSkin()
    {
        PlayerHero hero;
        if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(this.SelectedHeroIndex, out hero))
        {
            if (hero.HasSkin(this.SelectedSkinId))
            {
                // The server request takes the skin's index within the hero's skin list, not the
                // skin id.
                int slot = hero.FindSkinIdxBySkinId(this.SelectedSkinId);
                SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
                SendManager.SendSkinSet(this.SelectedHeroIndex, slot);
            }
            else
            {
                // A skin that is not owned leads to a skin list resync instead of an equip
                // request.
                SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
                SendManager.SendSkinList(this.SelectedHeroIndex);
                DebugTools.LogError(string.Format("You Don't Have Skin[ {0} ] To Set", this.SelectedSkinId));
            }
        }
    }

    /// <summary>
    /// Listeners are attached before the base Awake runs. Each one is detached again in OnDestroy.
    /// </summary>
    protected override void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(UserInfoChangedMessage), new MessageHandlerDelegate(this.HandleUserInfoChangedMessage));
        MessagingSystem.Instance.AttachListener(typeof(RefreshSkinListMessage), new MessageHandlerDelegate(this.HandleRefreshSkinListMessage));
        MessagingSystem.Instance.AttachListener(typeof(RefreshSkinInfoMessage), new MessageHandlerDelegate(this.HandleRefreshSkinInfoMessage));
        MessagingSystem.Instance.AttachListener(typeof(TrySkinEnchantMessage), new MessageHandlerDelegate(this.HandleTrySkinEnchantMessage));
        MessagingSystem.Instance.AttachListener(typeof(SkinEnchantSuccessMessage), new MessageHandlerDelegate(this.HandleSkinEnchantSuccessMessage));
        base.Awake();
    }

    private void ConfirmSkinBuy()
    {
        SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
        SendManager.SendSkinBuy(this.SelectedHeroIndex, this.SelectedSkinId);
    }

    protected override PlayerHero GetPlayerHero()
    {
        PlayerHero hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(this.SelectedHeroIndex);
        return ((hero == null) ? null : hero);
    }

    protected override void OnDestroy()
    {
        // Detaching is skipped when the messaging system no longer exists. New delegate instances
        // still match the attached ones, because delegates compare equal by target and method.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(UserInfoChangedMessage), new MessageHandlerDelegate(this.HandleUserInfoChangedMessage));
            MessagingSystem.Instance.DetachListener(typeof(RefreshSkinListMessage), new MessageHandlerDelegate(this.HandleRefreshSkinListMessage));
            MessagingSystem.Instance.DetachListener(typeof(RefreshSkinInfoMessage), new MessageHandlerDelegate(this.HandleRefreshSkinInfoMessage));
            MessagingSystem.Instance.DetachListener(typeof(TrySkinEnchantMessage), new MessageHandlerDelegate(this.HandleTrySkinEnchantMessage));
            MessagingSystem.Instance.DetachListener(typeof(SkinEnchantSuccessMessage), new MessageHandlerDelegate(this.HandleSkinEnchantSuccessMessage));
        }
        base.OnDestroy();
    }

    private void RefreshCurrencies()
    {
        this.SkinPoint.text = GamePlayer.Instance.SkinPoint.ToString("N0");
    }

    /// <summary>
    /// The stat list, tag and buttons all read SelectedSkinId. If the skin data is missing, the
    /// stat list is left as it was.
    /// </summary>
    private void RefreshSkinInfo(PlayerHero pHero)
    {
        VALMEBEX.GameLogic.Data.SkinData data = VALMEBEX.GameLogic.Data.SkinDataRepository.Instance.Find(pHero.HeroId, this.SelectedSkinId);
        this.RefreshSkinStatList(pHero, data);
        this.RefreshTag(data);
        this.RefreshButtons(pHero);
    }

    /// <summary>
    /// Does nothing when the selected hero index no longer maps to a player hero.
    /// </summary>
    protected override void RefreshSkinInfo()
    {
        PlayerHero pHero = this.GetPlayerHero();
        if (pHero != null)
        {
            this.RefreshSkinInfo(pHero);
        }
    }

    /// <summary>
    /// Options are numbered from 1, so list entry i shows option slot i + 1. Invalid options hide
    /// their entry, and the "no stats" notice shows only when no option is valid.
    /// </summary>
    private void RefreshSkinStatList(PlayerHero pHero, VALMEBEX.GameLogic.Data.SkinData data)
    {
        if (data != null)
        {
            int validOptionCount = data.GetValidOptionCount();
            this.NoStatAnounce.SetActive(validOptionCount == 0);
            this.SkinStatGrid.gameObject.SetActive(validOptionCount > 0);
            bool hasSkin = pHero.HasSkin(data.SkinId);
            for (int i = 0; i < this.SkinStatList.Count; i++)
            {
                int optionSlot = i + 1;
                VALMEBEX.GameLogic.Data.SkinOptionData skinOption = data.GetSkinOption(optionSlot);
                if (VALMEBEX.GameLogic.Data.SkinOptionData.Invalid.Equals(skinOption))
                {
                    this.SkinStatList[i].Hide();
                }
                else
                {
                    pHero.FindSkinIdxBySkinId(data.SkinId);
                    // The cost row is keyed by the option's cost type and the number of enchants
                    // already done. A maximum per cost type is also passed, so the stat row can
                    // tell when enchanting is finished.
                    int skinEnchantCount = pHero.GetSkinEnchantCount(data.SkinId, optionSlot);
                    int maxEnchantCountByCostType = SkinEnchantCostTypeRepository.Instance.GetMaxEnchantCountByCostType(skinOption.OptionEnchantCostTypeId);
                    SkinEnchantCostTypeCSV enchantCost = SkinEnchantCostTypeRepository.Instance.Find(new KeyValuePair<int, int>(skinOption.OptionEnchantCostTypeId, skinEnchantCount));
                    this.SkinStatList[i].Init(optionSlot, skinOption, hasSkin, skinEnchantCount, maxEnchantCountByCostType, enchantCost);
                }
            }
            // The grid is repositioned after the entries are shown or hidden, so the visible ones
            // close up.
            this.SkinStatGrid.Reposition();
        }
    }

    protected override void RefreshSkinThumbList()
    {
        PlayerHero pHero = this.GetPlayerHero();
        if (pHero != null)
        {
            this.RefreshSkinThumbList(pHero, pHero.HeroId, true);
        }
    }

    private void RefreshButtons(PlayerHero pHero)
    {
        // Equip is offered only for an owned skin that is not already equipped.
        this.ButtonEquipSkin.SetActive(pHero.HasSkin(this.SelectedSkinId) && (pHero.SkinId != this.SelectedSkinId));
        SkinClientCSV csvSkinID = SkinClientRepository.Instance.Find(this.SelectedSkinId);
        bool canBuy = true;
        // With no client row, canBuy stays true. In develop mode only the buy period is checked;
        // otherwise the skin must also be visible.
        if (csvSkinID != null)
        {
            if (CommunicationManager.Instance.Develop)
            {
                canBuy = canBuy && csvSkinID.IsInBuyPeriod;
            }
            else
            {
                canBuy = (canBuy && (csvSkinID.Visible != 0)) && csvSkinID.IsInBuyPeriod;
            }
        }
        // Buy is shown only for skins the hero does not own that pass those checks. SetBuyButton
        // then styles it even when it is hidden.
        this.ButtonBuySkin.gameObject.SetActive(!pHero.HasSkin(this.SelectedSkinId) && canBuy);
        this.SetBuyButton();
    }

    private void SetBuyButton()
    {
        // A skin with no client row has no price to show, as in RefreshButtons.
        SkinClientCSV csvSkinID = SkinClientRepository.Instance.Find(this.SelectedSkinId);
        if (csvSkinID == null)
        {
            return;
        }
        NGUIService.SetUISprite("NewGameUI", GameDataUtility.GetCurrencyIconName((CurrencyType) csvSkinID.PriceCurrencyType), this.CurrencyIcon, false);
        // Affordability sets the label colors, the price color tag and the button sprite. It also
        // switches the button's collider, so an unaffordable skin cannot be clicked.
        bool isSatisfied = GamePlayer.Instance.CheckMyCurrency((CurrencyType) csvSkinID.PriceCurrencyType, csvSkinID.PriceAmount);
        this.BuyLabel.text = GameData.UITextRepository.Instance.GetText(0x4312);
        this.BuyLabel.color = !isSatisfied ? new Color32(140, 0x9c, 0xac, 0xff) : new Color32(200, 250, 0x75, 0xff);
        this.BuyLabel.effectColor = !isSatisfied ? new Color32(0, 0, 0, 0xff) : new Color32(0x15, 0x3d, 12, 0xff);
        this.CurrencyAmount.text = string.Format("{0}{1}", GameDataUtility.GetResourceColorTag(isSatisfied), csvSkinID.PriceAmount.ToString("N0"));
        this.CurrencyAmount.effectColor = !isSatisfied ? new Color32(0, 0, 0, 0xff) : new Color32(0x15, 0x3d, 12, 0xff);
        NGUIService.SetUISprite("NewGameUI", !isSatisfied ? "CBT_Button/NormalDisBTN" : "CBT_Button/NormalGreenBTN", this.ButtonBuySkin, false);
        this.ButtonBuySkin.GetComponent<BoxCollider>().enabled = isSatisfied;
        // The label, icon and amount are lined up in a row by their widths after their text has
        // changed.
        NGUIService.AlignObjectsPositionWidth(0f, 0f, new UIWidget[] { this.BuyLabel, this.CurrencyIcon, this.CurrencyAmount });
    }
}
