/*
 * A static toolkit that fills NGUI widgets from game data tables and arranges them. Callers pass a
 * root Transform, and the item-info methods look up children by fixed names ("name", "icon",
 * "optioninfo", "setitem1" to "setitem6" and so on), filling only those that exist. Sprite and
 * button helpers go through SetUISprite or SetUIButtonSprite, which resolve the atlas via
 * FindAtlasForSprite. The three IEnumerator methods are coroutines and do nothing unless started
 * with StartCoroutine. The remaining helpers set panel depths, lay out widgets in rows or columns,
 * restart tweens, load hero portraits and pick label colours by grade.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// NGUI 관련함수들은 몰아주기 위한 서비스 클래스
/// </summary>
static class NGUIService
{
    #region Custom Animation
    /// <summary>
    /// Coroutine: waits the given delay in seconds, then sets the widget's alpha. The final yield
    /// adds one frame before the coroutine ends.
    /// </summary>
    public static System.Collections.IEnumerator SetAlphaUIWidget(UIWidget widget, float delay, float alpha)
    {
        yield return new WaitForSeconds(delay);
        widget.alpha = alpha;
        yield return true;
    }

    /// <summary>
    /// Coroutine with the same timing as SetAlphaUIWidget, but it sets the progress bar's value
    /// after the delay.
    /// </summary>
    public static System.Collections.IEnumerator SetUIProgressBarValue(UIProgressBar bar, float delay, float value)
    {
        yield return new WaitForSeconds(delay);
        bar.value = value;
        yield return true;
    }
    #endregion
    #region Add UI Component to Root

    /// <summary>
    /// NGUITools.AddChild instantiates the prefab under the parent. GetComponent then searches only
    /// the new root object, not its children, so the result is null if T sits deeper in the prefab.
    /// </summary>
    public static T AddChild<T>(GameObject parent, GameObject prefab) where T : UnityEngine.Component
    {
        GameObject go = NGUITools.AddChild(parent, prefab);
        return go.GetComponent<T>();
    }
    #endregion
    #region Set UI Content Data

    /// <summary>
    /// 장비 세팅
    /// </summary>
    /// <param name="trRoot"></param>
    /// <param name="_itemData"></param>
    /// <param name="isLocked"></param>
    public static void SetEquipInfo(Transform trRoot, ItemData _itemData, int powerupCount, bool isLocked, PlayerHero cHero, GameObject rankSpritePref = null, PlayerEquipItem compare = null, bool bEquipped = false)
    {
        // Each block below runs only if a child with that exact name exists, so one method can
        // fill tooltip layouts that use different subsets of the widgets.
        if (trRoot == null)
            return;

        if (trRoot.FindChild("name"))
        {
            UILabel LabelName = trRoot.FindChild("name").GetComponent<UILabel>();
            // A null item shows the "no equipment" text. Otherwise the local name gets the
            // "equipped" text appended when bEquipped is set.
            LabelName.text = _itemData == null ? GameData.UITextRepository.Instance.GetText((int)TextKey.V_EQUIPMENT_NONE) : _itemData.LocalEquipName + (bEquipped ? GameData.UITextRepository.Instance.GetText((int)TextKey.V_ON_EQUIP) : string.Empty);
        }

        if (trRoot.FindChild("defaultinfo"))
        {
            UILabel LabelDefaultInfo = trRoot.FindChild("defaultinfo").GetComponent<UILabel>();
            // The basic stat text is built from the item and its powerup count; _itemData may be
            // null here and is passed through unchanged.
            LabelDefaultInfo.text = GameDataUtility.GetBasicStatText(_itemData, powerupCount);
        }

        if (trRoot.FindChild("Grid"))
        {
            // Old rank sprites are cleared first so that a reused tooltip never keeps stars from a
            // previously shown item.
            DestroyAllChildUI(trRoot.FindChild("Grid"));

            if (rankSpritePref != null
                && _itemData != null)
            {
                // One rank sprite per grade step: an item of Grade 3 adds three copies of
                // rankSpritePref.
                for (int iRank = 0; iRank < (int)_itemData.Grade; ++iRank)
                {
                    NGUITools.AddChild(trRoot.FindChild("Grid").gameObject, rankSpritePref);
                }

                // Cell size comes from the prefab's UISprite dimensions. Reposition must run after
                // all children are added so the grid lays out the full set.
                trRoot.FindChild("Grid").GetComponent<UIGrid>().cellWidth = rankSpritePref.GetComponent<UISprite>().width;
                trRoot.FindChild("Grid").GetComponent<UIGrid>().cellHeight = rankSpritePref.GetComponent<UISprite>().height;
                trRoot.FindChild("Grid").GetComponent<UIGrid>().Reposition();
            }
        }

        //Hero Icon
        if (trRoot.FindChild("icon"))
        {
            // IconName is read without a null check here, so an item must carry a non-null icon
            // name.
            if (_itemData != null && _itemData.IconName.Length > 0)
            {
                trRoot.FindChild("icon").gameObject.SetActive(true);
                NGUIService.SetUISprite("ItemUI", _itemData.IconName, trRoot.FindChild("icon").GetComponent<UISprite>(), false);
            }
            else
            {
                trRoot.FindChild("icon").gameObject.SetActive(false);
            }
        }

        //강화수치
        if (trRoot.FindChild("powerup"))
        {
            UILabel LabelPowerup = trRoot.FindChild("powerup").GetComponent<UILabel>();
            // A count of 3 shows "+3"; zero or negative shows nothing, and the backdrop below is
            // hidden in the same cases.
            LabelPowerup.text = powerupCount > 0 ? "+" + powerupCount.ToString() : string.Empty;
        }
        if (trRoot.FindChild("powerup_bg"))
        {
            trRoot.FindChild("powerup_bg").gameObject.SetActive(powerupCount > 0);
        }

        //옵션정보
        if (trRoot.FindChild("optioninfo"))
        {
            UILabel LabelOptionInfo = trRoot.FindChild("optioninfo").GetComponent<UILabel>();
            LabelOptionInfo.text = string.Empty;
            // ShrinkContent keeps the option text inside the label bounds. SetCommonItemInfo sets
            // ResizeHeight on the same label instead, so each call sets its own mode explicitly.
            LabelOptionInfo.overflowMethod = UILabel.Overflow.ShrinkContent;
            if (_itemData != null)
            {
                string strOption = GameData.UITextRepository.Instance.GetText((int)TextKey.V_EQUIP_OPTION);
                // The loop starts at index 1, so the first entry of ItemStats is never listed
                // here. With three stats, entries 1 and 2 are joined by one newline.
                for (int i = 1; i < _itemData.ItemStats.Count; ++i)
                {
                    strOption += GameDataUtility.GetItemStatString(_itemData.ItemStats[i], false);
                    if (i < _itemData.ItemStats.Count - 1)
                    {
                        strOption += "\n";
                    }
                }
                // In NGUI markup "[-]" closes the most recent colour tag, so each text segment
                // ends its own colour before the next one starts.
                strOption += "[-]";
                strOption += GameData.UITextRepository.Instance.GetText((int)TextKey.V_ONLY_EQUIP_THIS_HERO);


                // Hero-type items check the class of cHero. Otherwise single-hero items compare
                // hero ids. The "cannot equip" warning is added only when a hero is given and does
                // not match.
                if (_itemData.HasHeroTypeOption())
                {
                    if (cHero != null)
                    {
                        HeroData hero = HeroDataRepository.Instance.Find(cHero.HeroId);
                        if (hero != null && !_itemData.IsForThisHeroType(hero.HeroType))
                            strOption += "[-]" + GameData.UITextRepository.Instance.GetText((int)TextKey.V_CANNOT_EQUIP_THIS_HERO);
                    }
                    // The special option line always follows, whether or not the current hero
                    // matches.
                    strOption += "\n(" + GameDataUtility.GetHeroTypeString(_itemData.SpecialOptionHeroType) + GameData.UITextRepository.Instance.GetText((int)TextKey.V_CAN_EQUIP_THIS_CLASS) + ")";
                    strOption += GameDataUtility.GetItemStatString(_itemData.SpecialOption, false);
                }
                else if (_itemData.IsForAHero())
                {
                    if (cHero != null && cHero.HeroId != _itemData.SpecialOptionHeroId)
                        strOption += "[-]" + GameData.UITextRepository.Instance.GetText((int)TextKey.V_CANNOT_EQUIP_THIS_HERO);

                    HeroClientCSV heroClientData = HeroClientCSVRepository.Instance.Find(_itemData.SpecialOptionHeroId);
                    if (heroClientData != null)
                    {
                        strOption += "\n(" + heroClientData.name + GameData.UITextRepository.Instance.GetText((int)TextKey.V_CAN_EQUIP_THIS_HERO) + ")";
                    }
                    else
                    {
                        // "(???)" stands in for the hero name when the client table has no entry
                        // for SpecialOptionHeroId.
                        strOption += "\n(???) ";
                    }

                    strOption += GameDataUtility.GetItemStatString(_itemData.SpecialOption, false);
                }
                strOption += "[-]";

                LabelOptionInfo.text = strOption;
            }
        }

        //세트정보
        if (trRoot.FindChild("splitimg_set"))
        {
            // The set divider shows only for items with a non-zero SetId.
            trRoot.FindChild("splitimg_set").gameObject.SetActive(_itemData != null && _itemData.SetId != 0);
        }
        // Both lists start empty, so the setitem labels below are cleared when the item has no set
        // or the set id is not in the repository.
        List<int> hasSetList = new List<int>();
        List<int> allSetList = new List<int>();
        if (trRoot.FindChild("setinfo"))
        {
            UILabel LabelSetInfo = trRoot.FindChild("setinfo").GetComponent<UILabel>();
            LabelSetInfo.text = string.Empty;

            if (_itemData != null)
            {
                ItemSetData findSetData = ItemSetRepository.Instance.Find(_itemData.SetId);
                if (_itemData.SetId != 0 && findSetData != null)
                {
                    // allSetList keeps the table order of the set members, and hasSetList keeps
                    // the members the player currently holds in the equipment inventory.
                    allSetList.AddRange(findSetData.SetMembers);
                    foreach (int item in findSetData.SetMembers)
                    {
                        PlayerEquipItem setEquipItem;
                        if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(item, out setEquipItem))
                        {
                            hasSetList.Add(item);
                        }
                    }

                    string setInfoString = string.Empty;
                    // Set bonuses are numbered from 2 upward. A set with three options yields
                    // labels for 2, 3 and 4 pieces, with "[-]\n" placed before every entry after
                    // the first.
                    int optionCount = 2;
                    foreach (Battle.ItemOption item in findSetData.ItemOptions)
                    {
                        if (optionCount != 2)
                            setInfoString += "[-]\n";
                        setInfoString += GameData.UITextRepository.Instance.GetText((int)TextKey.V_OPEN_OPTION);
                        setInfoString += optionCount.ToString() + GameData.UITextRepository.Instance.GetText((int)TextKey.V_SET_CHOSEONG);
                        setInfoString += GameDataUtility.GetItemStatString(item, false);

                        ++optionCount;
                    }

                    LabelSetInfo.text = setInfoString;
                }
            }

            // Indices 0 to 5 map to labels "setitem1" to "setitem6". Set members past the sixth
            // are not shown, and slots past the member count are blanked.
            for (int setItemIndex = 0; setItemIndex <= 5; setItemIndex++)
            {
                string labelName = "setitem" + (setItemIndex + 1).ToString();
                if (trRoot.FindChild(labelName))
                {
                    trRoot.FindChild(labelName).GetComponent<UILabel>().text = string.Empty;
                    string labelSetItemName = string.Empty;
                    if (setItemIndex < allSetList.Count)
                    {
                        ItemData findItem = ItemDataRepository.Instance.Find(allSetList[setItemIndex]);
                        if (findItem != null)
                        {
                            // The text prefix depends on ownership: owned members get the
                            // V_OPEN_OPTION text and missing ones the V_CANNOT_EQUIP_THIS_HERO
                            // text, followed by the name and a closing "[-]".
                            labelSetItemName = hasSetList.Contains(allSetList[setItemIndex]) ? GameData.UITextRepository.Instance.GetText((int)TextKey.V_OPEN_OPTION) : GameData.UITextRepository.Instance.GetText((int)TextKey.V_CANNOT_EQUIP_THIS_HERO);
                            labelSetItemName += findItem.LocalEquipName;
                            labelSetItemName += "[-]";
                        }
                        else
                        {
                            labelSetItemName = string.Empty;
                        }
                    }
                    else
                    {
                        labelSetItemName = string.Empty;
                    }

                    trRoot.FindChild(labelName).GetComponent<UILabel>().text = labelSetItemName;
                }
            }
        }

        //잠긴정보
        if (trRoot.FindChild("lock"))
        {
            // Every call sets the lock marker's visibility from isLocked, so a reused tooltip
            // never keeps the previous state.
            trRoot.FindChild("lock").gameObject.SetActive(isLocked);
        }
    }

    /// <summary>
    /// 공통 아이템 정보 설정
    /// </summary>
    /// <param name="trRoot"></param>
    /// <param name="_itemData"></param>
    public static void SetCommonItemInfo(Transform trRoot, CommonObjectTableCSV _itemData)
    {
        // Fills the same named children as SetEquipInfo but for a generic table item.
        // Equipment-only parts (powerup, set info, set members) are cleared or hidden so a reused
        // tooltip shows no leftovers.
        if (trRoot == null)
            return;

        if (trRoot.FindChild("name"))
        {
            UILabel LabelName = trRoot.FindChild("name").GetComponent<UILabel>();
            LabelName.text = _itemData == null ? GameData.UITextRepository.Instance.GetText((int)TextKey.V_ITEM_NO_NAME) : _itemData.Name;
        }

        if (trRoot.FindChild("defaultinfo"))
        {
            UILabel LabelDefaultInfo = trRoot.FindChild("defaultinfo").GetComponent<UILabel>();
            LabelDefaultInfo.text = string.Empty;
        }

        //Hero Icon
        if (trRoot.FindChild("icon"))
        {
            // Unlike the equipment version, this check also guards against a null IconName.
            if (_itemData != null && _itemData.IconName != null && _itemData.IconName.Length > 0)
            {
                trRoot.FindChild("icon").gameObject.SetActive(true);
                NGUIService.SetUISprite("ItemUI", _itemData.IconName, trRoot.FindChild("icon").GetComponent<UISprite>(), false);
            }
            else
            {
                trRoot.FindChild("icon").gameObject.SetActive(false);
            }
        }

        //강화수치
        if (trRoot.FindChild("powerup"))
        {
            UILabel LabelPowerup = trRoot.FindChild("powerup").GetComponent<UILabel>();
            LabelPowerup.text = string.Empty;
        }
        if (trRoot.FindChild("powerup_bg"))
        {
            trRoot.FindChild("powerup_bg").gameObject.SetActive(false);
        }

        //옵션정보
        if (trRoot.FindChild("optioninfo"))
        {
            UILabel LabelOptionInfo = trRoot.FindChild("optioninfo").GetComponent<UILabel>();
            LabelOptionInfo.text = string.Empty;
            LabelOptionInfo.overflowMethod = UILabel.Overflow.ResizeHeight;
            if (_itemData != null)
            {
                string desc = _itemData.Description;
                // The description holds literal backslash-n sequences. These become real line
                // breaks, and ResizeHeight lets the label grow to fit them.
                LabelOptionInfo.text = desc.Replace("\\n", "\n");
            }
        }

        //세트정보
        if (trRoot.FindChild("splitimg_set"))
        {
            trRoot.FindChild("splitimg_set").gameObject.SetActive(false);
        }
        if (trRoot.FindChild("setinfo"))
        {
            UILabel LabelSetInfo = trRoot.FindChild("setinfo").GetComponent<UILabel>();
            LabelSetInfo.text = string.Empty;

            // All six setitem labels are blanked, but only when a "setinfo" child exists, matching
            // the layout SetEquipInfo expects.
            for (int setItemIndex = 0; setItemIndex <= 5; setItemIndex++)
            {
                string labelName = "setitem" + (setItemIndex + 1).ToString();
                if (trRoot.FindChild(labelName))
                {
                    trRoot.FindChild(labelName).GetComponent<UILabel>().text = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// 공통 아이콘 세팅 오브젝트
    /// </summary>
    /// <param name="trRoot"></param>
    /// <param name="itemInfo"></param>
    public static void SetCommonIcon(Transform trRoot, CommonObjectInfo itemInfo)
    {
        if (trRoot == null)
            return;

        // Forwards the kind, id and amount to the integer overload, which builds the icon;
        // showAmount keeps its default of true.
        SetCommonIcon(trRoot, (int)itemInfo.Kind, itemInfo.ObjectId, itemInfo.Amount);
    }

    /// <summary>
    /// 공통 보양 정보에서 아이콘 세팅
    /// </summary>
    /// <param name="trRoot"></param>
    /// <param name="itemInfo"></param>
    public static void SetCommonIcon(Transform trRoot, CommonItemObject itemInfo)
    {
        if (trRoot == null)
            return;

        // Same forwarding as the CommonObjectInfo overload, for a CommonItemObject.
        SetCommonIcon(trRoot, (int)itemInfo.Kind, itemInfo.ObjectId, itemInfo.Amount);
    }

    /// <summary>
    /// Builds a reward or item icon from a kind, id and amount. The defaults are grade 1, level -1
    /// and the amount as text, and each kind case overrides what it knows. All values then go to
    /// ItemIconUI.Init together.
    /// </summary>
    public static void SetCommonIcon(Transform trRoot, int Kind, int ObjectId, int Amount, bool showAmount = true)
    {
        if (trRoot == null)
            return;

        ObjectKind kind = (ObjectKind)Kind;
        string itemIconName = string.Empty;
        string itemName = string.Empty;
        string itemPops = Amount.ToString();
        string itemEquipInfo = string.Empty;
        int itemGrade = 1;
        int itemLevel = -1;
        ItemData equipItem = null;

        // The texture is cleared up front so a reused icon does not keep a hero, skin or card
        // image when the new object is of another kind.
        ItemIconUI.SetTexture(trRoot, string.Empty);
        switch (kind)
        {
            case ObjectKind.KIND_HERO:
                itemLevel = 0;

                var heroClientData = HeroClientCSVRepository.Instance.Find(ObjectId);
                var heroData = HeroDataRepository.Instance.Find(ObjectId);
                var skinData = SkinClientRepository.Instance.FindDefaultByHeroId(ObjectId);

                // All three records must exist. Otherwise the hero icon keeps the cleared texture
                // and the default grade, and shows the plain amount.
                if (heroClientData != null && heroData != null && skinData != null)
                {
                    // With textureDir "X" the path is "Textures/HeroUI/X/thumb", the same small
                    // portrait SetHeroPortrait loads.
                    string splash = "Textures/HeroUI/" + skinData.textureDir + "/thumb";
                    ItemIconUI.SetTexture(trRoot, splash);
                    itemGrade = heroClientData.default_grade;
                    itemPops = string.Format("{0}{1}", GameData.UITextRepository.Instance.GetText((int)TextKey.V_YONBIT_COUNT), Amount);
                }
                break;

            case ObjectKind.KIND_EQUIPMENT:
                ItemData itemData = ItemDataRepository.Instance.Find(ObjectId);
                // equipItem is only ever set in this case, so the gacha effect call at the end
                // receives null for every other kind.
                equipItem = itemData;
                if (itemData != null)
                {
                    itemIconName = itemData.IconName;
                    itemGrade = (int)itemData.Grade;
                    itemName = itemData.LocalEquipName;
                }
                else
                {
                    itemName = GameData.UITextRepository.Instance.GetText((int)TextKey.V_ITEM_NO_NAME);
                    CommonItemObject item = new CommonItemObject();
                    item.Kind = Kind;
                    item.ObjectId = ObjectId;
                    item.Amount = Amount;
                }


                // For equipment the amount is passed as the item level and the amount text is left
                // empty.
                itemLevel = Amount;
                itemPops = string.Empty;
                break;

            case ObjectKind.KIND_STRATEGYCARD:
                itemLevel = 0;

                // A strategy card uses its ResDir directly as the texture path. Its name is left
                // empty when the record is found and set to the "no name" text when it is not.
                StrategyCardInfoCSV stratCard = A.CS_StrategyCardInfoCsvRepositories.instance.Find(ObjectId);
                if (stratCard != null)
                {
                    ItemIconUI.SetTexture(trRoot, stratCard.ResDir);
                }
                else
                {
                    itemName = GameData.UITextRepository.Instance.GetText((int)TextKey.V_ITEM_NO_NAME);
                }

                itemPops = string.Empty;
                break;

            case ObjectKind.KIND_SKIN:
                itemLevel = 0;

                var skinClientData = SkinClientRepository.Instance.Find(ObjectId);
                if (skinClientData != null)
                {
                    var iconTexturePath = string.Format("Textures/HeroUI/{0}/thumb", skinClientData.textureDir);
                    ItemIconUI.SetTexture(trRoot, iconTexturePath);
                }
                else
                {
                    itemName = GameData.UITextRepository.Instance.GetText((int)TextKey.V_ITEM_NO_NAME);
                }
                itemPops = string.Empty;
                break;

            default:
                {
                    // Other kinds are looked up in the player's common object table by kind and
                    // id. A missing record leaves the default icon and grade with the "no name"
                    // text.
                    CommonObjectTableCSV _itemData = GamePlayer.Instance.GetCommonObjectTable(Kind, ObjectId);
                    if (_itemData != null)
                    {
                        itemIconName = _itemData.IconName;
                        itemName = _itemData.Name;
                        itemGrade = _itemData.Grade;
                    }
                    else
                    {
                        itemName = GameData.UITextRepository.Instance.GetText((int)TextKey.V_ITEM_NO_NAME);
                    }
                }
                break;
        }
        ItemIconUI.Init(trRoot.gameObject, itemGrade, itemIconName, itemName, itemPops, false, itemLevel, false, itemEquipInfo, showAmount);

        // Runs after Init so any effect is applied to the icon as Init has just set it up.
        ItemIconUI.DisplayEquipOriginGachaEffect(trRoot, equipItem);
    }

    public static void DestroyAllChildUI(Transform tr)
    {
        if (tr == null)
            return;

        // The count is read once before the loop so the number of destroy calls stays fixed while
        // children are being removed. Each pass always targets whatever child is at index 0.
        int childCount = tr.childCount;
        for (int iChild = 0; iChild < childCount; ++iChild)
        {
            NGUITools.Destroy(tr.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// 영웅 교전 등급 아이콘
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="condition"></param>
    /// <returns></returns>
    public static bool SetConditionUISprite(UISprite sprite, int condition, bool bigSprite = false)
    {
        // Condition 3 gives "CBT_Icon/Condition_03", or "CBT_Icon/Big_Condition_03" when bigSprite
        // is set; D2 pads to two digits.
        string strAtlasName = "NewGameUI";
        string strSpriteName = "CBT_Icon/" + (bigSprite ? "Big_" : string.Empty) + "Condition_" + condition.ToString("D2");
        return SetUISprite(strAtlasName, strSpriteName, sprite);
    }

    /// <summary>
    /// 영웅 직업 아이콘
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="heroType"></param>
    /// <returns></returns>
    public static bool SetHeroClassUISprite(UISprite sprite, HeroTypes heroType, bool bigSprite = false)
    {
        string strAtlasName = "NewGameUI";
        // The enum member name is used verbatim: bigSprite inserts "Big" to give
        // "CBT_Icon/ClassBig_<type>".
        string strSpriteName = "CBT_Icon/Class" + (bigSprite ? "Big" : string.Empty) + "_" + heroType.ToString();
        return SetUISprite(strAtlasName, strSpriteName, sprite);
    }

    /// <summary>
    /// 리그 등급을 화면에 출력합니다. (string, color)
    /// </summary>
    /// <param name="label"></param>
    /// <param name="grade"></param>
    public static void SetLeagueGradeText(UILabel label, int grade, string formatString = "{0}")
    {
        if (label == null) return;

        LeagueGradeCSV league = A.LeagueGradeRepository.Instance.Find(grade);
        // An unknown grade shows the "no rank" text; otherwise formatString receives the league
        // name as {0}.
        label.text = (league == null ? GameData.UITextRepository.Instance.GetText((int)TextKey.V_LEAGUE_NO_RANK) : string.Format(formatString, league.league_name));

        label.applyGradient = true;
        // Only the length of the Top colour array is checked, so the Bottom and Outline arrays
        // must be at least as long. Out-of-range grades, negatives included, fall back to the
        // colours at index 0.
        if (grade >= 0 && grade < GamePlayerLeague.LeagueGradeLabelColorTop.Length)
        {
            label.gradientTop = GamePlayerLeague.LeagueGradeLabelColorTop[grade];
            label.gradientBottom = GamePlayerLeague.LeagueGradeLabelColorBottom[grade];
            label.effectColor = GamePlayerLeague.LeagueGradeLabelColorOutline[grade];
        }
        else
        {
            label.gradientTop = GamePlayerLeague.LeagueGradeLabelColorTop[0];
            label.gradientBottom = GamePlayerLeague.LeagueGradeLabelColorBottom[0];
            label.effectColor = GamePlayerLeague.LeagueGradeLabelColorOutline[0];
        }
    }

    /// <summary>
    /// 텍스쳐를 찾아 스프라이트에 적용합니다.
    /// </summary>
    /// <param name="atlasName"></param>
    /// <param name="spriteName"></param>
    /// <param name="sprite"></param>
    public static bool SetUISprite(string atlasName, string spriteName, UISprite sprite, bool bMakePixelPerfect = false)
    {
        // "!sprite" uses Unity's object test, which also catches a destroyed sprite. Names that
        // are empty or only whitespace are rejected before any atlas lookup.
        if (atlasName == null
            || spriteName == null
            || atlasName.Trim().Length < 1
            || spriteName.Trim().Length < 1
            || !sprite)
        {
            // Clearing the atlas on failure stops the sprite from showing a stale image from an
            // earlier call.
            if (sprite != null)
                sprite.atlas = null;
            return false;
        }

        // The atlas search is keyed by both names; a null result means the sprite could not be
        // placed, and the method reports false.
        UIAtlas targetAtlas = FindAtlasForSprite(atlasName, spriteName);

        if (targetAtlas != null)
        {
            sprite.atlas = targetAtlas;
            sprite.spriteName = spriteName;
            if (bMakePixelPerfect)
                sprite.MakePixelPerfect();
            return true;
        }
        else
        {
            if (sprite != null)
                sprite.atlas = null;
        }
        return false;
    }

    /// <summary>
    /// 리그 등급 아이콘을 설정합니다.
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="grade"></param>
    public static void SetLeagueGradeIcon(UISprite sprite, int grade, string atlas = "NewGameUI", string prefix = "CBT_Icon")
    {
        // Grade 7 with the defaults gives "CBT_Icon/LeagueRank_07". The prefix is joined into the
        // format string before formatting.
        SetUISprite(atlas, string.Format(prefix + "/LeagueRank_{0}", grade.ToString("D2")), sprite);
    }

    /// <summary>
    /// 리그 등급에 따른 밑판을 설정합니다.
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="grade"></param>
    public static void SetLeagueGradeFrame(UISprite sprite, int grade)
    {
        // Grade 2 gives "CBT_Base/LeagueTierFrame_02" in the "NewGameUI" atlas.
        SetUISprite("NewGameUI", string.Format("CBT_Base/LeagueTierFrame_{0}", grade.ToString("D2")), sprite);
    }

    /// <summary>
    /// 재화 아이콘을 설정합니다.
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="currencyType"></param>
    public static void SetCurrencyIcon(UISprite sprite, CurrencyType currencyType, bool bMakePixelPerfect = false)
    {
        // The sprite name for each currency comes from GameDataUtility; the atlas is always
        // "NewGameUI".
        SetUISprite("NewGameUI", GameDataUtility.GetCurrencyIconName(currencyType), sprite, bMakePixelPerfect);
    }

    /// <summary>
    /// 버튼에 스프라이트를 첨부한다.
    /// </summary>
    /// <param name="atlasName"></param>
    /// <param name="spriteName"></param>
    /// <param name="button"></param>
    public static bool SetUIButtonSprite(string atlasName, string spriteName, UIButton button)
    {
        // Same checks as SetUISprite, but on failure nothing on the button is changed.
        if (atlasName == null
            || spriteName == null
            || atlasName.Trim().Length < 1
            || spriteName.Trim().Length < 1
            || !button)
            return false;

        UIAtlas targetAtlas = FindAtlasForSprite(atlasName, spriteName);

        if (targetAtlas != null)
        {
            // normalSprite is the sprite name the button shows in its idle state.
            button.normalSprite = spriteName;
            //이 버튼에 UISprite가 붙어 있고 atlas가 설정되어 있지 않을 경우 sprite가 표시가 안되는 듯하다. 
            //근본적인 원인은 찾지 못하고 이렇게 고쳤다.
            var sprite = button.GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.atlas = targetAtlas;
                sprite.spriteName = spriteName;
            }
            return true;
        }
        return false;
    }

    #endregion
    #region Atlas Finder
    /// <summary>
    /// 아틀라스에서 텍스쳐를 찾는다.
    /// </summary>
    /// <param name="atlasName"></param>
    /// <param name="spriteName"></param>
    /// <returns></returns>
    public static UIAtlas FindAtlasForSprite(string atlasName, string spriteName)
    {
        // All atlas lookups in this class pass through here to AtlasManager.
        return AtlasManager.Instance.FindAtlasForSprite(atlasName, spriteName);
    }

    /// <summary>
    /// Walks up the hierarchy and returns the depth of the nearest ancestor with a UIPanel. The
    /// node itself counts only when it is the root. When no panel is found the result is -1.
    /// </summary>
    public static int GetParentPanelDepth(Transform trChild)
    {
        if (trChild == null)
            return -1;
        if (trChild.parent == null)
        {
            if (trChild.GetComponent<UIPanel>() != null)
            {
                return trChild.GetComponent<UIPanel>().depth;
            }
            return -1;
        }

        if (trChild.parent.GetComponent<UIPanel>() != null)
        {
            return trChild.parent.GetComponent<UIPanel>().depth;
        }

        // Example: a panel under A (no panel) under B (panel, depth 5) recurses once and returns
        // 5.
        return GetParentPanelDepth(trChild.parent);
    }

    public static void NormailizeOnePanel(UIPanel panel)
    {
        if (panel == null) return;
        int parentDepth = GetParentPanelDepth(panel.transform);
        // With the example above the panel gets depth 6. With no ancestor panel it gets -1 + 1 =
        // 0.
        panel.depth = parentDepth + 1;
    }
    #endregion

    /// <summary>
    /// Coroutine: waits until the end of the frame so the scroll view's contents have been laid
    /// out, then calls ResetPosition. A null view ends it at once.
    /// </summary>
    public static System.Collections.IEnumerator ResetClipping(UIScrollView panel)
    {
        if (panel != null)
        {
            yield return new WaitForEndOfFrame();

            panel.ResetPosition();
        }

        yield return true;
    }

    #region Align UI
    /// <summary>
    /// 파라미터에 들어온 UI 오브젝트들의 폭을 합하고 gap를 더한 후 (centerPosX - 폭의 합/2)에서 시작해서 각각의 UI오브젝트들의 옆으로 가로로 배치한다 (세로의 중앙점을 가지고 배치한다)
    /// </summary>
    /// <param name="centerPosX">배치할 UI 오브젝트들의 폭을 합한 것의 중앙점이 될 x축 좌표 (UI오브젝트 화면 중앙을 0으로 본다)</param>
    /// <param name="gap">UI오브젝트들의 폭을 합할 때 추가할 폭의 넓이</param>
    /// <param name="uiObjects">배치할 UI 오브젝트들</param>
    public static void AlignObjectsPositionWidth(float centerPosX, float gap, params UIWidget[] uiObjects)
    {
        // 폭의 합
        float widthSum = 0;
        // 배치할 UI 오브젝트의 폭의 리스트 (scale이 1이 아닐 때 배치가 제대로 되지 않아 scale을 더 해 리스트를 만듬)
        float[] uiObjectWidthList = new float[uiObjects.Length];

        // UI오브젝트들의 폭이 어느정도 되는지 확인
        for (int iObject = 0; iObject < uiObjects.Length; iObject++)
        {
            if (uiObjects[iObject] != null)
            {
                // Scaled width is used: a 100-wide widget with x scale 0.5 counts as 50.
                uiObjectWidthList[iObject] = uiObjects[iObject].width;
                if (uiObjects[iObject].transform.localScale.x != 1)
                {
                    uiObjectWidthList[iObject] *= uiObjects[iObject].transform.localScale.x;
                }
                widthSum += uiObjectWidthList[iObject];
            }
        }

        // 폭의 합 계산
        widthSum += gap * (uiObjects.Length - 1);
        // 배치할 UI 오브젝트들의 왼쪽 시작 지점
        float leftPosition = centerPosX - widthSum / 2;
        // 현재까지 배치가 됐는지 위치를 확인할 변수
        float currentPosition = leftPosition;

        // UI 오브젝트들을 배치
        for (int iObject = 0; iObject < uiObjects.Length; iObject++)
        {
            if (uiObjects[iObject] != null)
            {
                Vector3 originPosition = uiObjects[iObject].transform.localPosition;
                // Each widget is placed by its centre. Widths 100 and 50 with gap 10 about 0 give
                // a sum of 160, left edge -80, and centres at -30 and 35. Only x changes.
                uiObjects[iObject].transform.localPosition = new Vector3(currentPosition + (uiObjectWidthList[iObject] / 2), originPosition.y, originPosition.z);
                currentPosition += uiObjectWidthList[iObject] + gap;
            }
        }
    }

    /// <summary>
    /// 파라미터에 들어온 UI 오브젝트들의 높이를 합하고 gap를 더한 후 (centerPosY + 높이의 합/2)에서 시작해서 각각의 UI오브젝트들의 위에 세로로 배치한다 (가로의 중앙점을 가지고 배치한다)
    /// </summary>
    /// <param name="centerPosY">배치할 UI 오브젝트들의 높이를 합한 것의 중앙점이 될 y축 좌표 (UI오브젝트 화면 중앙을 0으로 본다)</param>
    /// <param name="gap">UI오브젝트들의 높이를 합할 때 추가할 높이의 넓이</param>
    /// <param name="uiObjects">배치할 UI 오브젝트들</param>
    public static void AlignObjectsPositionHeight(float centerPosY, float gap, params UIWidget[] uiObjects)
    {
        // 높이의 합
        float heightSum = 0;
        // 배치할 UI 오브젝트의 높이의 리스트 (scale이 1이 아닐 때 배치가 제대로 되지 않아 scale을 더 해 리스트를 만듬)
        float[] uiObjectHeightList = new float[uiObjects.Length];

        // UI오브젝트들의 높이가 어느정도 되는지 확인
        for (int iObject = 0; iObject < uiObjects.Length; iObject++)
        {
            if (uiObjects[iObject] != null)
            {
                // Heights are scaled by localScale.y in the same way widths are scaled in the
                // horizontal version.
                uiObjectHeightList[iObject] = uiObjects[iObject].height;
                if (uiObjects[iObject].transform.localScale.y != 1)
                {
                    uiObjectHeightList[iObject] *= uiObjects[iObject].transform.localScale.y;
                }
                heightSum += uiObjectHeightList[iObject];
            }
        }

        // 높이의 합 계산
        heightSum += gap * (uiObjects.Length - 1);
        // 배치할 UI 오브젝트들의 제일 높은 지점
        float topPosition = centerPosY + heightSum / 2;
        // 현재까지 배치가 됐는지 위치를 확인할 변수
        float currentPosition = topPosition;

        // UI 오브젝트들을 배치
        for (int iObject = 0; iObject < uiObjects.Length; iObject++)
        {
            if (uiObjects[iObject] != null)
            {
                Vector3 originPosition = uiObjects[iObject].transform.localPosition;
                // Rows are filled top-down from the top edge. Heights 40 and 20 with gap 10 about
                // 0 give a sum of 70, top 35, and centres at 15 and -25. Only y changes.
                uiObjects[iObject].transform.localPosition = new Vector3(originPosition.x, currentPosition - (uiObjectHeightList[iObject] / 2), originPosition.z);
                currentPosition -= uiObjectHeightList[iObject] + gap;
            }
        }
    }
    #endregion

    /// <summary>
    /// 입력된 오브젝트와 자식 오브젝트에 붙어 있는 트윈 컴포넌트를 초기화 시킨다.
    /// </summary>
    /// <param name="tr"></param>
    public static void ResetTweens(Transform tr)
    {
        if (tr == null)
            return;

        // Forwards to the GameObject overload, which does the work.
        ResetTweens(tr.gameObject);
    }

    /// <summary>
    /// 입력된 오브젝트와 자식 오브젝트에 붙어 있는 트윈 컴포넌트를 초기화 시킨다.
    /// </summary>
    /// <param name="go"></param>
    public static void ResetTweens(GameObject go)
    {
        if (go == null)
            return;

        // GetComponents reads only the object itself, so tweens on child objects are not touched.
        UITweener[] tweener = go.GetComponents<UITweener>();
        if (tweener == null)
            return;

        for (int iTween = 0; iTween < tweener.Length; ++iTween)
        {
            // Each tween snaps back to its start value and then plays forward again from the
            // beginning.
            tweener[iTween].ResetToBeginning();
            tweener[iTween].PlayForward();
        }
    }

    #region 영웅 초상화 세팅
    /// <summary>
    /// heroId에 해당하는 영웅 초상화 텍스쳐를 입힙니다.
    /// </summary>
    /// <param name="texture"></param>
    /// <param name="heroId"></param>
    /// <param name="bigPortrait">작은 초상화면 false) -> Thumb, 큰 초상화면 true) -> large_thumb</param>
    public static void SetHeroPortraitByHeroId(UITexture texture, int heroId, bool bigPortrait = false)
    {
        // Uses the hero's default skin. A hero with no default skin gives null, and the texture is
        // left as it was.
        SkinClientCSV heroSkin = SkinClientRepository.Instance.FindDefaultByHeroId(heroId);
        SetHeroPortrait(texture, heroSkin, bigPortrait);
    }

    /// <summary>
    /// skin id에 해당하는 스킨 초상화 텍스쳐를 입힙니다.
    /// </summary>
    /// <param name="texture"></param>
    /// <param name="skinId"></param>
    /// <param name="bigPortrait"></param>
    public static void SetHeroPortrait(UITexture texture, int skinId, bool bigPortrait = false)
    {
        // Looks the skin up by its own id, for skins that are not the hero's default.
        SkinClientCSV heroSkin = SkinClientRepository.Instance.Find(skinId);
        SetHeroPortrait(texture, heroSkin, bigPortrait);
    }
    #endregion

    #region 영웅 초상화 세팅 (스킨 정보를 파라미터로 넣을 때)

    public static void SetHeroPortrait(UITexture texture, SkinClientCSV csv, bool bigPortrait = false)
    {
        if (csv != null)
        {
            // textureDir "X" gives "Textures/HeroUI/X/large_thumb" or "Textures/HeroUI/X/thumb".
            // texture itself is not checked for null, and a null csv leaves it unchanged.
            string path = "Textures/HeroUI/" + csv.textureDir + (bigPortrait ? "/large_thumb" : "/thumb");
            texture.mainTexture = ResourceWrapper.Load(path.ToString(), typeof(Texture)) as Texture;
        }
    }

    #endregion

    #region 계층의 경로 구하기

    /// <summary>
    /// Prepends each ancestor's name, including the root's, to path. For C under B under A, calling
    /// with "C" returns "A/B/C". The caller supplies tr's own name, and tr must not be null.
    /// </summary>
    public static string GetTransformPath(Transform tr, string path)
    {
        if (tr.parent == null)
        {
            return path;
        }

        return GetTransformPath(tr.parent, string.Format("{0}/{1}", tr.parent.name, path));
    }

    #endregion

    #region 영웅 색상 설정 함수
    /// <summary>
    /// 라벨의 텍스트 색상을 설정한다
    /// </summary>
    /// <param name="label"></param>
    /// <param name="grade"></param>
    public static void SetHeroLabelGradeColor(UILabel label, int grade)
    {
        // Grades outside 1 to 6 return before any change, so the label keeps whatever gradient and
        // outline it had.
        if (label == null || grade < 1 || grade > 6)
            return;

        // The gradient must be on for the top and bottom colours set below to be visible.
        label.applyGradient = true;

        switch (grade)
        {
            case 1:
                label.gradientTop = new Color32(255, 255, 255, 255);
                label.gradientBottom = new Color32(168, 168, 168, 255);
                label.effectColor = new Color32(45, 45, 45, 255);
                break;

            case 2:
                label.gradientTop = new Color32(209, 255, 23, 255);
                label.gradientBottom = new Color32(85, 180, 3, 255);
                label.effectColor = new Color32(22, 39, 18, 255);
                break;

            case 3:
                label.gradientTop = new Color32(0, 232, 255, 255);
                label.gradientBottom = new Color32(11, 147, 181, 255);
                label.effectColor = new Color32(18, 43, 57, 255);
                break;

            case 4:
                label.gradientTop = new Color32(255, 126, 208, 255);
                label.gradientBottom = new Color32(178, 25, 255, 255);
                label.effectColor = new Color32(47, 20, 57, 255);
                break;

            case 5:
                label.gradientTop = new Color32(255, 102, 0, 255);
                label.gradientBottom = new Color32(211, 22, 23, 255);
                label.effectColor = new Color32(60, 15, 15, 255);
                break;

            case 6:
                label.gradientTop = new Color32(255, 222, 0, 255);
                label.gradientBottom = new Color32(178, 138, 0, 255);
                label.effectColor = new Color32(61, 44, 12, 255);
                break;
        }
    }
    #endregion

    /// <summary>
    /// 숫자가 충분한지 아닌지에 따라 색상을 변경하는 함수
    /// </summary>
    /// <param name="label"></param>
    /// <param name="bEnough"></param>
    public static void SetValueColor(UILabel label, bool bEnough)
    {
        if (label == null)
            return;

        // Sets both the text colour and the outline colour, so a label switched back and forth
        // never mixes the two styles.
        if (bEnough)
        {
            label.color = new Color32(255, 237, 117, 255);
            label.effectColor = new Color32(56, 30, 00, 255);
        }
        else
        {
            label.color = new Color32(229, 13, 13, 255);
            label.effectColor = new Color32(19, 3, 3, 255);
        }
    }
}
