/*
 * Turns game data into display text, color markup and a few plain values for the client UI. It
 * covers number and time strings, item, skin and set-bonus stat lines, condition, hero-type and
 * team colors, skill effect descriptions, reward lists, summary file names, and last-explored
 * stage values kept in PlayerPrefs. Nearly every label is fetched from GameData.UITextRepository
 * by numeric text id. Colored spans are written as bracketed six-digit hex tags such as "[FFC000]"
 * and closed by "[-]", the same form GetColorTag produces. Skill descriptions start at
 * GetSkillEffectString, GetBaseLevelSkillEffectString or GetNextLevelSkillEffectString, which walk
 * a skill's effect table, send each effect through GetLogicEffectString to a per-type writer, add
 * shape, chain and hold-hit lines through GetSkillDataString, and trim the last newline. Each
 * effect writer receives a current and a previous level, so GetColorTagComparedToPrevLevelValue
 * can highlight values that changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.GameClient.Script.Base;
using DG.Tweening;
using VALMEBEX.GameLogic.Cards;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Services;
using VALMEBEX.GameLogic.Skills;
using Ionic.Zlib;
using UnityEngine;

/// <summary>
/// The class declares no fields. Every result depends only on the arguments and on the global
/// repositories and singletons it reads. All members are static except the int overload of
/// GetItemGradeColorTag.
/// </summary>
public class GameDataUtility
{
    /// <summary>
    /// N0 groups thousands with the current culture's separator and prints no decimals, so 1234567
    /// becomes "1,234,567" under an English culture. The long overload uses the same pattern.
    /// </summary>
    public static string GetNumberString(int input) { return string.Format("{0:N0}",input); }
    public static string GetNumberString(long input) { return string.Format("{0:N0}",input); }

    /// <summary>
    /// The float is cast to int, which truncates toward zero, so 75.9 is passed on as 75 seconds.
    /// The first three characters of the GetTimeString result are then removed.
    /// </summary>
    public static string GetTimeMinSecString(float input)
	{
		string text = GetTimeString((int)input);
		return text.Substring(3);
	}

    /// <summary>
    /// Formats the span with the same minutes, seconds and tenths pattern as GetTimeString, then
    /// removes the first three characters of the result.
    /// </summary>
    public static string GetTimeMinSecString(TimeSpan span)
    {
        string text = string.Format("{0:mm:ss.F}", span);
        return text.Substring(3);
    }

	/// <summary>
	/// Reads input as seconds through TimeSpan.FromSeconds and formats the span with the minutes,
	/// seconds and tenths pattern that both GetTimeMinSecString overloads trim.
	/// </summary>
	public static string GetTimeString(float input) { return string.Format("{0:mm:ss.F}", TimeSpan.FromSeconds(input)); }

    /// <summary>
    /// All seven texts are fetched on every call, and the array is indexed by the enum's integer
    /// value. DayOfWeek numbers Sunday as 0 through Saturday as 6, so text 90500 is used for Sunday
    /// and text 90506 for Saturday.
    /// </summary>
    public static string GetWeekDayString(DayOfWeek dayOfWeek) {
        string[] dayString = new string[] { 
            GameData.UITextRepository.Instance.GetText(90500),
            GameData.UITextRepository.Instance.GetText(90501),
            GameData.UITextRepository.Instance.GetText(90502),
            GameData.UITextRepository.Instance.GetText(90503),
            GameData.UITextRepository.Instance.GetText(90504),
            GameData.UITextRepository.Instance.GetText(90505),
            GameData.UITextRepository.Instance.GetText(90506)
        }; 
        return dayString[(int)dayOfWeek]; 
    }

    /// <summary>
    /// Derives an icon sprite name from the currency's common object row. The part of IconName from
    /// its first '/' onward is kept, every "item" in it becomes "icon", and "CBT_Icon" is put in
    /// front. For example, "Atlas/item_gold" gives "/item_gold", then "/icon_gold", then
    /// "CBT_Icon/icon_gold". When no row is found, the result is an empty string.
    /// </summary>
    public static string GetCurrencyIconName(CurrencyType currencyType)
    {
		string strIcon = string.Empty;
		
		CommonObjectTableCSV infoItem = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find((int)ObjectKind.KIND_CURRENCY, (int)currencyType);
		if(null != infoItem)
		{
			// IconName must contain a '/'. With none, IndexOf returns -1 and Substring(-1) throws
			// ArgumentOutOfRangeException.
			int nIdx = infoItem.IconName.IndexOf('/');
			string strExt = infoItem.IconName.Substring(nIdx);
			strExt = strExt.Replace("item", "icon");
			strIcon = string.Format("CBT_Icon{0}", strExt);
		}

        return strIcon;
    }
    
    #region item grade

    /// <summary>
    /// Maps each grade to a hex color tag for item text. Any grade not listed, including
    /// out-of-range numbers cast by the instance overload, gets gray "[808080]". The caller closes
    /// the span with "[-]".
    /// </summary>
    public static string GetItemGradeColorTag(ItemGrade grade)
    {
        switch (grade)
        {
            case ItemGrade.Common: 
                return "[DBDBDB]";
            case ItemGrade.Rare: 
                return "[47C700]";
            case ItemGrade.Epic: 
                return "[00A9C8]";
            case ItemGrade.Unique: 
                return "[A200E4]";
            case ItemGrade.Legendary: 
                return "[C01010]";
            case ItemGrade.Ideal: 
                return "[FFC100]";
            default:
                return "[808080]";
        }
    }
    
    #endregion
    
    #region hero

    /// <summary>
    /// Supplies the tag that colors the hero-type label after a matched special option line in
    /// GetDecoratedItemStatStrings. Hero types other than the five listed fall back to light gray
    /// "[DBDBDB]".
    /// </summary>
    public static string GetItemHeroTypeColorTag(VALMEBEX.GameLogic.Character.HeroTypes heroType)
    {
        switch (heroType)
        {
            case VALMEBEX.GameLogic.Character.HeroTypes.Supporter:     return "[9E1C0E]";
            case VALMEBEX.GameLogic.Character.HeroTypes.MagicDealer:     return "[2B7A0D]";
            case VALMEBEX.GameLogic.Character.HeroTypes.Tanker:    return "[C97E00]";
            case VALMEBEX.GameLogic.Character.HeroTypes.HT_ControlType: return "[850092]";
            case VALMEBEX.GameLogic.Character.HeroTypes.PhysicalAttacker:    return "[005478]";
            default:                                              return "[DBDBDB]";
        }
    }
    

    /// <summary>
    /// Returns the condition's CoolAddrateMax from ConditionEffectRepository as a whole percent in
    /// brackets. P0 multiplies by 100 and rounds, so 0.2 shows as 20 percent in the current
    /// culture's percent style. A condition without a table row, or one outside 1 to 5, gives an
    /// empty string. With includeColorTag, the bracket is preceded by GetConditionColorTag and
    /// followed by "[-]".
    /// </summary>
    public static string GetConditionPercentText( int condition, bool includeColorTag = false)
    {
        ConditionEffectTableCSV conditionEffectInfo = ConditionEffectRepository.Instance.Find(condition);
        if (conditionEffectInfo == null)
            return string.Empty;

        string conditionSkillPercent = string.Empty;

        // The percent text is built before the range check. For a row found for a condition
        // outside 1..5, the value is read but then discarded.
        string strSkillPercent = conditionEffectInfo.CoolAddrateMax.ToString("P0");
        if (condition >= 1 && condition <= 5)
        {
            if (includeColorTag)
            {
               conditionSkillPercent = string.Format("{0}({1})[-]", GetConditionColorTag(condition), strSkillPercent);
            }
            else
            {
               conditionSkillPercent = string.Format("({0})", strSkillPercent);   
            }
        }
        
        return conditionSkillPercent;
    }

    /// <summary>
    /// 상태에 맞는 텍스트를 구한다.
    /// </summary>
    public static string GetConditionColorText(int condition, bool includeSkillPercent = false)
    {
        // The condition number is 1-based, so condition 3 reads conditionName[2], which is text
        // 17052, and opens it with the "[FFD902]" tag. Outside 1..5 the result stays an empty
        // string.
        string conditionText = string.Empty;

        // The five names are looked up on every call, in condition order 1 to 5.
        string[] conditionName = { GameData.UITextRepository.Instance.GetText(17050), GameData.UITextRepository.Instance.GetText(17051), GameData.UITextRepository.Instance.GetText(17052), GameData.UITextRepository.Instance.GetText(17053), GameData.UITextRepository.Instance.GetText(17054) };
        int[] skillCoolPercent = { 60, 80, 100, 120, 140 };

        if (condition >= 1 && condition <= 5) // 현재 5까지
        {
            conditionText = string.Format("{0}{1}", GetConditionColorTag(condition), conditionName[condition - 1]);

            if (includeSkillPercent)
            {
                // The percent part is requested without its own color tag. It therefore sits
                // inside the condition color opened above and is closed by the single "[-]" that
                // follows, giving for example "[FFD902]name(20%)[-]".
                conditionText += GetConditionPercentText(condition);
            }

            conditionText += "[-]";
        }
       
        return conditionText;
    }

    /// <summary>
    /// Five fixed tags, one for each condition 1 to 5. Any other value, including 0 and negative
    /// numbers, maps to gray "[808080]", the same fallback used for unknown item grades.
    /// </summary>
    public static string GetConditionColorTag(int condition)
    {
        switch (condition)
        {
            case 1: return "[C31200]";
            case 2: return "[FF8500]";
            case 3: return "[FFD902]";
            case 4: return "[76D20B]";
            case 5: return "[05BFD8]";
            default: return "[808080]";
        }
    }
    #endregion
    
    #region setbonus

    /// <summary>
    /// Applied set bonuses use the light blue tag. Unapplied ones use dark gray "[45464A]", the
    /// same tag GetDecoratedItemStatStrings uses for unmet options.
    /// </summary>
    public static string GetSetTextColorTag(bool isApplied)
    {
        return isApplied ? "[00CCFF]" : "[45464A]";
    }

    /// <summary>
    /// Instance overload that takes a raw grade number. The int is cast to ItemGrade without a
    /// range check, so unknown numbers reach the gray default branch of the static overload.
    /// </summary>
    public string GetItemGradeColorTag(int grade)
    {
	    return GetItemGradeColorTag((ItemGrade)grade);
    }

    #endregion
    
    #region team
    
    /// <summary>
    /// Keeps the RGB of the color chosen by bIsMyTeam and replaces only the alpha. For example,
    /// alpha 0.5 gives a half-transparent version of the team color.
    /// </summary>
    public static Color GetTeamColor(bool bIsMyTeam, float alpha)
    {
        Color cTeamColor = GetTeamColor(bIsMyTeam);
        return new Color(cTeamColor.r, cTeamColor.g, cTeamColor.b, alpha);
    }
    
    /// <summary>
    /// Chooses between the fixed own-team color and the fixed enemy-team color; no other state is
    /// consulted.
    /// </summary>
    public static Color GetTeamColor(bool bIsMyTeam)
    {
        Color cTeamColor;
        if (bIsMyTeam)
        {
            cTeamColor = GetMyTeamColor();
        }
        else
        {
            cTeamColor = GetEnemyTeamColor();
        }
        return cTeamColor;
    }
    
    /// <summary>
    /// Same RGB as GetMyTeamColor with a caller-supplied alpha instead of the default opaque alpha.
    /// </summary>
    public static Color GetMyTeamColor( float alpha )
    {
        Color cMyTeamColor = GetMyTeamColor();
        return new Color(cMyTeamColor.r, cMyTeamColor.g, cMyTeamColor.b, alpha);
    }
    
    /// <summary>
    /// Built from three components, so Unity's Color constructor sets alpha to 1.
    /// </summary>
    public static Color GetMyTeamColor() { return new Color(0.0f, 0.349f, 0.70588f); }
    
    /// <summary>
    /// Same RGB as GetEnemyTeamColor with a caller-supplied alpha.
    /// </summary>
    public static Color GetEnemyTeamColor( float alpha )
    {
        Color cEnemyTeamColor = GetEnemyTeamColor();
        return new Color(cEnemyTeamColor.r, cEnemyTeamColor.g, cEnemyTeamColor.b, alpha);
    }
    
    /// <summary>
    /// Built from three components, so alpha is 1. This is the color every non-own-team caller of
    /// GetTeamColor receives.
    /// </summary>
    public static Color GetEnemyTeamColor() { return new Color(0.7333f, 0.02745f, 0.0039f); }

    #endregion
    
    #region resource
    
    /// <summary>
    /// A resource counts as enough when the required amount is less than or equal to current.
    /// Needing 100 while holding 100 gives white; holding 80 gives red.
    /// </summary>
    public static string GetResourceColorTag( int resource, int current)
    {
        return GetResourceColorTag(resource <= current);
    }
    
    /// <summary>
    /// White "[FFFFFF]" when enough, red "[EA0001]" when not.
    /// </summary>
    public static string GetResourceColorTag(bool isEnough)
    {
        if( isEnough )
            return "[FFFFFF]";
        else
            return "[EA0001]";
    }
    
    /// <summary>
    /// Color32 form of the two colors in GetResourceColorTag. The channels 234, 0, 1 written in hex
    /// are EA0001, matching the red tag, and both colors are fully opaque.
    /// </summary>
    public static Color32 GetResourceColor(bool isEnough)
    {
        if (isEnough)
            return new Color32(255, 255, 255, 255 );
        else
            return new Color32(234, 0, 1, 255);
    }

    #endregion
    
    #region itemstat
    
    /// <summary>
    /// Builds the main stat line of an equipment item. The number comes from
    /// EnchantStatPerCount.CalcValue at the given enchant count. When enchantCount is positive,
    /// text 12004 and the gain over DefaultStatValue are appended. For a default of 10 that
    /// calculates to 16 at three enchants, the tail reads "(+6)[-]". A null item gives an empty
    /// string.
    /// </summary>
    public static string GetBasicStatText(ItemData itemData, int enchantCount)
    {
        StringBuilder statText = new StringBuilder();
        
        if (itemData == null) return string.Empty;

        // The option pairs the item's default stat type with the enchanted value, so the main
        // number already includes any enchant gain.
        Battle.ItemOption baseOption = new Battle.ItemOption(itemData.DefaultStatType, EnchantStatPerCount.CalcValue(itemData, enchantCount));
        statText.Append(GetItemStatString(baseOption));
        // Zero or negative enchant counts add no suffix, so an unenchanted item shows only the
        // base line.
        if (enchantCount > 0)
        {
            // CalcValue is evaluated again here, and DefaultStatValue is subtracted, so the
            // bracket holds only the part added by enchanting.
            statText.AppendFormat( "{0}(+{1})[-]", 
                                   GameData.UITextRepository.Instance.GetText(12004),
                                   EnchantStatPerCount.CalcValue(itemData, enchantCount) - itemData.DefaultStatValue);
        }

        return statText.ToString();
    }

    /// <summary>
    /// Skin option version of GetBasicStatText. The value is OptionDefault plus
    /// OptionEnchantIncrease times enchantCount, for example 5 + 2 × 3 = 11. The appended gain is 2
    /// × 3 = 6 unless bShowAdded is false. An option equal to SkinOptionData.Invalid gives an empty
    /// string.
    /// </summary>
    public static string GetSkinStatText(SkinOptionData cosOpData, int enchantCount, bool bShowAdded = true)
    {
        if (cosOpData.Equals(SkinOptionData.Invalid))
            return string.Empty;
            
        StringBuilder statText = new StringBuilder();
        
        Battle.ItemOption baseOption = new Battle.ItemOption(cosOpData.OptionType, cosOpData.OptionDefault + cosOpData.OptionEnchantIncrease * enchantCount);
        statText.Append(GetItemStatString(baseOption));
        if (enchantCount > 0 && bShowAdded)
        {
            statText.AppendFormat( "{0}(+{1})[-]",
                                   GameData.UITextRepository.Instance.GetText(12004),
                                   cosOpData.OptionEnchantIncrease * enchantCount);
        }

        return statText.ToString();
    }

    /// <summary>
    /// Returns one colored line per extra item stat. After those come at most one special-option
    /// line, for a hero type or for a single hero, and then the hidden stat line when it is active
    /// and the item is enchantable. An option whose hero condition is not met is still listed, but
    /// in the gray uncolored prefix and without value highlighting.
    /// </summary>
    public static List<string> GetDecoratedItemStatStrings(ItemData itemData, int heroId, bool bHiddenEnabled)
    {
        List<string> decoratedOptions = new List<string>();

        // A heroId of 0 counts as matching every hero and hero type, so special options are then
        // drawn in the normal color.
        bool flag   = heroId == 0;
        string prefixNormalColored   = "[79838D]";
        string prefixNormalUncolored = "[45464A]";
        string prefixHighlightColored = "[FFC000]";

        int totalStatCount = 0;
        Battle.ItemOption itemStatData;
        // The loop starts at index 1, so ItemStats[0] is never listed here. Each listed stat uses
        // the highlighted value form of GetItemStatString.
        for (int i = 1; i < itemData.ItemStats.Count; ++i)
        {
            itemStatData = itemData.ItemStats[i];
            decoratedOptions.Add(String.Format(
                "{0}{1}{2}", prefixNormalColored,
                GetItemStatString(itemStatData, true), "[-]"));
            ++totalStatCount;
        }
        
         // Hero-type options are checked before single-hero options. An item with both gets only
         // the hero-type line.
         if (itemData.HasHeroTypeOption())
        {
            HeroData data = HeroDataRepository.Instance.Find(heroId);
            // A match needs a HeroDataRepository entry whose HeroType equals
            // SpecialOptionHeroType, unless heroId is 0.
            bool flag2 = flag || (data != null && data.HeroType == itemData.SpecialOptionHeroType);

            string prefixSpecialOptionColor = flag2 ? prefixNormalColored : prefixNormalUncolored;
            string line = String.Format("{0}{1}{2}", prefixSpecialOptionColor, GetItemStatString(itemData.SpecialOption, flag2), "[-]");

            // A matched line ends with the hero type's own color tag; an unmatched one stays gray.
            // The trailing bracket holds the hero type name followed by text 12007.
            string suffixSpecialOptionColor = flag2 ? GetItemHeroTypeColorTag(itemData.SpecialOptionHeroType) : prefixNormalUncolored;
            line = line + suffixSpecialOptionColor;
            line = line + String.Format(" ({0} {1})", GetHeroTypeString(itemData.SpecialOptionHeroType), GameData.UITextRepository.Instance.GetText(12007));
            decoratedOptions.Add(line);
        }
        else if (itemData.IsForAHero())
        {
            // Single-hero options look the hero up in HeroClientCSVRepository and compare its
            // HeroId with SpecialOptionHeroId.
            HeroClientCSV data2 = HeroClientCSVRepository.Instance.Find(heroId);
            bool flag3 = flag || (data2 != null && data2.HeroId == itemData.SpecialOptionHeroId);

            // Without a HeroClientCSV row for heroId, no line is added for this option. A heroId
            // of 0 adds the line only if a row with id 0 exists.
            if (data2 != null)
            {
                string prefixSpecialOptionColor = flag3 ? prefixNormalColored : prefixNormalUncolored;
                string line = String.Format("{0}{1}{2}", prefixSpecialOptionColor, GetItemStatString(itemData.SpecialOption, flag3), "[-]");

                // A matched line gets the "[FFC000]" highlight before the hero's local name and
                // text 12777. An unmatched line keeps the gray tag.
                string suffixSpecialOptionColor = flag3 ? prefixHighlightColored : prefixNormalUncolored;
                line = line + suffixSpecialOptionColor;
                line = line + String.Format(" ({0} {1})", (data2 == null) ? "???" : data2.localname, GameData.UITextRepository.Instance.GetText(12777));
                decoratedOptions.Add(line);
            }
        }

        // bHiddenEnabled chooses both the normal or gray prefix and whether the value is
        // highlighted. Text 12051 takes the place of the closing "[-]" that the other lines end
        // with.
        if (itemData.HiddenStat.IsActive && itemData.IsEnchantable)
        {
            string line = String.Format("{0}{1}{2}", 
                                            bHiddenEnabled ? prefixNormalColored : prefixNormalUncolored, 
                                            GetItemStatString(itemData.HiddenStat, bHiddenEnabled), 
                                            GameData.UITextRepository.Instance.GetText(12051));
            decoratedOptions.Add(line);
        }
        return decoratedOptions;
    }

    /// <summary>
    /// Convenience form for an ItemOption. It uses the option's StatType and Value, never tool
    /// mode, keeps whole-percent formatting on, and highlights the value only when bDecorated is
    /// set.
    /// </summary>
    public static string GetItemStatString(Battle.ItemOption itemOption, bool bDecorated = false)
    {
        return GetItemStatString(itemOption.StatType, itemOption.Value, false, bDecorated, true);
    }
    
    /// <summary>
    /// Gives the localized name of an item stat. Absolute and proportional variants of a stat share
    /// one text, and CriticalRatio reuses text 12036 of CriticalChanceAbsolute. None gives text
    /// 12030 only in tool mode, and unlisted types give an empty string.
    /// </summary>
    public static string GetItemStatName(ItemStatType type, bool bTool = false)
    {
        switch (type)
        {
            case ItemStatType.None:
                return bTool ? GameData.UITextRepository.Instance.GetText(12030) : string.Empty;
            case ItemStatType.MaxHitPointAbsolute: return GameData.UITextRepository.Instance.GetText(12031);
            case ItemStatType.MaxHitPointProportion: return GameData.UITextRepository.Instance.GetText(12031);
            case ItemStatType.PhysicalAttackAbsolute: return GameData.UITextRepository.Instance.GetText(12032);
            case ItemStatType.PhysicalAttackProportion: return GameData.UITextRepository.Instance.GetText(12032);
            case ItemStatType.MagicAttackAbsolute: return GameData.UITextRepository.Instance.GetText(12033);
            case ItemStatType.MagicAttackProportion: return GameData.UITextRepository.Instance.GetText(12033);
            case ItemStatType.ArmorAbsolute: return GameData.UITextRepository.Instance.GetText(12034);
            case ItemStatType.ArmorProportion: return GameData.UITextRepository.Instance.GetText(12034);
            case ItemStatType.MagicResistAbsolute: return GameData.UITextRepository.Instance.GetText(12035);
            case ItemStatType.MagicResistProportion: return GameData.UITextRepository.Instance.GetText(12035);
            case ItemStatType.CriticalChanceAbsolute: return GameData.UITextRepository.Instance.GetText(12036);
            case ItemStatType.EvadeChanceAbsolute: return GameData.UITextRepository.Instance.GetText(12037);
            case ItemStatType.Hitratio: return GameData.UITextRepository.Instance.GetText(12038);
            case ItemStatType.HealAdd: return GameData.UITextRepository.Instance.GetText(12039);
            case ItemStatType.SpirDrain: return GameData.UITextRepository.Instance.GetText(12040);
            case ItemStatType.SpirDraRedu: return GameData.UITextRepository.Instance.GetText(12041);
            case ItemStatType.MseAttackRatio: return GameData.UITextRepository.Instance.GetText(12042);
            case ItemStatType.CriticalRedu: return GameData.UITextRepository.Instance.GetText(12043);
            case ItemStatType.CooltimeDown: return GameData.UITextRepository.Instance.GetText(12044);
            case ItemStatType.BuffDurationRatio: return GameData.UITextRepository.Instance.GetText(12045);
            case ItemStatType.CriticalPowerAbsolute: return GameData.UITextRepository.Instance.GetText(12046);
            case ItemStatType.CriticalDamageReduRatio: return GameData.UITextRepository.Instance.GetText(12047);
            case ItemStatType.CriticalRatio: return GameData.UITextRepository.Instance.GetText(12036);
            case ItemStatType.ReinforceMaxHp: return GameData.UITextRepository.Instance.GetText(12050);

            case ItemStatType.ExtraStat: return GameData.UITextRepository.Instance.GetText(12053);
            case ItemStatType.SkillCoolUnder4: return GameData.UITextRepository.Instance.GetText(12054);
            case ItemStatType.AdditionalAstralSkillValue: return GameData.UITextRepository.Instance.GetText(12055);
            case ItemStatType.HitCountIncrease: return GameData.UITextRepository.Instance.GetText(12056);
            case ItemStatType.Slow: return GameData.UITextRepository.Instance.GetText(12057);
            case ItemStatType.ExtraGage: return GameData.UITextRepository.Instance.GetText(12058);
            case ItemStatType.RatioStrRedu: return GameData.UITextRepository.Instance.GetText(12059);
            case ItemStatType.RatioIntRedu: return GameData.UITextRepository.Instance.GetText(12060);
            case ItemStatType.Miss: return GameData.UITextRepository.Instance.GetText(12061);
            case ItemStatType.TotalSlow: return GameData.UITextRepository.Instance.GetText(12062);
            case ItemStatType.IntStun: return GameData.UITextRepository.Instance.GetText(12063);

            case ItemStatType.AttackEnergy: return GameData.UITextRepository.Instance.GetText(12064);
            case ItemStatType.StealSoul: return GameData.UITextRepository.Instance.GetText(12065);
            case ItemStatType.DamageReflection: return GameData.UITextRepository.Instance.GetText(12066);
            case ItemStatType.ChainLightning: return GameData.UITextRepository.Instance.GetText(12067);
            case ItemStatType.EvasionDmgCanceled: return GameData.UITextRepository.Instance.GetText(12068);
            case ItemStatType.ReinforceWorldMoveSpeed: return GameData.UITextRepository.Instance.GetText(12069);
            case ItemStatType.ReinforceEncounterRate: return GameData.UITextRepository.Instance.GetText(12070);
            case ItemStatType.ReinforceActiveAP: return GameData.UITextRepository.Instance.GetText(12071);
            case ItemStatType.ReinforceActiveHonor: return GameData.UITextRepository.Instance.GetText(12072);
            case ItemStatType.ReinforceHeavenTicket: return GameData.UITextRepository.Instance.GetText(12073);
            case ItemStatType.ExtraRatio1: return GameData.UITextRepository.Instance.GetText(12074);
            case ItemStatType.ExtraRatio2: return GameData.UITextRepository.Instance.GetText(12075);
            case ItemStatType.ExtraRatio3: return GameData.UITextRepository.Instance.GetText(12076);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Range form of GetItemStatString. It writes the name, the optional "[FFC000]" highlight, the
    /// low and high values joined by "~", and the suffix text picked by stat type. For
    /// ArmorAbsolute from 10 to 20, the value part is " +10~ +20", because each end gets its own
    /// prefix from GetItemStatValueForStatString.
    /// </summary>
    public static string GetItemStatRangeString(ItemStatType type, float from, float to, bool bTool = false, bool bDecorated = false, bool bOnlyDecimal = true)
    {
        StringBuilder sbStat = new StringBuilder(GetItemStatName(type, bTool));
        if (bDecorated) sbStat.Append("[FFC000]");
        // The highlight covers both ends and the "~". It is closed together with the trailing
        // space in the next step.
        sbStat.Append(GetItemStatValueForStatString(type, from, bTool, bOnlyDecimal)).Append("~").Append(GetItemStatValueForStatString(type, to, bTool, bOnlyDecimal));
        if (bDecorated)
            sbStat.Append("[-] ");
        else
            sbStat.Append(" ");

        // Suffix texts are 12020 for proportions, chances, hit ratio, heal, ExtraStat and the
        // Reinforce group, and 12024 for the two spirit stats. Texts 12021, 12022 and 12023 cover
        // the rest. Absolute stats and unlisted types get no suffix, and None returns the built
        // text only in tool mode. This table must stay in step with the one in GetItemStatString.
        switch (type)
        {
            case ItemStatType.None:
                return bTool ? sbStat.ToString() : string.Empty;
            case ItemStatType.MaxHitPointProportion:
            case ItemStatType.PhysicalAttackProportion:
            case ItemStatType.MagicAttackProportion:
            case ItemStatType.ArmorProportion:
            case ItemStatType.MagicResistProportion:
            case ItemStatType.CriticalChanceAbsolute:
            case ItemStatType.EvadeChanceAbsolute:
            case ItemStatType.Hitratio:
            case ItemStatType.HealAdd:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12020));
                break;
            case ItemStatType.SpirDrain:
            case ItemStatType.SpirDraRedu:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12024));
                break;
            case ItemStatType.MseAttackRatio:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12021));
                break;
            case ItemStatType.CooltimeDown:
            case ItemStatType.BuffDurationRatio:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12022));
                break;
            case ItemStatType.CriticalPowerAbsolute:
            case ItemStatType.CriticalDamageReduRatio:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12023));
                break;
            case ItemStatType.ExtraStat:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12020));
                break;
            case ItemStatType.SkillCoolUnder4:
            case ItemStatType.AdditionalAstralSkillValue:
            case ItemStatType.HitCountIncrease:
            case ItemStatType.Slow:
            case ItemStatType.ExtraGage:
            case ItemStatType.RatioStrRedu:
            case ItemStatType.RatioIntRedu:
            case ItemStatType.Miss:
            case ItemStatType.TotalSlow:
            case ItemStatType.IntStun:
            case ItemStatType.AttackEnergy:
            case ItemStatType.StealSoul:
            case ItemStatType.DamageReflection:
            case ItemStatType.ChainLightning:
            case ItemStatType.EvasionDmgCanceled:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12023));
                break;
            case ItemStatType.ReinforceWorldMoveSpeed:
            case ItemStatType.ReinforceEncounterRate:
            case ItemStatType.ReinforceActiveAP:
            case ItemStatType.ReinforceActiveHonor:
            case ItemStatType.ReinforceHeavenTicket:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12020));
                break;
            case ItemStatType.ExtraRatio1:
            case ItemStatType.ExtraRatio2:
            case ItemStatType.ExtraRatio3:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12023));
                break;

            default:
                break;
        }

        return sbStat.ToString();

        
    }

    /// <summary>
    /// Produces the value part of a stat line with a leading space. The five absolute base stats,
    /// the two spirit stats and CriticalRedu get " +" before the number; every other type gets only
    /// a space. None gives an empty string whether or not bTool is set, because nothing has been
    /// appended yet. Formatting of the number itself is left to GetItemValueString.
    /// </summary>
    public static string GetItemStatValueForStatString(ItemStatType type, float value, bool bTool, bool bOnlyDecimal)
    {
        StringBuilder sbStat = new StringBuilder();

        switch (type)
        {
            case ItemStatType.None:
                return bTool ? sbStat.ToString() : string.Empty;
            case ItemStatType.MaxHitPointAbsolute:
            case ItemStatType.PhysicalAttackAbsolute:
            case ItemStatType.MagicAttackAbsolute:
            case ItemStatType.ArmorAbsolute:
            case ItemStatType.MagicResistAbsolute:
            case ItemStatType.SpirDrain:
            case ItemStatType.SpirDraRedu:
            case ItemStatType.CriticalRedu:
                sbStat.Append(" +").Append(GetItemValueString(type, value, bOnlyDecimal));
                break;
            default:
                sbStat.Append(" ").Append(GetItemValueString(type, value, bOnlyDecimal));
                break;
        }

        return sbStat.ToString();
    }
    
    /// <summary>
    /// Builds a full stat line from the localized name, an optional "[FFC000]" highlight around the
    /// value, the value with its prefix, a trailing space, and the type's suffix text. For example,
    /// MaxHitPointProportion at 0.05 gives the name, " 5%", a space and text 12020. With type None,
    /// the whole line is dropped unless bTool is set, even though the name part was already built.
    /// </summary>
    public static string GetItemStatString(ItemStatType type, float value, bool bTool = false, bool bDecorated = false, bool bOnlyDecimal = true)
    {
        StringBuilder sbStat = new StringBuilder(GetItemStatName(type, bTool));
        if (bDecorated) sbStat.Append("[FFC000]");
        sbStat.Append(GetItemStatValueForStatString(type, value, bTool, bOnlyDecimal));
        if (bDecorated)
            sbStat.Append("[-] ");
        else
            sbStat.Append(" ");

        // This is the same suffix table as GetItemStatRangeString but without a default branch.
        // When a stat type is added, both tables need the same case.
        switch (type)
        {
            case ItemStatType.None:
                return bTool ? sbStat.ToString() : string.Empty;
            case ItemStatType.MaxHitPointProportion:
            case ItemStatType.PhysicalAttackProportion:
            case ItemStatType.MagicAttackProportion:
            case ItemStatType.ArmorProportion:
            case ItemStatType.MagicResistProportion:
            case ItemStatType.CriticalChanceAbsolute:
            case ItemStatType.EvadeChanceAbsolute:
            case ItemStatType.Hitratio:
            case ItemStatType.HealAdd:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12020));
                break;
            case ItemStatType.SpirDrain:
            case ItemStatType.SpirDraRedu:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12024));
                break;
            case ItemStatType.MseAttackRatio:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12021));
                break;
            case ItemStatType.CooltimeDown:
            case ItemStatType.BuffDurationRatio:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12022));
                break;
            case ItemStatType.CriticalPowerAbsolute:
            case ItemStatType.CriticalDamageReduRatio:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12023));
                break;
            case ItemStatType.ExtraStat:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12020));
                break;
            case ItemStatType.SkillCoolUnder4:
            case ItemStatType.AdditionalAstralSkillValue:
            case ItemStatType.HitCountIncrease:
            case ItemStatType.Slow:
            case ItemStatType.ExtraGage:
            case ItemStatType.RatioStrRedu:
            case ItemStatType.RatioIntRedu:
            case ItemStatType.Miss:
            case ItemStatType.TotalSlow:
            case ItemStatType.IntStun:
            case ItemStatType.AttackEnergy:
            case ItemStatType.StealSoul:
            case ItemStatType.DamageReflection:
            case ItemStatType.ChainLightning:
            case ItemStatType.EvasionDmgCanceled:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12023));
                break;
            case ItemStatType.ReinforceWorldMoveSpeed:
            case ItemStatType.ReinforceEncounterRate:
            case ItemStatType.ReinforceActiveAP:
            case ItemStatType.ReinforceActiveHonor:
            case ItemStatType.ReinforceHeavenTicket:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12020));
                break;
            case ItemStatType.ExtraRatio1:
            case ItemStatType.ExtraRatio2:
            case ItemStatType.ExtraRatio3:
                sbStat.Append(GameData.UITextRepository.Instance.GetText(12023));
                break;
        }

        return sbStat.ToString();
    }
    #endregion
    
    #region herotype

    /// <summary>
    /// Gives the localized hero type name. None, HT_Special and All have their own texts, and
    /// unlisted values give an empty string.
    /// </summary>
    public static string GetHeroTypeString(VALMEBEX.GameLogic.Character.HeroTypes type)
    {
        switch (type)
        {
            case VALMEBEX.GameLogic.Character.HeroTypes.None: return GameData.UITextRepository.Instance.GetText(10100);
            case VALMEBEX.GameLogic.Character.HeroTypes.Tanker: return GameData.UITextRepository.Instance.GetText(10101);
            case VALMEBEX.GameLogic.Character.HeroTypes.PhysicalAttacker: return GameData.UITextRepository.Instance.GetText(10102);
            case VALMEBEX.GameLogic.Character.HeroTypes.MagicDealer: return GameData.UITextRepository.Instance.GetText(10103);
            case VALMEBEX.GameLogic.Character.HeroTypes.Supporter: return GameData.UITextRepository.Instance.GetText(10104);
            case VALMEBEX.GameLogic.Character.HeroTypes.HT_ControlType: return GameData.UITextRepository.Instance.GetText(10105);
            case VALMEBEX.GameLogic.Character.HeroTypes.HT_Special: return GameData.UITextRepository.Instance.GetText(10106);
            case VALMEBEX.GameLogic.Character.HeroTypes.All: return GameData.UITextRepository.Instance.GetText(10107);
            default:
                return string.Empty;
        }
    }
    #endregion

    /// <summary>
    /// Builds difference text for comparing two stat values. A higher first value gives green
    /// "(+x)"; a lower one gives red "(x)", where the minus sign comes from formatting the negative
    /// difference; equal values give nothing. For a proportional stat with first 0.15 and next
    /// 0.10, the difference 0.05 formats as "5%", giving " [03EB01](+5%)[-]".
    /// </summary>
    public static string GetItemCompareString(ItemStatType type, float first, float next)
    {
        return first > next
            ? " [03EB01](+" + GetItemValueString(type, first - next) + ")[-]"
            : first < next ? " [FC0307](" + GetItemValueString(type, first - next) + ")[-]" : string.Empty;
    }
    
    /// <summary>
    /// Formats a stat value by type. Absolute stats and a few counters use plain float ToString.
    /// Cooldown and buff duration are truncated to int and rendered as seconds by
    /// TimeService.LogicFrameToSecondText. The other types are percentages whose pattern comes from
    /// GetItemValueStringFormat. None and unlisted types give an empty string.
    /// </summary>
    public static string GetItemValueString(ItemStatType type, float value, bool bOnlyDecial = true)
    {
        // Only the Hitratio case passes this new NumberFormatInfo; every other case formats with
        // the current culture.
        System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
        nfi.PercentPositivePattern = 1;

        string ret = string.Empty;
        switch (type)
        {
            case ItemStatType.None:
                return string.Empty;
            case ItemStatType.MaxHitPointAbsolute:
                // Plain ToString prints the float unscaled, so 120 shows as "120" and 12.5 as
                // "12.5", with the culture's decimal separator.
                ret = value.ToString();
                break;
            case ItemStatType.MaxHitPointProportion:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.PhysicalAttackAbsolute:
                ret = value.ToString();
                break;
            case ItemStatType.PhysicalAttackProportion:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.MagicAttackAbsolute:
                ret = value.ToString();
                break;
            case ItemStatType.MagicAttackProportion:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.ArmorAbsolute:
                ret = value.ToString();
                break;
            case ItemStatType.ArmorProportion:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.MagicResistAbsolute:
                ret = value.ToString();
                break;
            case ItemStatType.MagicResistProportion:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.CriticalChanceAbsolute:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.EvadeChanceAbsolute:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.Hitratio:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value), nfi);
                break;
            case ItemStatType.HealAdd:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.SpirDrain:
                ret = value.ToString();
                break;
            case ItemStatType.SpirDraRedu:
                ret = value.ToString();
                break;
            case ItemStatType.MseAttackRatio:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.CriticalRedu:
                ret = value.ToString();
                break;
            case ItemStatType.CooltimeDown:
                // The int cast drops any fraction before the frame count is converted to seconds
                // text, so 59.9 frames are treated as 59.
                ret = VALMEBEX.GameLogic.Services.TimeService.LogicFrameToSecondText((int)value);
                break;
            case ItemStatType.BuffDurationRatio:
                ret = VALMEBEX.GameLogic.Services.TimeService.LogicFrameToSecondText((int)value);
                break;
            case ItemStatType.CriticalPowerAbsolute:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.CriticalDamageReduRatio:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.ExtraStat:
                ret = value.ToString();
                break;
            case ItemStatType.SkillCoolUnder4:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.AdditionalAstralSkillValue:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.HitCountIncrease:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.Slow:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.ExtraGage:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.RatioStrRedu:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.RatioIntRedu:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.Miss:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.TotalSlow:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.IntStun:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.AttackEnergy:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.StealSoul:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.DamageReflection:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.ChainLightning:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.EvasionDmgCanceled:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.ReinforceWorldMoveSpeed:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.ReinforceEncounterRate:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.ReinforceActiveAP:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.ReinforceActiveHonor:
                ret = value.ToString();
                break;
            case ItemStatType.ReinforceHeavenTicket:
                ret = value.ToString();
                break;
            case ItemStatType.ExtraRatio1:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.ExtraRatio2:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            case ItemStatType.ExtraRatio3:
                ret = value.ToString(GetItemValueStringFormat(bOnlyDecial, value));
                break;
            default:
                return string.Empty;
        }
        return ret;
    }

    /// <summary>
    /// Chooses the custom numeric format for percentage stats; the "%" in each pattern multiplies
    /// the value by 100. With bOnlyDecimal, a magnitude of at least 0.01 uses "0%" and rounds to
    /// whole percents, so 0.123 becomes "12%". Without it, "0.0%" keeps one decimal, so 0.123
    /// becomes "12.3%".
    /// </summary>
    public static string GetItemValueStringFormat(bool bOnlyDecimal, float value)
    {
        string format = string.Empty;
        if (bOnlyDecimal)
        {
            // In "1%" the 1 is a literal character, not a digit placeholder. Any value nearer 0 than
            // 0.01, such as 0.004 or -0.004, therefore prints as "1%" or "-1%" and never rounds
            // down to "0%".
            if (Math.Abs(value) < 0.01)
            {
                format = "1%";
            }
            else
            {
                format = "0%";
            }
        }
        else
        {
            format = "0.0%";
        }

        return format;
    }
    
    #region item get
    
    /// <summary>
    /// Gives the localized label for where an item comes from; unknown origins give an empty
    /// string.
    /// </summary>
    public static string GetItemRarityTypeString(ItemOrigin origin)
    {
        switch (origin)
        {
            case ItemOrigin.PvpArea: return GameData.UITextRepository.Instance.GetText(31002);
            case ItemOrigin.Raid: return GameData.UITextRepository.Instance.GetText(31003);
            case ItemOrigin.Inside: return GameData.UITextRepository.Instance.GetText(31004);
            case ItemOrigin.Outside: return GameData.UITextRepository.Instance.GetText(31005);
            default:
                return string.Empty;
        }
    }
    #endregion
    
    #region cardcolor
    /// <summary>
    /// Maps card colors to Unity's predefined colors. None and any unlisted value share the default
    /// branch and return transparent Color.clear, while Gray maps to Color.grey.
    /// </summary>
    public static Color GetCardColor(CardColor color)
    {
        switch (color)
        {
            case CardColor.None:
            default:
                return Color.clear;
            case CardColor.Red:
                return Color.red;
            case CardColor.Green:
                return Color.green;
            case CardColor.White:
                return Color.white;
            case CardColor.Black:
                return Color.black;
            case CardColor.Blue:
                return Color.blue;
            case CardColor.Gray:
                return Color.grey;
        }
    }

    /// <summary>
    /// Red, Blue, White and Green each have a text id. Black, Gray, None and unknown colors leave
    /// msgIndex at 0, so text id 0 is looked up for them.
    /// </summary>
    public static string GetCollectionCardTypeText(CardColor cardType)
    {
        int msgIndex = 0;
        switch( cardType )
        {
            case CardColor.Red:
                msgIndex = 31012;
                break;
            case CardColor.Blue:
                msgIndex = 31013;
                break;
            case CardColor.White:
                msgIndex = 31014;
                break;
            case CardColor.Green:
                msgIndex = 31015;
                break;
            case CardColor.Black:
            case CardColor.Gray:
            case CardColor.None:
            default:
                break;
        }
        return GameData.UITextRepository.Instance.GetText(msgIndex);
    }

    /// <summary>
    /// Builds a two-letter usability badge. "P" is green when ForPVE is nonzero and "L" is red when
    /// ForLeague is nonzero; otherwise each is gray "[6C6C6C]". A card usable in both therefore
    /// reads "[00FF00]P[-][FF0000]L[-]". A null card gives an empty string.
    /// </summary>
    public static string GetCardUsableString(StrategyCardInfoCSV cardInfo)
    {
        if (cardInfo == null)
            return string.Empty;

        string result = string.Empty;

        if (cardInfo.ForPVE != 0)
            result += "[00FF00]P[-]";
        else
            result += "[6C6C6C]P[-]";

        if (cardInfo.ForLeague != 0)
            result += "[FF0000]L[-]";
        else
            result += "[6C6C6C]L[-]";

        return result;
    }
    #endregion

    /// <summary>
    /// Computes the battle power of a PVE enemy set. It builds a DummyBattleTeam from the set's
    /// heroes in list order, applies the formation, creates the team and returns its TotalEko.
    /// Heroes and formation must be set before CreateDummyTeam, and dummyTeam is read only after
    /// it. A null table gives 0.
    /// </summary>
    public static int GetEnemyTeamBattlePower(PVEEnemySetTable setTable, FormationTypes formationType)
    {
        if (setTable == null)
            return 0;

        DummyBattleTeam dummyTeam = new DummyBattleTeam("PVE");

        for (int i = 0; i < setTable.Heroes.Count; ++i)
            dummyTeam.AddDummyHero(setTable.Heroes[i]);

        dummyTeam.SetDummyTeamFormation(formationType);
        dummyTeam.CreateDummyTeam();

        var info = dummyTeam.dummyTeam;
        return info.TotalEko;
    }

    /// <summary>
    /// Follows the same build order as GetEnemyTeamBattlePower but returns the created Battle.Team
    /// itself; a null table gives null.
    /// </summary>
    public static Battle.Team GetEnemyTeam(PVEEnemySetTable setTable, FormationTypes formationType)
    {
        if (setTable == null)
            return null;

        DummyBattleTeam dummyTeam = new DummyBattleTeam("PVE");

        for (int i = 0; i < setTable.Heroes.Count; ++i)
            dummyTeam.AddDummyHero(setTable.Heroes[i]);

        dummyTeam.SetDummyTeamFormation(formationType);
        dummyTeam.CreateDummyTeam();

        return dummyTeam.dummyTeam;
    }

    /// <summary>
    /// Builds the team from a TeamSetting through the DummyBattleTeam constructor alone, with no
    /// separate formation or CreateDummyTeam call here, and returns its dummyTeam.
    /// </summary>
    public static Battle.Team GetEnemyTeam(TeamSetting setting)
    {
        DummyBattleTeam dummyTeam = new DummyBattleTeam(string.Empty, setting);
        return dummyTeam.dummyTeam;
    }

    /// <summary>
    /// Returns the TotalEko of the team built by GetEnemyTeam(TeamSetting). There is no null check
    /// between building the team and reading it.
    /// </summary>
    public static int GetEnemyTeamBattlePower(TeamSetting setting)
    {
        Battle.Team dummyTeam = GetEnemyTeam(setting);
        var info = dummyTeam;
        return info.TotalEko;
    }

    /// <summary>
    /// Passes the match metadata's day of week, hour index and round to GetSetSummaryFileName.
    /// </summary>
    public static string CreateSummaryFileName(MatchSetting leagueSetting)
    {
        return GetSetSummaryFileName(leagueSetting.Metadata.DayOfWeek, leagueSetting.Metadata.HourIndex, leagueSetting.Metadata.Round);
    }

    /// <summary>
    /// Builds "summary_" followed by the set's server-time year, month and day, then leagueDay,
    /// leagueHourIndex and setNo. All parts are joined by underscores without zero padding, so a
    /// month of 3 is written as "3". The schedule comes from GamePlayer.Instance.LeagueComponent. A
    /// missing hour or set gives an empty string, and no file extension is added.
    /// </summary>
    public static string GetSetSummaryFileName(int leagueDay, int leagueHourIndex, int setNo)
    {
        LeagueHour schedule = GamePlayer.Instance.LeagueComponent.GetSchedule(leagueDay, leagueHourIndex);
        if (schedule == null)
            return string.Empty;

        LeagueSet targetSet = schedule.GetLeagueSet(setNo);
        if (targetSet == null)
            return string.Empty;

        StringBuilder sb = new StringBuilder();
        sb.Append("summary_");
        sb.Append(targetSet.ServerTime.Year.ToString());
        sb.Append("_");
        sb.Append(targetSet.ServerTime.Month.ToString());
        sb.Append("_");
        sb.Append(targetSet.ServerTime.Day.ToString());
        sb.Append("_");
        sb.Append(leagueDay);
        sb.Append("_");
        sb.Append(leagueHourIndex);
        sb.Append("_");
        sb.Append(setNo);

        return sb.ToString();
    }

    /// <summary>
    /// For example, day 1, hour 2 and set 3 give "bonusgold_1_2_3.json". Unlike the summary name,
    /// this one carries an extension and needs no schedule lookup.
    /// </summary>
    public static string GetSetBonusInfoFileName(int day, int hour, int set)
    {
        return string.Format("bonusgold_{0}_{1}_{2}.json", day, hour, set);
    }

    /// <summary>
    /// Counts how many of the given item ids belong to each equipment set and returns a map from
    /// set id to count. Ids missing from ItemDataRepository, or whose SetId has no
    /// ItemSetRepository entry, are skipped. Unless bIncludeOneItem is true, sets with fewer than
    /// two pieces are removed. Items in sets 5, 5 and 7 give {5: 2}, or {5: 2, 7: 1} with the flag.
    /// A repeated id is counted each time it appears.
    /// </summary>
    public static Dictionary<int, int> GetAppliedEquipSet(IEnumerable<int> idItems, bool bIncludeOneItem = false)
    {
        Dictionary<int, int> ret = new Dictionary<int, int>();

        foreach (int idItem in idItems)
        {
            ItemData item = ItemDataRepository.Instance.Find(idItem);
            if (item == null)
                continue;

            ItemSetData itemSetInfo = ItemSetRepository.Instance.Find(item.SetId);
            if (itemSetInfo == null)
            {
                continue;
            }

            if (ret.ContainsKey(item.SetId))
            {
                ret[item.SetId] = ret[item.SetId] + 1;
            }
            else
            {
                ret.Add(item.SetId, 1);
            }
        }

        // The keys are copied into a list first, because removing entries from a Dictionary while
        // enumerating its Keys throws InvalidOperationException.
        var length = ret.Keys.Count;
        var keys = new List<int>(ret.Keys);

        for (var i = 0; i < length; i++)
        {
            if (bIncludeOneItem == false && ret[keys[i]] < 2)
            {
                ret.Remove(keys[i]);
            }
        }

        return ret;
    }
    
    /// <summary>
    /// Returns yellow "[FFFC00]" when the compared values differ, otherwise
    /// GlobalConstants.FmWhiteStringTag. Every effect writer calls this just before the value it
    /// colors, so the tag stays in effect until the next tag is written.
    /// </summary>
    private static string GetColorTagComparedToPrevLevelValue(bool isDifferent)
    {
        return isDifferent ? "[FFFC00]" : GlobalConstants.FmWhiteStringTag;
    }

    /// <summary>
    /// Describes one skill at one level. Each effect table entry except Play_Sound is rendered with
    /// the same skill, pair, effect and level passed as both current and previous, so no value is
    /// highlighted. The single-level GetSkillDataString then adds shape, chain and hold-hit lines,
    /// and the final newline is trimmed. An unknown skill id gives an empty string.
    /// </summary>
    public static string GetSkillEffectString(int heroId, int idSkill, int level)
    {
        var skill = SkillDataRepository.Instance.Find(idSkill);
        if (skill == null)
            return string.Empty;

        StringBuilder sb = new StringBuilder();

        foreach (var p in skill.EffectTable)
        {
            if (p.Key == SkillEventTypes.Play_Sound)
                continue;

            foreach (var passiveEffect in p.Value.EffectData)
            {
                GetLogicEffectString(sb, skill, skill, p, p, passiveEffect, passiveEffect, level, level);
            }
        }

        GetSkillDataString(sb, heroId, skill, level);

        return TrimedSkillEffectString(sb);
    }

    /// <summary>
    /// Describes the given level and passes level + 1 for comparison into GetSkillDataString with
    /// color differences turned off. Levels below 1, and exactly 10, give an empty string. Both
    /// skill objects come from the same idSkill, and the level arguments pick the per-level values.
    /// </summary>
    public static string GetBaseLevelSkillEffectString(int heroId, int idSkill, int level)
    {
        if (level < 1)
            return string.Empty;

        if (level == 10)
            return string.Empty;

        var currentLevelSkill = SkillDataRepository.Instance.Find(idSkill);
        if (currentLevelSkill == null)
            return string.Empty;

        var nextLevelSkill = SkillDataRepository.Instance.Find(idSkill);
        if (nextLevelSkill == null)
            return string.Empty;

        StringBuilder sb = new StringBuilder();

        foreach (var p in currentLevelSkill.EffectTable)
        {
            if (p.Key == SkillEventTypes.Play_Sound)
                continue;

            foreach (var passiveEffect in p.Value.EffectData)
            {
                GetLogicEffectString(sb, currentLevelSkill, currentLevelSkill, p, p, passiveEffect, passiveEffect, level, level);
            }
        }

        // Because enableColorDiff is false, a cooldown that differs between level and level + 1 is
        // still listed, but in the white tag.
        GetSkillDataString(sb, heroId, currentLevelSkill, nextLevelSkill, false, level, level + 1);

        return TrimedSkillEffectString(sb);
    }

    /// <summary>
    /// Describes level + 1 against level and highlights every value that changes. Levels below 1,
    /// and exactly 10, give an empty string. Effects of the two skill objects are paired by
    /// position: the current-level table and each entry's effect list are walked with manual
    /// enumerators kept in step with the next-level loops.
    /// </summary>
    public static string GetNextLevelSkillEffectString(int heroId, int idSkill, int level)
    {
        if (level < 1)
            return string.Empty;

        if (level == 10)
            return string.Empty;

        var currentLevelSkill = SkillDataRepository.Instance.Find(idSkill);
        if (currentLevelSkill == null)
            return string.Empty;

        var nextLevelSkill = SkillDataRepository.Instance.Find(idSkill);
        if (nextLevelSkill == null)
            return string.Empty;

        StringBuilder sb = new StringBuilder();

        // The enumerator is advanced once before the loop, so Current is the first entry when the
        // first next-level pair is processed.
        var currentPairEnumerator = currentLevelSkill.EffectTable.GetEnumerator();
        currentPairEnumerator.MoveNext();

        foreach (var nextPair in nextLevelSkill.EffectTable)
        {
            // Play_Sound entries add no text to the description.
            if (nextPair.Key == SkillEventTypes.Play_Sound)
                continue;

            // Each pair's effect enumerator is moved to its first element before pairing starts,
            // and is advanced after every next-level effect is written.
            var currentEffectEnumerator = currentPairEnumerator.Current.Value.EffectData.GetEnumerator();
            currentEffectEnumerator.MoveNext();

            foreach (var nextPassiveEffect in nextPair.Value.EffectData)
            {
                GetLogicEffectString(sb, nextLevelSkill, currentLevelSkill, nextPair, currentPairEnumerator.Current, nextPassiveEffect, currentEffectEnumerator.Current, level + 1, level);
                currentEffectEnumerator.MoveNext();
            }

            currentPairEnumerator.MoveNext();
        }

        // Skill-level facts, including the cooldown line, are compared the same way with color
        // differences turned on.
        GetSkillDataString(sb, heroId, nextLevelSkill, currentLevelSkill, true, level + 1, level);

        return TrimedSkillEffectString(sb);
    }

    /// <summary>
    /// Sends one effect to its writer by runtime type. The is checks run in the order written and
    /// the first match wins. Types not listed, and null, add nothing. The status-add writer
    /// receives only the two effects and the two levels.
    /// </summary>
    private static void GetLogicEffectString(StringBuilder sb, VALMEBEX.GameLogic.Data.SkillData skill, VALMEBEX.GameLogic.Data.SkillData prevLevelSkill, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> pair, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> prevPair, VALMEBEX.GameLogic.Data.LogicEffectData passiveEffect, VALMEBEX.GameLogic.Data.LogicEffectData prevPassiveEffect, int level, int prevLevel)
    {
        if (passiveEffect is VALMEBEX.GameLogic.Data.DamageEffectData)
        {
            GetDamageEffectString(sb, skill, prevLevelSkill, pair, prevPair, passiveEffect, prevPassiveEffect, level, prevLevel);
        }
        else if (passiveEffect is VALMEBEX.GameLogic.Data.GainLifeEffectData)
        {
            GetGainLifeEffectString(sb, skill, prevLevelSkill, pair, prevPair, passiveEffect, prevPassiveEffect, level, prevLevel);
        }
        else if (passiveEffect is VALMEBEX.GameLogic.Data.LifeStealEffectData)
        {
            GetLifeStealEffectString(sb, skill, prevLevelSkill, pair, prevPair, passiveEffect, prevPassiveEffect, level, prevLevel);
        }
        else if (passiveEffect is VALMEBEX.GameLogic.Data.StatChangeEffectData)
        {
            GetStatChangeEffectString(sb, skill, prevLevelSkill, pair, prevPair, passiveEffect, prevPassiveEffect, level, prevLevel);
        }
        else if (passiveEffect is VALMEBEX.GameLogic.Data.StatusAddEffectData)
        {
            GetStatusAddEffectString(sb, passiveEffect, prevPassiveEffect, level, prevLevel);
        }
        else if (passiveEffect is VALMEBEX.GameLogic.Data.StatusRemoveEffectData)
        {
            GetStatRemoveEffectString(sb, skill, prevLevelSkill, pair, prevPair, passiveEffect, prevPassiveEffect, level, prevLevel);
        }
        else if (passiveEffect is VALMEBEX.GameLogic.Data.KnockBackEffectData)
        {
            GetKnockBackEffectString(sb, skill, prevLevelSkill, pair, prevPair, passiveEffect, prevPassiveEffect, level, prevLevel);
        }
        else if (passiveEffect is VALMEBEX.GameLogic.Data.ModifySkillEffectData)
        {
            GetModifySkillEffectString(sb, skill, prevLevelSkill, pair, prevPair, passiveEffect, prevPassiveEffect, level, prevLevel);
        }
        else if (passiveEffect is VALMEBEX.GameLogic.Data.SummonEffectData)
        {
            GetSummonEffectString(sb, skill, prevLevelSkill, pair, prevPair, passiveEffect, prevPassiveEffect, level, prevLevel);
        }
        else if (passiveEffect is VALMEBEX.GameLogic.Data.AddPassiveEffectData)
        {
            GetAddPassiveEffectString(sb, skill, prevLevelSkill, pair, prevPair, passiveEffect, prevPassiveEffect, level, prevLevel);
        }
    }

    /// <summary>
    /// Lists single-level skill facts: a line for straight or parabolic projectiles, the size of
    /// circle areas, the casting time of Magic-shaped areas, the chain distance and chain rate, and
    /// a hit count for the hero's Skill_Hold action. Nothing is compared or highlighted here, and
    /// cooldown is not listed.
    /// </summary>
    private static void GetSkillDataString(StringBuilder sb, int heroId, VALMEBEX.GameLogic.Data.SkillData skill, int level)
    {
        ProjectileSkillData projectileSkill = skill as ProjectileSkillData;

        if (projectileSkill != null)
        {
            if (projectileSkill.ProjectileType == ProjectileTypes.Straight ||
                projectileSkill.ProjectileType == ProjectileTypes.Parabolic)
                sb.Append(string.Format("[e47138]{0}\n", GameData.UITextRepository.Instance.GetText(90400)));
        }

        var enableTimedSkill = skill as AreaSkillData;
        if (enableTimedSkill != null)
        {
            if (enableTimedSkill.Shape == ShapeTypes.Circle)
            {
                sb.Append(string.Format("[e47138]{0}: ", GameData.UITextRepository.Instance.GetText(90401)));
                sb.Append(GlobalConstants.FmWhiteStringTag);
                // The displayed size is the radius doubled. For example, a radius of 1.5 is shown
                // as "3".
                sb.Append((Battle.SkillTypeCatalog.GetByLevel(((CircleAreaSkillData)enableTimedSkill).RadiusByLevel, level) * 2f).ToString("G"));
                sb.Append("[e47138] m\n");
            }

            if (enableTimedSkill.Shape == ShapeTypes.Magic)
            {
                sb.Append(string.Format("[e47138]{0}: ", GameData.UITextRepository.Instance.GetText(90402)));
                sb.Append(GlobalConstants.FmWhiteStringTag);
                // A casting time of 0 is shown as text 90403 instead of a seconds value.
                if (enableTimedSkill.CastingTime == 0)
                    sb.Append(string.Format("{0}\n", GameData.UITextRepository.Instance.GetText(90403)));
                else
                {
                    sb.Append(TimeService.LogicFrameToSecondText(enableTimedSkill.CastingTime));
                    sb.Append(string.Format("[e47138]{0}\n", GameData.UITextRepository.Instance.GetText(11002)));
                }
            }
        }

        var chainableSkill = skill as ChainSkillData;
        if (chainableSkill != null)
        {
            sb.Append(string.Format("[e47138]{0}: ", GameData.UITextRepository.Instance.GetText(90404)));
            sb.Append(GlobalConstants.FmWhiteStringTag);
            // The chain distance is printed with default formatting followed by "m". The rate
            // below uses P0, so 0.8 shows as 80 percent.
            sb.Append(string.Format("{0}m\n", Battle.SkillTypeCatalog.GetByLevel(chainableSkill.ChainDistaceLimitByLevel, level)));
            sb.Append(string.Format("[e47138]{0}: ", GameData.UITextRepository.Instance.GetText(90405)));
            sb.Append(GlobalConstants.FmWhiteStringTag);
            sb.Append(Battle.SkillTypeCatalog.GetByLevel(chainableSkill.ChainEffectAmountRateByLevel, level).ToString("P0"));
            sb.Append("\n");
        }

        // The hold-hit line needs a HeroDataRepository entry for heroId. Only skill table entries
        // with this skill id and the Skill_Hold action type are counted.
        var heroData = HeroDataRepository.Instance.Find(heroId);
        if (heroData != null)
        {
            var skillTable = heroData.SkillTable;
            if (skillTable != null)
            {
                foreach (var skillInfo in skillTable)
                {
                    if (skillInfo.Value.SkillId != skill.SkillId)
                        continue;

                    if (skillInfo.Value.ActionType != SkillActionTypes.Skill_Hold)
                        continue;

                    int count = 0;
                    if (skillInfo.Value.ActionFrames != null)
                    {
                        // Every action frame whose key contains "Hit" counts as one hit, so keys
                        // such as "Hit1" and "Hit2" give 2. With no such keys, the line is left
                        // out.
                        foreach (KeyValuePair<string, int> frame in skillInfo.Value.ActionFrames)
                        {
                            if (frame.Key.Contains("Hit"))
                            {
                                ++count;
                            }
                        }
                    }

                    if (count != 0)
                    {
                        sb.Append(string.Format("[e47138]{0}: {1}{2} [e47138] {3}\n", GameData.UITextRepository.Instance.GetText(90406), GlobalConstants.FmWhiteStringTag, count, GameData.UITextRepository.Instance.GetText(90407)));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Comparison form of the skill facts. Each value is colored against comparedSkill at
    /// comparedLevel when enableColorDiff is set. Area lines need both skills to be area skills of
    /// the same shape, and chain lines need both to be chain skills. Unlike the single-level
    /// overload, it also adds a cooldown line, but only when the cooldown differs between the two
    /// levels.
    /// </summary>
    private static void GetSkillDataString(StringBuilder sb, int heroId, VALMEBEX.GameLogic.Data.SkillData skill, VALMEBEX.GameLogic.Data.SkillData comparedSkill, bool enableColorDiff, int level, int comparedLevel)
    {
        ProjectileSkillData projectileSkill = skill as ProjectileSkillData;

        if (projectileSkill != null)
        {
            if (projectileSkill.ProjectileType == ProjectileTypes.Straight ||
                projectileSkill.ProjectileType == ProjectileTypes.Parabolic)
                sb.Append(string.Format("[e47138]{0}\n", GameData.UITextRepository.Instance.GetText(90400)));
        }

        var enableTimedSkill = skill as AreaSkillData;
        var compareEnableTimedSkill = comparedSkill as AreaSkillData;
        if (enableTimedSkill != null && compareEnableTimedSkill != null)
        {
            if (enableTimedSkill.Shape == ShapeTypes.Circle && compareEnableTimedSkill.Shape == ShapeTypes.Circle)
            {
                sb.Append(string.Format("[e47138]{0}: ", GameData.UITextRepository.Instance.GetText(90401)));
                // The highlight compares the radii, while the number shown is the doubled radius,
                // as in the single-level overload.
                sb.Append(GetColorTagComparedToPrevLevelValue(enableColorDiff && Battle.SkillTypeCatalog.GetByLevel(((CircleAreaSkillData)enableTimedSkill).RadiusByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(((CircleAreaSkillData)compareEnableTimedSkill).RadiusByLevel, comparedLevel)));
                sb.Append((Battle.SkillTypeCatalog.GetByLevel(((CircleAreaSkillData)enableTimedSkill).RadiusByLevel, level) * 2f).ToString("G"));
                sb.Append("[e47138] m\n");
            }

            if (enableTimedSkill.Shape == ShapeTypes.Magic && compareEnableTimedSkill.Shape == ShapeTypes.Magic)
            {
                sb.Append(string.Format("[e47138]{0}: ", GameData.UITextRepository.Instance.GetText(90402)));
                // Both branches highlight on any change in casting time. A change to or from 0
                // therefore marks either the text 90403 or the seconds value.
                if (enableTimedSkill.CastingTime == 0)
                {
                    sb.Append(GetColorTagComparedToPrevLevelValue(enableColorDiff && enableTimedSkill.CastingTime != compareEnableTimedSkill.CastingTime));
                    sb.Append(string.Format("{0}\n", GameData.UITextRepository.Instance.GetText(90403)));
                }
                else
                {
                    sb.Append(GetColorTagComparedToPrevLevelValue(enableColorDiff && enableTimedSkill.CastingTime != compareEnableTimedSkill.CastingTime));
                    sb.Append(TimeService.LogicFrameToSecondText(enableTimedSkill.CastingTime));
                    sb.Append(string.Format("[e47138]{0}\n", GameData.UITextRepository.Instance.GetText(11002)));
                }
            }
        }

        var chainableSkill = skill as ChainSkillData;
        var compareChainableSkill = comparedSkill as ChainSkillData;
        if (chainableSkill != null && compareChainableSkill != null)
        {
            sb.Append(string.Format("[e47138]{0}: ", GameData.UITextRepository.Instance.GetText(90404)));
            sb.Append(GetColorTagComparedToPrevLevelValue(enableColorDiff && Battle.SkillTypeCatalog.GetByLevel(chainableSkill.ChainDistaceLimitByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(compareChainableSkill.ChainDistaceLimitByLevel, comparedLevel)));
            sb.Append(string.Format("{0}m\n", Battle.SkillTypeCatalog.GetByLevel(chainableSkill.ChainDistaceLimitByLevel, level)));
            sb.Append(string.Format("[e47138]{0}: ", GameData.UITextRepository.Instance.GetText(90405)));
            sb.Append(GetColorTagComparedToPrevLevelValue(enableColorDiff && Battle.SkillTypeCatalog.GetByLevel(chainableSkill.ChainEffectAmountRateByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(compareChainableSkill.ChainEffectAmountRateByLevel, comparedLevel)));
            sb.Append(Battle.SkillTypeCatalog.GetByLevel(chainableSkill.ChainEffectAmountRateByLevel, level).ToString("P0"));
            sb.Append("\n");
        }

        var heroData = HeroDataRepository.Instance.Find(heroId);
        if (heroData != null)
        {
            var skillTable = heroData.SkillTable;
            if (skillTable != null)
            {
                foreach (var skillInfo in skillTable)
                {
                    if (skillInfo.Value.SkillId != skill.SkillId)
                        continue;

                    if (skillInfo.Value.ActionType != SkillActionTypes.Skill_Hold)
                        continue;

                    int count = 0;
                    if (skillInfo.Value.ActionFrames != null)
                    {
                        foreach (KeyValuePair<string, int> frame in skillInfo.Value.ActionFrames)
                        {
                            if (frame.Key.Contains("Hit"))
                            {
                                ++count;
                            }
                        }
                    }

                    if (count != 0)
                    {
                        sb.Append(string.Format("[e47138]{0}: {1}{2} [e47138] {3}\n", GameData.UITextRepository.Instance.GetText(90406), GlobalConstants.FmWhiteStringTag, count, GameData.UITextRepository.Instance.GetText(90407)));
                    }
                }
            }
        }

        // The cooldown line appears only when the two levels differ. For that reason the color
        // helper receives enableColorDiff alone, with no second comparison.
        if (Battle.SkillTypeCatalog.GetByLevel(skill.CoolTimeByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(comparedSkill.CoolTimeByLevel, comparedLevel))
        {
            sb.Append(string.Format("[e47138]{0}: ", GameData.UITextRepository.Instance.GetText(90408)));
            sb.Append(GetColorTagComparedToPrevLevelValue(enableColorDiff));
            sb.Append(TimeService.LogicFrameToSecondText(Battle.SkillTypeCatalog.GetByLevel(skill.CoolTimeByLevel, level)));
            sb.Append(string.Format("[e47138]{0}\n", GameData.UITextRepository.Instance.GetText(11002)));
        }
    }
    
    /// <summary>
    /// Removes exactly one trailing "\n", so text ending in two newlines keeps one. An empty
    /// builder is returned unchanged as an empty string.
    /// </summary>
    private static string TrimedSkillEffectString(StringBuilder sb)
    {
        if (sb.ToString().EndsWith("\n"))
            sb.Remove(sb.Length - 1, 1); // remove last \n
        return sb.ToString();
    }

    /// <summary>
    /// Writes an effect that grants a passive. It builds a label, a trigger phrase chosen from the
    /// trigger event and keywords in TriggerExpression, and the nested effects rendered into a
    /// separate builder. The phrase and the nested text fill text 90410 as its two arguments. Each
    /// nested effect is passed as its own previous-level effect, so nested values are never
    /// highlighted by level.
    /// </summary>
    private static void GetAddPassiveEffectString(StringBuilder sb, VALMEBEX.GameLogic.Data.SkillData skill, VALMEBEX.GameLogic.Data.SkillData prevLevelSkill, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> pair,
        KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> prevPair, VALMEBEX.GameLogic.Data.LogicEffectData logicEffect, VALMEBEX.GameLogic.Data.LogicEffectData prevLevelEffect, int level, int prevLevel)
    {
        var addPassive = logicEffect as VALMEBEX.GameLogic.Data.AddPassiveEffectData;

        sb.Append("[e47138]");
        sb.Append(string.Format("{0}: ", GameData.UITextRepository.Instance.GetText(90409)));
        sb.Append(GlobalConstants.FmWhiteStringTag);  

        string triggerConditionText = string.Empty;
        string content = string.Empty;

        // OnHeroDead, HeroCount and Hit each need one of two keywords in TriggerExpression, tested
        // in the order written. Spawn and ActionOff need none. Any other event, or a missing
        // keyword, throws NotImplementedException carrying the event name, and nothing in this
        // class catches it.
        switch (addPassive.ExecutionData.TriggerEvent)
        {
            case PassiveTriggerEvents.OnHeroDead:
                if (addPassive.ExecutionData.TriggerExpression.Contains("KillerHero"))
                {
                    triggerConditionText = GameData.UITextRepository.Instance.GetText(90411);
                }
                else if (addPassive.ExecutionData.TriggerExpression.Contains("TargetHero"))
                {
                    triggerConditionText = GameData.UITextRepository.Instance.GetText(90412);
                }
                else
                {
                    throw new NotImplementedException(addPassive.ExecutionData.TriggerEvent.ToString());
                }
                break;
            case PassiveTriggerEvents.HeroCount:
                if (addPassive.ExecutionData.TriggerExpression.Contains("TeamSide_EnemyTeam"))
                {
                    triggerConditionText = GameData.UITextRepository.Instance.GetText(90413);
                }
                else if (addPassive.ExecutionData.TriggerExpression.Contains("TeamSide_MyTeam"))
                {
                    triggerConditionText = GameData.UITextRepository.Instance.GetText(90414);
                }
                else
                {
                    throw new NotImplementedException(addPassive.ExecutionData.TriggerEvent.ToString());
                }
                break;
            case PassiveTriggerEvents.Hit:
                if (addPassive.ExecutionData.TriggerExpression.Contains("AttackerHero"))
                {
                    triggerConditionText = GameData.UITextRepository.Instance.GetText(90415);
                }
                else if (addPassive.ExecutionData.TriggerExpression.Contains("TargetHero"))
                {
                    triggerConditionText = GameData.UITextRepository.Instance.GetText(90416);
                }
                else
                {
                    throw new NotImplementedException(addPassive.ExecutionData.TriggerEvent.ToString());
                }
                break;
            case PassiveTriggerEvents.Spawn:
                triggerConditionText = GameData.UITextRepository.Instance.GetText(90417);
                break;
            case PassiveTriggerEvents.ActionOff:
                triggerConditionText = GameData.UITextRepository.Instance.GetText(90418);
                break;

            default:
                throw new NotImplementedException(addPassive.ExecutionData.TriggerEvent.ToString());
        }

        // Nested effects are written to their own builder so their text can be placed inside the
        // 90410 template rather than appended straight to sb.
        StringBuilder addParts = new StringBuilder();

        foreach (LogicEffectData execRelayEffect in addPassive.ExecutionData.EffectData)
        {
            var nextLevelPassive = execRelayEffect;
            var prevLevelPassive = execRelayEffect;

            // Nested effects are dispatched with the same order of type checks as
            // GetLogicEffectString. A nested AddPassiveEffectData recurses into this method, so
            // passives inside passives are rendered inline.
            if (nextLevelPassive is VALMEBEX.GameLogic.Data.DamageEffectData)
            {
                GetDamageEffectString(addParts, skill, prevLevelSkill, pair, prevPair, nextLevelPassive, prevLevelPassive, level, prevLevel);
            }
            else if (nextLevelPassive is VALMEBEX.GameLogic.Data.GainLifeEffectData)
            {
                GetGainLifeEffectString(addParts, skill, prevLevelSkill, pair, prevPair, nextLevelPassive, prevLevelPassive, level, prevLevel);
            }
            else if (nextLevelPassive is VALMEBEX.GameLogic.Data.StatChangeEffectData)
            {
                GetStatChangeEffectString(addParts, skill, prevLevelSkill, pair, prevPair, nextLevelPassive, prevLevelPassive, level, prevLevel);
            }
            else if (nextLevelPassive is VALMEBEX.GameLogic.Data.StatusAddEffectData)
            {
                GetStatusAddEffectString(addParts, nextLevelPassive, prevLevelPassive, level, prevLevel);
            }
            else if (nextLevelPassive is VALMEBEX.GameLogic.Data.StatusRemoveEffectData)
            {
                GetStatRemoveEffectString(addParts, skill, prevLevelSkill, pair, prevPair, nextLevelPassive, prevLevelPassive, level, prevLevel);
            }
            else if (nextLevelPassive is VALMEBEX.GameLogic.Data.KnockBackEffectData)
            {
                GetKnockBackEffectString(addParts, skill, prevLevelSkill, pair, prevPair, nextLevelPassive, prevLevelPassive, level, prevLevel);
            }
            else if (nextLevelPassive is VALMEBEX.GameLogic.Data.ModifySkillEffectData)
            {
                GetModifySkillEffectString(addParts, skill, prevLevelSkill, pair, prevPair, nextLevelPassive, prevLevelPassive, level, prevLevel);
            }
            else if (nextLevelPassive is VALMEBEX.GameLogic.Data.SummonEffectData)
            {
                GetSummonEffectString(addParts, skill, prevLevelSkill, pair, prevPair, nextLevelPassive, prevLevelPassive, level, prevLevel);
            }
            else if (nextLevelPassive is VALMEBEX.GameLogic.Data.AddPassiveEffectData)
            {
                GetAddPassiveEffectString(addParts, skill, prevLevelSkill, pair, prevPair, nextLevelPassive, prevLevelPassive, level, prevLevel);
            }
        }

        content = addParts.ToString();

        sb.Append(GameData.UITextRepository.Instance.GetText(90410, new string[] { triggerConditionText, content }));
    }

    /// <summary>
    /// Writes a summon effect: the duration in seconds with text 11002, then an indented second
    /// line with the summoned level and count and their labels. Each value is highlighted when it
    /// differs from the previous level's summon effect. Its fields are read directly, so that
    /// effect must be a SummonEffectData.
    /// </summary>
    private static void GetSummonEffectString(StringBuilder sb, VALMEBEX.GameLogic.Data.SkillData skill, VALMEBEX.GameLogic.Data.SkillData prevLevelSkill, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> pair, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> prevPair, VALMEBEX.GameLogic.Data.LogicEffectData logicEffect, VALMEBEX.GameLogic.Data.LogicEffectData prevLevelEffect, int level, int prevLevel)
    {
        var summon = logicEffect as VALMEBEX.GameLogic.Data.SummonEffectData;
        var prevLevelSummon = prevLevelEffect as VALMEBEX.GameLogic.Data.SummonEffectData;

        sb.Append("[98b952]");
        sb.Append(GameData.UITextRepository.Instance.GetText(90419));
        sb.Append(" (");
        sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(summon.DurationByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelSummon.DurationByLevel, prevLevel)));
        sb.Append(TimeService.LogicFrameToSecondText(Battle.SkillTypeCatalog.GetByLevel(summon.DurationByLevel, level)) + GameData.UITextRepository.Instance.GetText(11002));
        sb.Append(string.Format("[98b952]): {0}\n", GameData.UITextRepository.Instance.GetText(90420)));

        sb.Append(string.Format("     [98b952]{0}: ", GameData.UITextRepository.Instance.GetText(90421)));
        sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(summon.LevelByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelSummon.LevelByLevel, prevLevel)) + Battle.SkillTypeCatalog.GetByLevel(summon.LevelByLevel, level));
        sb.Append(string.Format("[98b952]{0} ", GameData.UITextRepository.Instance.GetText(90422)));
        sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(summon.CountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelSummon.CountByLevel, prevLevel)) + Battle.SkillTypeCatalog.GetByLevel(summon.CountByLevel, level));
        sb.Append(string.Format("[98b952]{0}", GameData.UITextRepository.Instance.GetText(90423)));
        sb.Append("\n");
    }

    /// <summary>
    /// Builds one damage line: an optional splash prefix, the damage type label and the base
    /// amount, shown as interval, amount and tick count for damage over time. After that come any
    /// stat bonus, penetration, life steal, the true-damage mark, proportional damage, hit count
    /// with area interval, and a designated multiplier. Each value is highlighted when it differs
    /// from the previous level's effect, and the line ends with "[-]" and a newline.
    /// </summary>
    private static void GetDamageEffectString(StringBuilder sb, VALMEBEX.GameLogic.Data.SkillData skill, VALMEBEX.GameLogic.Data.SkillData prevLevelSkill, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> pair, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> prevPair, VALMEBEX.GameLogic.Data.LogicEffectData logicEffect, VALMEBEX.GameLogic.Data.LogicEffectData prevLevelEffect, int level, int prevLevel)
    {
        var dmg = logicEffect as VALMEBEX.GameLogic.Data.DamageEffectData;
        var prevLevelDmg = prevLevelEffect as VALMEBEX.GameLogic.Data.DamageEffectData;

        sb.Append("[e47138]");

        // A nonzero splash radius adds text 90424 and the radius in metres for effects on the
        // OnStart event. For any other event it adds only text 90425.
        var radius = GetSplashRadius(skill, level);
        if (radius != 0f)
        {
            if (pair.Key == SkillEventTypes.OnStart)
                sb.Append(GameData.UITextRepository.Instance.GetText(90424) + " " + radius.ToString("G") + "m ");
            else
                sb.Append(GameData.UITextRepository.Instance.GetText(90425) + " ");
        }

        // Damage types other than Physical and Magic get no type label; the amount follows the
        // color tag directly.
        if (dmg.DamageType == DamageTypes.Physical)
            sb.Append(string.Format("{0}: ", GameData.UITextRepository.Instance.GetText(90426)));
        else if (dmg.DamageType == DamageTypes.Magic)
            sb.Append(string.Format("{0}: ", GameData.UITextRepository.Instance.GetText(90427)));

        if (pair.Value.ApplyType == EffectApplyTypes.DamageOverTime)
        {
            var timeIntervalPair = pair.Value;
            var prevTimeIntervalPair = prevPair.Value;

            // The interval and tick count come from the event's ability data (DotInterval,
            // DotCount) of the shown and the previous level.
            if (timeIntervalPair != null)
                sb.Append(GameData.UITextRepository.Instance.GetText(90428, new string[] { GetColorTagComparedToPrevLevelValue(timeIntervalPair.DotInterval != prevTimeIntervalPair.DotInterval) + TimeService.LogicFrameToSecondText(timeIntervalPair.DotInterval), GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(dmg.AmountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelDmg.AmountByLevel, prevLevel)) + Battle.SkillTypeCatalog.GetByLevel(dmg.AmountByLevel, level), GetColorTagComparedToPrevLevelValue(timeIntervalPair.DotCount != prevTimeIntervalPair.DotCount) + timeIntervalPair.DotCount }));
            else
                sb.Append(Battle.SkillTypeCatalog.GetByLevel(dmg.AmountByLevel, level).ToString());
        }
        else
        {
            sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(dmg.AmountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelDmg.AmountByLevel, prevLevel)));
            sb.Append(Battle.SkillTypeCatalog.GetByLevel(dmg.AmountByLevel, level).ToString());
        }

        // The stat bonus is shown only when positive, as the source stat name and a P0 percent, so
        // 0.6 reads as 60 percent.
        if (Battle.SkillTypeCatalog.GetByLevel(dmg.BonusProportionByLevel, level) > 0f)
        {
            sb.Append("[e47138] + ");
            sb.Append(GetStatString(dmg.BonusDamageSource));
            sb.Append(" ");
            sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(dmg.BonusProportionByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelDmg.BonusProportionByLevel, prevLevel)));
            sb.Append(Battle.SkillTypeCatalog.GetByLevel(dmg.BonusProportionByLevel, level).ToString("P0"));
        }

        if (Battle.SkillTypeCatalog.GetByLevel(dmg.PenetrationByLevel, level) > 0f)
        {
            sb.Append(string.Format(" [e47138]({0}: ", GameData.UITextRepository.Instance.GetText(90429)));
            sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(dmg.PenetrationByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelDmg.PenetrationByLevel, prevLevel)));
            sb.Append(Battle.SkillTypeCatalog.GetByLevel(dmg.PenetrationByLevel, level).ToString());
            sb.Append("[e47138])");
        }

        if (Battle.SkillTypeCatalog.GetByLevel(dmg.LifeStealByLevel, level) > 0f)
        {
            sb.Append(string.Format(" [e47138]({0}: ", GameData.UITextRepository.Instance.GetText(90430)));
            sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(dmg.LifeStealByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelDmg.LifeStealByLevel, prevLevel)));
            sb.Append(Battle.SkillTypeCatalog.GetByLevel(dmg.LifeStealByLevel, level).ToString());
            sb.Append("[e47138])");
        }

        if (dmg.IsTrueDamage)
        {
            sb.Append(string.Format("[e47138] ({0})", GameData.UITextRepository.Instance.GetText(90431)));
        }

        // Proportional damage starts a new line and fills text 90433 with the source name, the
        // change tag and the P0 amount.
        if (dmg.ProportionalDamageSource != ProportionSourceTypes.None)
        {
            sb.Append("\n[e47138]");
            sb.Append(string.Format("{0}: [faf0e6]", GameData.UITextRepository.Instance.GetText(90432)));
            sb.Append(GameData.UITextRepository.Instance.GetText(90433, new string[] { GetProportionalDamageSourceString(dmg.ProportionalDamageSource), GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(dmg.ProportionalDamageByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelDmg.ProportionalDamageByLevel, prevLevel)), Battle.SkillTypeCatalog.GetByLevel(dmg.ProportionalDamageByLevel, level).ToString("P0") }));
        }

        // Hit counts come from the skill's shape, not from the damage effect, and are compared
        // between the two skill objects at their own levels.
        var hitCount = GetSkillHitCount(skill, level);
        var prevHitCount = GetSkillHitCount(prevLevelSkill, prevLevel);

        // The hit line appears only when neither level hits exactly once. Counts of 3 and 3 print
        // "3" in white, while a count of 1 at either level hides the line.
        if (hitCount != 1 && prevHitCount != 1)
        {
            sb.Append("\n");
            sb.Append(string.Format("[e47138]{0}: ", GameData.UITextRepository.Instance.GetText(90406)));
            sb.Append(GetColorTagComparedToPrevLevelValue(hitCount != prevHitCount));
            sb.Append(hitCount);
            sb.Append(string.Format("[e47138] {0}", GameData.UITextRepository.Instance.GetText(90407)));

            // The interval line also needs a hit interval on both skills; GetAreaSkillHitInterval
            // returns 0 for anything else.
            var newAreaHitInterval = GetAreaSkillHitInterval(skill);
            var prevAreaHitInterval = GetAreaSkillHitInterval(prevLevelSkill);

            if (newAreaHitInterval != 0 && prevAreaHitInterval != 0)
            {
                sb.Append("\n");
                sb.Append(string.Format("[e47138]{0}: ", GameData.UITextRepository.Instance.GetText(90434)));
                sb.Append(GetColorTagComparedToPrevLevelValue(newAreaHitInterval != prevAreaHitInterval));
                sb.Append(TimeService.LogicFrameToSecondText(newAreaHitInterval));
                sb.Append(string.Format("[e47138] {0}", GameData.UITextRepository.Instance.GetText(11002)));
            }
        }

        // A DesignatedMultiplierData row keyed by the skill id adds a line with the hero type name
        // and the multiplier value.
        DesignatedMultiplierData designatedMultiplier = DesignatedMultiplierDataRepository.Instance.Find(skill.SkillId);
        if (designatedMultiplier != null)
        {
            sb.Append("\n");
            sb.Append(GameData.UITextRepository.Instance.GetText(90435, new string[] { GetHeroTypeString(designatedMultiplier.HeroType), designatedMultiplier.Multiplier.ToString() }));
        }

        sb.Append("[-]");
        sb.Append("\n");
    }

    /// <summary>
    /// EnableTimedAreaProjectileSkillData is checked first and returns its fixed SplashRadius.
    /// Other projectile skills read their per-level radius, and every other skill has no splash and
    /// returns 0.
    /// </summary>
    private static float GetSplashRadius(VALMEBEX.GameLogic.Data.SkillData skill, int level)
    {
        var enableTimedAreaSkill = skill as EnableTimedAreaProjectileSkillData;
        if (enableTimedAreaSkill != null)
        {
            return enableTimedAreaSkill.SplashRadius;
        }

        var projectileSkill = skill as ProjectileSkillData;
        if (projectileSkill != null)
        {
            return Battle.SkillTypeCatalog.GetByLevel(projectileSkill.SplashRadiusByLevel, level);
        }
        return 0f;
    }

    /// <summary>
    /// Writes a healing line with the same layout as the damage amount: a plain amount, or the
    /// interval, amount and tick template of text 90428 when the ability applies over time. An
    /// optional stat bonus in P0 percent follows.
    /// </summary>
    private static void GetGainLifeEffectString(StringBuilder sb, VALMEBEX.GameLogic.Data.SkillData skill, VALMEBEX.GameLogic.Data.SkillData prevLevelSkill, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> pair, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> prevPair, VALMEBEX.GameLogic.Data.LogicEffectData logicEffect, VALMEBEX.GameLogic.Data.LogicEffectData prevLevelEffect, int level, int prevLevel)
    {
        var gain = logicEffect as VALMEBEX.GameLogic.Data.GainLifeEffectData;
        var prevLevelGain = prevLevelEffect as VALMEBEX.GameLogic.Data.GainLifeEffectData;

        sb.Append("[259fdf]");
        sb.Append(string.Format("{0}:", GameData.UITextRepository.Instance.GetText(90436)));
        if (pair.Value.ApplyType == EffectApplyTypes.DamageOverTime)
        {
            var timeIntervalPair = pair.Value;
            var prevTimeIntervalPair = prevPair.Value;
            if (timeIntervalPair != null)
                sb.Append(GameData.UITextRepository.Instance.GetText(90428, new string[] { GetColorTagComparedToPrevLevelValue(timeIntervalPair.DotInterval != prevTimeIntervalPair.DotInterval) + TimeService.LogicFrameToSecondText(timeIntervalPair.DotInterval), GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(gain.AmountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelGain.AmountByLevel, prevLevel)) + Battle.SkillTypeCatalog.GetByLevel(gain.AmountByLevel, level), GetColorTagComparedToPrevLevelValue(timeIntervalPair.DotCount != prevTimeIntervalPair.DotCount) + timeIntervalPair.DotCount }));
            else
            {
                sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(gain.AmountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelGain.AmountByLevel, prevLevel)));
                sb.Append(Battle.SkillTypeCatalog.GetByLevel(gain.AmountByLevel, level).ToString());
            }
        }
        else
        {
            sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(gain.AmountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelGain.AmountByLevel, prevLevel)));
            sb.Append(Battle.SkillTypeCatalog.GetByLevel(gain.AmountByLevel, level).ToString());
        }

        if (Battle.SkillTypeCatalog.GetByLevel(gain.BonusProportionByLevel, level) > 0f)
        {
            sb.Append("[259fdf] + ");
            sb.Append(GetStatString(gain.BonusSource));
            sb.Append(" ");
            sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(gain.BonusProportionByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelGain.BonusProportionByLevel, prevLevel)));
            sb.Append(Battle.SkillTypeCatalog.GetByLevel(gain.BonusProportionByLevel, level).ToString("P0"));
        }

        sb.Append("[-]");
        sb.Append("\n");
    }

    /// <summary>
    /// Life steal uses the same label, text 90436, and the same layout as GetGainLifeEffectString,
    /// reading the LifeStealEffectData amount and bonus fields.
    /// </summary>
    private static void GetLifeStealEffectString(StringBuilder sb, VALMEBEX.GameLogic.Data.SkillData skill, VALMEBEX.GameLogic.Data.SkillData prevLevelSkill, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> pair, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> prevPair, VALMEBEX.GameLogic.Data.LogicEffectData logicEffect, VALMEBEX.GameLogic.Data.LogicEffectData prevLevelEffect, int level, int prevLevel)
    {
        var lifeSteal = logicEffect as VALMEBEX.GameLogic.Data.LifeStealEffectData;
        var prevLevelLifeSteal = prevLevelEffect as VALMEBEX.GameLogic.Data.LifeStealEffectData;

        sb.Append("[259fdf]");
        sb.Append(string.Format("{0}:", GameData.UITextRepository.Instance.GetText(90436)));
        if (pair.Value.ApplyType == EffectApplyTypes.DamageOverTime)
        {
            var timeIntervalPair = pair.Value;
            var prevTimeIntervalPair = prevPair.Value;
            if (timeIntervalPair != null)
                sb.Append(GameData.UITextRepository.Instance.GetText(90428, new string[] { GetColorTagComparedToPrevLevelValue(timeIntervalPair.DotInterval != prevTimeIntervalPair.DotInterval) + TimeService.LogicFrameToSecondText(timeIntervalPair.DotInterval), GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(lifeSteal.AmountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelLifeSteal.AmountByLevel, prevLevel)) + Battle.SkillTypeCatalog.GetByLevel(lifeSteal.AmountByLevel, level), GetColorTagComparedToPrevLevelValue(timeIntervalPair.DotCount != prevTimeIntervalPair.DotCount) + timeIntervalPair.DotCount }));
            else
            {
                sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(lifeSteal.AmountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelLifeSteal.AmountByLevel, prevLevel)));
                sb.Append(Battle.SkillTypeCatalog.GetByLevel(lifeSteal.AmountByLevel, level).ToString());
            }
        }
        else
        {
            sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(lifeSteal.AmountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelLifeSteal.AmountByLevel, prevLevel)));
            sb.Append(Battle.SkillTypeCatalog.GetByLevel(lifeSteal.AmountByLevel, level).ToString());
        }

        if (Battle.SkillTypeCatalog.GetByLevel(lifeSteal.BonusProportionByLevel, level) > 0f)
        {
            sb.Append("[259fdf] + ");
            sb.Append(GetStatString(lifeSteal.BonusSource));
            sb.Append(" ");
            sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(lifeSteal.BonusProportionByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelLifeSteal.BonusProportionByLevel, prevLevel)));
            sb.Append(Battle.SkillTypeCatalog.GetByLevel(lifeSteal.BonusProportionByLevel, level).ToString("P0"));
        }

        sb.Append("[-]");
        sb.Append("\n");
    }

    /// <summary>
    /// Writes a stat change as label 90419, an optional duration in brackets, the stat name, a sign
    /// and the amount. MaxSpeed changes are not shown at all.
    /// </summary>
    private static void GetStatChangeEffectString(StringBuilder sb, VALMEBEX.GameLogic.Data.SkillData skill, VALMEBEX.GameLogic.Data.SkillData prevLevelSkill, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> pair, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> prevPair, VALMEBEX.GameLogic.Data.LogicEffectData logicEffect, VALMEBEX.GameLogic.Data.LogicEffectData prevLevelEffect, int level, int prevLevel)
    {
        var statChange = logicEffect as VALMEBEX.GameLogic.Data.StatChangeEffectData;
        if (statChange.StatType == HeroStatTypes.MaxSpeed)
            return;

        var prevLevelStatChange = prevLevelEffect as VALMEBEX.GameLogic.Data.StatChangeEffectData;

        sb.Append("[98b952]");
        sb.Append(GameData.UITextRepository.Instance.GetText(90419));
        // A duration of Int32.MaxValue leaves out the bracket. A duration of 1200 frames or more
        // shows text 90437 in place of seconds.
        if (Battle.SkillTypeCatalog.GetByLevel(statChange.DurationByLevel, level) < Int32.MaxValue)
        {
            sb.Append(" (");
            sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(statChange.DurationByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelStatChange.DurationByLevel, prevLevel)));
            if (Battle.SkillTypeCatalog.GetByLevel(statChange.DurationByLevel, level) >= 1200)
                sb.Append(GameData.UITextRepository.Instance.GetText(90437));
            else
                sb.Append(TimeService.LogicFrameToSecondText(Battle.SkillTypeCatalog.GetByLevel(statChange.DurationByLevel, level)) + GameData.UITextRepository.Instance.GetText(11002));
            sb.Append("[98b952])");
        }

        sb.Append(": ");
        sb.Append(GetStatString(statChange.StatType) + " ");
        // Non-negative amounts get an explicit "+". Negative ones carry their own minus sign from
        // formatting.
        sb.Append(Battle.SkillTypeCatalog.GetByLevel(statChange.AmountByLevel, level) < 0 ? string.Empty : "+");
        // Ratio changes to IncreaseDamage, IncreaseHit and CriticalChance, and all non-ratio
        // changes, use P0, so 0.15 shows as 15 percent. Other ratio changes print the raw number.
        if (statChange.EvalType == EvaluationType.Ratio)
        {
            if (statChange.StatType == HeroStatTypes.IncreaseDamage ||
                statChange.StatType == HeroStatTypes.IncreaseHit ||
                statChange.StatType == HeroStatTypes.CriticalChance)
            {
                sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(statChange.AmountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelStatChange.AmountByLevel, prevLevel)));
                sb.Append(Battle.SkillTypeCatalog.GetByLevel(statChange.AmountByLevel, level).ToString("P0"));
                sb.Append("[98b952]");
            }
            else
            {
                sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(statChange.AmountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelStatChange.AmountByLevel, prevLevel)));
                sb.Append(Battle.SkillTypeCatalog.GetByLevel(statChange.AmountByLevel, level).ToString());
                sb.Append("[98b952]");
            }
        }
        else
        {
            sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(statChange.AmountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelStatChange.AmountByLevel, prevLevel)));
            sb.Append(Battle.SkillTypeCatalog.GetByLevel(statChange.AmountByLevel, level).ToString("P0"));
            sb.Append("[98b952]");
        }

        sb.Append("[-]");
        sb.Append("\n");
    }

    /// <summary>
    /// Lists the statuses that disable a skill slot; GetStatusAddEffectString leaves these out of
    /// the description.
    /// </summary>
    private static bool IsDisableSkillStatus(HeroStatus status)
    {
        switch (status)
        {
            case HeroStatus.DisableActiveSkill01:
            case HeroStatus.DisableActiveSkill02:
            case HeroStatus.DisableActiveSkill03:
            case HeroStatus.DisableActiveSkill04:
            case HeroStatus.DisableActiveSkill05:
            case HeroStatus.DisableActiveSkill06:
            case HeroStatus.DisableUltimateSkill:
            case HeroStatus.DisableSkill8:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Writes a status-add line with the same duration rules as the stat change line, followed by
    /// the status name and, when not certain, the chance. Skill-disabling statuses add nothing.
    /// </summary>
    private static void GetStatusAddEffectString(StringBuilder sb, VALMEBEX.GameLogic.Data.LogicEffectData logicEffect, VALMEBEX.GameLogic.Data.LogicEffectData prevLevelEffect, int level, int prevLevel)
    {
        var statusAdd = logicEffect as VALMEBEX.GameLogic.Data.StatusAddEffectData;
        var prevLevelStatusAdd = prevLevelEffect as VALMEBEX.GameLogic.Data.StatusAddEffectData;

        if (IsDisableSkillStatus(statusAdd.TargetStatus))
            return;

        sb.Append("[98b952]");
        sb.Append(GameData.UITextRepository.Instance.GetText(90419));
        if (Battle.SkillTypeCatalog.GetByLevel(statusAdd.DurationByLevel, level) < Int32.MaxValue)
        {
            sb.Append(" (");
            sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(statusAdd.DurationByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelStatusAdd.DurationByLevel, prevLevel)));
            if (Battle.SkillTypeCatalog.GetByLevel(statusAdd.DurationByLevel, level) >= 1200)
                sb.Append(GameData.UITextRepository.Instance.GetText(90437));
            else
                sb.Append(TimeService.LogicFrameToSecondText(Battle.SkillTypeCatalog.GetByLevel(statusAdd.DurationByLevel, level)) + GameData.UITextRepository.Instance.GetText(11002));
            sb.Append("[98b952])");
        }

        sb.Append(": ");
        sb.Append(GetStatusString(statusAdd.TargetStatus));
        if (Battle.SkillTypeCatalog.GetByLevel(statusAdd.ProbabilityByLevel, level) < 100) // 확률이 100이 아니면
        {
            sb.Append(string.Format("({0}: ", GameData.UITextRepository.Instance.GetText(90438)));
            sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(statusAdd.ProbabilityByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelStatusAdd.ProbabilityByLevel, prevLevel)));
            // The probability prints as a raw whole number followed by a literal "%", so 30 reads
            // "30%" with no P0 scaling.
            sb.Append(Battle.SkillTypeCatalog.GetByLevel(statusAdd.ProbabilityByLevel, level).ToString());
            sb.Append("%[98b952])");
        }

        sb.Append("[-]");
        sb.Append("\n");
    }

    /// <summary>
    /// Status removal fills text 90439 with the status name. It has no level-dependent value, so
    /// nothing is highlighted.
    /// </summary>
    private static void GetStatRemoveEffectString(StringBuilder sb, VALMEBEX.GameLogic.Data.SkillData skill, VALMEBEX.GameLogic.Data.SkillData prevLevelSkill, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> pair, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> prevPair, VALMEBEX.GameLogic.Data.LogicEffectData logicEffect, VALMEBEX.GameLogic.Data.LogicEffectData prevLevelEffect, int level, int prevLevel)
    {
        var statRemove = logicEffect as VALMEBEX.GameLogic.Data.StatusRemoveEffectData;

        sb.Append("[98b952]");
        sb.Append(GameData.UITextRepository.Instance.GetText(90439, new string[] { GetStatusString(statRemove.TargetStatus) }));
        sb.Append("[-]");
        sb.Append("\n");
    }

    /// <summary>
    /// Writes a knockback line showing the distance in metres, highlighted when it differs from the
    /// previous level's knockback.
    /// </summary>
    private static void GetKnockBackEffectString(StringBuilder sb, VALMEBEX.GameLogic.Data.SkillData skill, VALMEBEX.GameLogic.Data.SkillData prevLevelSkill, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> pair, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> prevPair, VALMEBEX.GameLogic.Data.LogicEffectData logicEffect, VALMEBEX.GameLogic.Data.LogicEffectData prevLevelEffect, int level, int prevLevel)
    {
        var knockBack = logicEffect as VALMEBEX.GameLogic.Data.KnockBackEffectData;
        var prevLevelKnockBack = prevLevelEffect as VALMEBEX.GameLogic.Data.KnockBackEffectData;

        sb.Append(string.Format("[98b952]{0}(", GameData.UITextRepository.Instance.GetText(90440)));
        sb.Append(GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(knockBack.DistanceByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelKnockBack.DistanceByLevel, prevLevel)));
        sb.Append(Battle.SkillTypeCatalog.GetByLevel(knockBack.DistanceByLevel, level).ToString());
        sb.Append("m" + "[98b952])[-]");
        sb.Append("\n");
    }

    /// <summary>
    /// Writes skill modifications for the ProjectileRange, CoolTime and Hit targets, with one line
    /// per slot in ApplySlots joined by newlines. Other target properties write only the color tags
    /// and the newline. Slots other than NormalAttack, Spear, FullBurst and Ultimate get no slot
    /// name.
    /// </summary>
    private static void GetModifySkillEffectString(StringBuilder sb, VALMEBEX.GameLogic.Data.SkillData skill, VALMEBEX.GameLogic.Data.SkillData prevLevelSkill, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> pair, KeyValuePair<SkillEventTypes, VALMEBEX.GameLogic.Data.SkillAbilityData> prevPair, VALMEBEX.GameLogic.Data.LogicEffectData logicEffect, VALMEBEX.GameLogic.Data.LogicEffectData prevLevelEffect, int level, int prevLevel)
    {
        sb.Append("[98b952]");
        var modifySkill = logicEffect as VALMEBEX.GameLogic.Data.ModifySkillEffectData;
        var prevLevelModifySkill = prevLevelEffect as VALMEBEX.GameLogic.Data.ModifySkillEffectData;

        if (modifySkill.TargetProperty == HeroSkillProperty.ProjectileRange)
        {
            List<string> contents = new List<string>();
            foreach (var slot in modifySkill.ApplySlots)
            {
                string content = string.Empty;

                content += string.Format("[98b952]{0} (", GameData.UITextRepository.Instance.GetText(90419));
                if (Battle.SkillTypeCatalog.GetByLevel(modifySkill.DurationByLevel, level) < Int32.MaxValue)
                {
                    content += GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(modifySkill.DurationByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelModifySkill.DurationByLevel, prevLevel));
                    if (Battle.SkillTypeCatalog.GetByLevel(modifySkill.DurationByLevel, level) >= 1200)
                        content += GameData.UITextRepository.Instance.GetText(90437);
                    else
                        content += TimeService.LogicFrameToSecondText(Battle.SkillTypeCatalog.GetByLevel(modifySkill.DurationByLevel, level)) + GameData.UITextRepository.Instance.GetText(11002);
                    content += "[98b952])";
                }
                content += ": ";
                switch (slot)
                {
                    case SkillSlots.NormalAttack:
                        content += GameData.UITextRepository.Instance.GetText(90441);
                        break;
                    case SkillSlots.Spear:
                        content += GameData.UITextRepository.Instance.GetText(90442);
                        break;
                    case SkillSlots.FullBurst:
                        content += GameData.UITextRepository.Instance.GetText(90443);
                        break;
                    case SkillSlots.Ultimate:
                        content += GameData.UITextRepository.Instance.GetText(90444);
                        break;
                    default:
                        break;
                }

                // The sign chooses the label: positive amounts use text 90445, and zero or
                // negative amounts use 90446. The number itself is printed as an absolute value.
                if (Battle.SkillTypeCatalog.GetByLevel(modifySkill.AmountByLevel, level) > 0)
                    content += string.Format(" {0}: ", GameData.UITextRepository.Instance.GetText(90445));
                else
                    content += string.Format(" {0}: ", GameData.UITextRepository.Instance.GetText(90446));
                content += GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(modifySkill.AmountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelModifySkill.AmountByLevel, prevLevel));
                content += Math.Abs(Battle.SkillTypeCatalog.GetByLevel(modifySkill.AmountByLevel, level)).ToString("D");
                content += "[98b952]m";

                contents.Add(content);
            }

            sb.Append(string.Join("\n", contents.ToArray()));
        }
        else if (modifySkill.TargetProperty == HeroSkillProperty.CoolTime)
        {
            List<string> contents = new List<string>();
            foreach (var slot in modifySkill.ApplySlots)
            {
                string content = string.Empty;

                if (slot == SkillSlots.NormalAttack)
                    content = GameData.UITextRepository.Instance.GetText(90441);
                else if (slot == SkillSlots.Spear)
                    content = GameData.UITextRepository.Instance.GetText(90442);
                else if (slot == SkillSlots.FullBurst)
                    content = GameData.UITextRepository.Instance.GetText(90443);
                else if (slot == SkillSlots.Ultimate)
                    content = GameData.UITextRepository.Instance.GetText(90444);

                // For cooldowns, a negative amount uses text 90447 and any other amount 90448.
                // Both amounts are made absolute before comparing, so -30 and 30 count as
                // unchanged.
                if (Battle.SkillTypeCatalog.GetByLevel(modifySkill.AmountByLevel, level) < 0)
                    content += string.Format(" {0}: ", GameData.UITextRepository.Instance.GetText(90447));
                else
                    content += string.Format(" {0}: ", GameData.UITextRepository.Instance.GetText(90448));
                var prevAmount = Math.Abs(Battle.SkillTypeCatalog.GetByLevel(prevLevelModifySkill.AmountByLevel, prevLevel));
                var amount = Math.Abs(Battle.SkillTypeCatalog.GetByLevel(modifySkill.AmountByLevel, level));
                content += GetColorTagComparedToPrevLevelValue(prevAmount != amount);
                content += TimeService.LogicFrameToSecondText(amount);
                content += string.Format("[98b952]{0}", GameData.UITextRepository.Instance.GetText(11002));

                contents.Add(content);
            }

            sb.Append(string.Join("\n", contents.ToArray()));
        }
        else if (modifySkill.TargetProperty == HeroSkillProperty.Hit)
        {
            List<string> contents = new List<string>();
            foreach (var slot in modifySkill.ApplySlots)
            {
                string content = string.Empty;

                if (slot == SkillSlots.NormalAttack)
                    content = GameData.UITextRepository.Instance.GetText(90441);
                else if (slot == SkillSlots.Spear)
                    content = GameData.UITextRepository.Instance.GetText(90442);
                else if (slot == SkillSlots.FullBurst)
                    content = GameData.UITextRepository.Instance.GetText(90443);
                else if (slot == SkillSlots.Ultimate)
                    content = GameData.UITextRepository.Instance.GetText(90444);

                content += string.Format(" {0}: ", GameData.UITextRepository.Instance.GetText(90449));

                // Text 90450 receives three arguments: the highlighted duration in seconds, which
                // is empty for Int32.MaxValue, the change tag for the amount, and the amount in
                // seconds.
                content += GameData.UITextRepository.Instance.GetText(90450, new string[] { (Battle.SkillTypeCatalog.GetByLevel(modifySkill.DurationByLevel, level) < Int32.MaxValue) ? GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(modifySkill.DurationByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelModifySkill.DurationByLevel, prevLevel)) + TimeService.LogicFrameToSecondText(Battle.SkillTypeCatalog.GetByLevel(modifySkill.DurationByLevel, level)) : string.Empty, GetColorTagComparedToPrevLevelValue(Battle.SkillTypeCatalog.GetByLevel(modifySkill.AmountByLevel, level) != Battle.SkillTypeCatalog.GetByLevel(prevLevelModifySkill.AmountByLevel, prevLevel)), TimeService.LogicFrameToSecondText(Battle.SkillTypeCatalog.GetByLevel(modifySkill.AmountByLevel, level)) });

                contents.Add(content);
            }

            sb.Append(string.Join("\n", contents.ToArray()));
        }

        sb.Append("[-]");
        sb.Append("\n");
    }

    /// <summary>
    /// Returns the number of hits a skill lands at a level. Area skills count hit-interval entries,
    /// or hit frames when no interval is set, and bulldozer skills use HitCount. Trap skills count
    /// "Release" frame keys of the first hero whose skill table uses the skill, and chain skills
    /// use the per-level chain count limit. Anything else, including a trap skill no hero uses,
    /// counts as 1.
    /// </summary>
    private static int GetSkillHitCount(VALMEBEX.GameLogic.Data.SkillData skill, int level)
    {
        var enableTimed = skill as AreaSkillData;
        if (enableTimed != null)
        {
            return enableTimed.HitIntervalProperty != null ? enableTimed.HitIntervalProperty.Value.Count : enableTimed.HitFrames.Count;
        }

        var bulldozer = skill as BulldozerSkillData;
        if (bulldozer != null)
        {
            return bulldozer.HitCount;
        }

        var heroTrap = skill as TrapSkillData;
        if (heroTrap != null)
        {
            // Every hero in HeroDataRepository is scanned, and the method returns on the first
            // matching skill table entry, even if that entry has no "Release" keys and yields 0.
            foreach (int heroId in HeroDataRepository.Instance.Ids)
            {
                var hero = HeroDataRepository.Instance.Find(heroId);
                foreach (KeyValuePair<SkillSlots, HeroSkillActionData> p in hero.SkillTable)
                {
                    if (skill.SkillId == p.Value.SkillId)
                    {
                        int hitCount = 0;
                        foreach (var key in p.Value.ActionFrames.Keys)
                        {
                            if(key.Contains("Release"))
                                ++hitCount;
                        }
                        return hitCount;
                    }
                }
            }
        }

        var chainAbleSkill = skill as ChainSkillData;
        if (chainAbleSkill != null)
        {
            return Battle.SkillTypeCatalog.GetByLevel(chainAbleSkill.ChainCountLimitByLevel, level);
        }
        return 1;
    }

    /// <summary>
    /// Returns the interval between area hits in logic frames, or 0 when the skill is not an area
    /// skill or has no hit interval set.
    /// </summary>
    private static int GetAreaSkillHitInterval(VALMEBEX.GameLogic.Data.SkillData skill)
    {
        var enableTimedAreaSkill = skill as AreaSkillData;
        if (enableTimedAreaSkill != null)
        {
            if (enableTimedAreaSkill.HitIntervalProperty.HasValue)
            {
                return enableTimedAreaSkill.HitIntervalProperty.Value.Interval;
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Gives the localized hero stat name. Stats without a text id fall back to the enum member
    /// name, so unlisted values still display something.
    /// </summary>
    public static string GetStatString(HeroStatTypes heroStatTypes)
    {
        switch (heroStatTypes)
        {
            case HeroStatTypes.PhysicalAttack: return GameData.UITextRepository.Instance.GetText(90451);
            case HeroStatTypes.MagicAttack: return GameData.UITextRepository.Instance.GetText(90452);
            case HeroStatTypes.Armor: return GameData.UITextRepository.Instance.GetText(90453);
            case HeroStatTypes.MagicResist: return GameData.UITextRepository.Instance.GetText(90454);
            case HeroStatTypes.CC_Persistence: return GameData.UITextRepository.Instance.GetText(90455);
            case HeroStatTypes.IncreaseDamage: return GameData.UITextRepository.Instance.GetText(90456);
            case HeroStatTypes.IncreaseHit: return GameData.UITextRepository.Instance.GetText(90457);
            case HeroStatTypes.CriticalChance: return GameData.UITextRepository.Instance.GetText(90458);
            case HeroStatTypes.MaxHitPoint: return GameData.UITextRepository.Instance.GetText(90459);
            case HeroStatTypes.AttackSpeed: return GameData.UITextRepository.Instance.GetText(90460);
            case HeroStatTypes.CriticalAvoidanceChance: return GameData.UITextRepository.Instance.GetText(90461);
            case HeroStatTypes.MaxSpeed: return GameData.UITextRepository.Instance.GetText(90462);
            default: return Enum.GetName(typeof(HeroStatTypes), heroStatTypes);
        }
    }

    /// <summary>
    /// Gives the localized status name, falling back to the enum member name for unlisted statuses.
    /// </summary>
    public static string GetStatusString(HeroStatus heroStatus)
    {
        switch (heroStatus)
        {
            case HeroStatus.Dead: return GameData.UITextRepository.Instance.GetText(90463);
            case HeroStatus.StopMovement: return GameData.UITextRepository.Instance.GetText(90464);
            case HeroStatus.DisableAttack: return GameData.UITextRepository.Instance.GetText(90465);
            case HeroStatus.DisableSpear: return GameData.UITextRepository.Instance.GetText(90466);
            case HeroStatus.DisableBlast: return GameData.UITextRepository.Instance.GetText(90467);
            case HeroStatus.DisableAstral: return GameData.UITextRepository.Instance.GetText(90468);
            case HeroStatus.ReverseMoveDirection: return GameData.UITextRepository.Instance.GetText(90469);
            case HeroStatus.Fear: return GameData.UITextRepository.Instance.GetText(90470);
            case HeroStatus.Stunned: return GameData.UITextRepository.Instance.GetText(90471);
            case HeroStatus.DisableStealth: return GameData.UITextRepository.Instance.GetText(90472);
            case HeroStatus.Invincible: return GameData.UITextRepository.Instance.GetText(90473);
            case HeroStatus.Absorption: return GameData.UITextRepository.Instance.GetText(90474);
            case HeroStatus.Vision_True: return GameData.UITextRepository.Instance.GetText(90475);
            case HeroStatus.Vision_X: return GameData.UITextRepository.Instance.GetText(90476);
            case HeroStatus.Taunted: return GameData.UITextRepository.Instance.GetText(90477);
            case HeroStatus.Armor: return GameData.UITextRepository.Instance.GetText(90478);
            case HeroStatus.Silence: return GameData.UITextRepository.Instance.GetText(90479);
            case HeroStatus.Freeze: return GameData.UITextRepository.Instance.GetText(90480);
            case HeroStatus.Bind: return GameData.UITextRepository.Instance.GetText(90481);
            case HeroStatus.Immune: return GameData.UITextRepository.Instance.GetText(90482);
            case HeroStatus.Blind: return GameData.UITextRepository.Instance.GetText(90483);
            case HeroStatus.Sleep: return GameData.UITextRepository.Instance.GetText(90484);
            case HeroStatus.Unstoppable: return GameData.UITextRepository.Instance.GetText(90485);
            default: return Enum.GetName(typeof(HeroStatus), heroStatus);
        }
    }
    
    /// <summary>
    /// Gives the localized source of proportional damage; None and unlisted values give an empty
    /// string.
    /// </summary>
    public static string GetProportionalDamageSourceString(ProportionSourceTypes type)
    {
        switch (type)
        {
            case ProportionSourceTypes.TargetCurrentHP:
                return GameData.UITextRepository.Instance.GetText(90486);
            case ProportionSourceTypes.TargetMaxHP:
                return GameData.UITextRepository.Instance.GetText(90487);
            case ProportionSourceTypes.TargetLostHP:
                return GameData.UITextRepository.Instance.GetText(90488);
            case ProportionSourceTypes.InvokerCurrentHP:
                return GameData.UITextRepository.Instance.GetText(90489);
            case ProportionSourceTypes.InvokerMaxHP:
                return GameData.UITextRepository.Instance.GetText(90490);
            case ProportionSourceTypes.InflictorLostHP:
                return GameData.UITextRepository.Instance.GetText(90491);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Builds remaining-time text from the span's components, each followed by its unit text. Zero
    /// components are left out. When showLastText is set, a suffix ends the text: 11012 with
    /// showAfter, otherwise 11007. A negative span gives an empty string. The long form lists days,
    /// hours, minutes and seconds, and the short form keeps two units starting from the largest
    /// nonzero one.
    /// </summary>
    public static string GetLeftTimeString(TimeSpan span, bool isLong = true, bool showAfter = false, bool showLastText = true)
    {
        if (span.TotalSeconds < 0) return string.Empty;

        if (isLong)
        {
            // For example, 1 day, 3 hours, 5 minutes and 0 seconds give "1", the day text, "3",
            // the hour text, "05", the minute text and the suffix. Minutes and seconds are padded
            // to two digits.
            return string.Format("{0}{1}{2}{3}{4}",
                                  (span.Duration().Days > 0) ? string.Format("{0:0}", span.Days) + GameData.UITextRepository.Instance.GetText(11004) : string.Empty,
                                  (span.Duration().Hours > 0) ? string.Format("{0:0}", span.Hours) + GameData.UITextRepository.Instance.GetText(11000) : string.Empty,
                                  (span.Duration().Minutes > 0) ? string.Format("{0:00}", span.Minutes) + GameData.UITextRepository.Instance.GetText(11001) : string.Empty,
                                  (span.Duration().Seconds > 0) ? string.Format("{0:00}", span.Seconds) + GameData.UITextRepository.Instance.GetText(11002) : string.Empty,
                                  showLastText ? GameData.UITextRepository.Instance.GetText(showAfter ? 11012 : 11007) : string.Empty
                );
        }
        else
        {
            // In the short form, a span with days shows days and two-digit hours; one with hours
            // shows hours and two-digit minutes; otherwise it shows minutes and two-digit seconds.
            // A span under one second leaves only the suffix.
            if (span.Duration().Days > 0)
            {
                return string.Format("{0}{1}{2}",
                                    (span.Duration().Days > 0) ? string.Format("{0:0}", span.Days) + GameData.UITextRepository.Instance.GetText(11004) : string.Empty,
                                    (span.Duration().Hours > 0) ? string.Format("{0:00}", span.Hours) + GameData.UITextRepository.Instance.GetText(11000) : string.Empty,
                                    showLastText ? GameData.UITextRepository.Instance.GetText(showAfter ? 11012 : 11007) : string.Empty);
            }

            if (span.Duration().Hours > 0)
            {
                return string.Format("{0}{1}{2}",
                                    (span.Duration().Hours > 0) ? string.Format("{0:0}", span.Hours) + GameData.UITextRepository.Instance.GetText(11000) : string.Empty,
                                    (span.Duration().Minutes > 0) ? string.Format("{0:00}", span.Minutes) + GameData.UITextRepository.Instance.GetText(11001) : string.Empty,
                                    showLastText ? GameData.UITextRepository.Instance.GetText(showAfter ? 11012 : 11007) : string.Empty);
            }

            return string.Format("{0}{1}{2}",
                                (span.Duration().Minutes > 0) ? string.Format("{0:0}", span.Minutes) + GameData.UITextRepository.Instance.GetText(11001) : string.Empty,
                                (span.Duration().Seconds > 0) ? string.Format("{0:00}", span.Seconds) + GameData.UITextRepository.Instance.GetText(11002) : string.Empty,
                                showLastText ? GameData.UITextRepository.Instance.GetText(showAfter ? 11012 : 11007) : string.Empty);
        }
    }

    #region Common Item

    /// <summary>
    /// Every overload ends in the KeyValuePair form, with the object kind as key and the object id
    /// as value.
    /// </summary>
    public static string GetItemName(CommonObjectInfo objectInfo)
    {
        return GetItemName((int)objectInfo.Kind, objectInfo.ObjectId);
    }

    /// <summary>
    /// A null item object gives an empty string before any lookup.
    /// </summary>
    public static string GetItemName(CommonItemObject itemObject)
    {
        if (itemObject == null)
            return string.Empty;

        return GetItemName(itemObject.Kind, itemObject.ObjectId);
    }

    public static string GetItemName(int kind, int objectId)
    {
        return GetItemName(new KeyValuePair<int, int>(kind, objectId));
    }

    /// <summary>
    /// Looks up a name by object kind. Heroes come from HeroClientCSVRepository, strategy cards
    /// from the CS_StrategyCardInfoCsvRepositories instance and equipment from ItemDataRepository.
    /// Currencies are found by kind and id in the common object table, and every other kind by the
    /// whole pair in that table. Any miss gives an empty string.
    /// </summary>
    public static string GetItemName(KeyValuePair<int, int> pair)
    {
        if ( pair.Key == (int) ObjectKind.KIND_HERO )
        {
            HeroClientCSV heroData = HeroClientCSVRepository.Instance.Find(pair.Value);
            return heroData != null ? heroData.localname : string.Empty;
        }

        if ( pair.Key == (int) ObjectKind.KIND_STRATEGYCARD )
        {
            StrategyCardInfoCSV cardInfo = A.CS_StrategyCardInfoCsvRepositories.instance.Find(pair.Value);
            return cardInfo != null ? cardInfo.Name : string.Empty;
        }

        if ( pair.Key == (int) ObjectKind.KIND_EQUIPMENT )
        {
            ItemData data;
            if (ItemDataRepository.Instance.TryGetValue(pair.Value, out data))
                return data.LocalEquipName;
            return string.Empty;
        }

        // The null-conditional access turns a missing currency row into an empty string instead of
        // an exception.
        if( pair.Key == (int)ObjectKind.KIND_CURRENCY )
            return Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(pair.Key, pair.Value)?.Name ?? string.Empty;

        CommonObjectTableCSV data2;
        if (Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.TryGetValue(pair, out data2))
            return data2.Name;

        return string.Empty;
    }

    #endregion

    #region Skill Helper

    /// <summary>
    /// Builds a comma-separated list from a one-element array and then removes the trailing ", ".
    /// The result therefore equals ToSkillTypeLocalString for the same type.
    /// </summary>
    public static string GetSkillTypeLocalString(SkillTypes skillType)
    {
        var skillTypeList = new[] { ToSkillTypeLocalString(skillType) };
        StringBuilder sb = new StringBuilder();
        foreach (var localString in skillTypeList)
        {
            sb.Append(localString);
            sb.Append(", ");
        }

        if(sb.Length >= 2)
            sb.Remove(sb.Length - 2, 2);

        return sb.ToString();
    }

    /// <summary>
    /// Picks effect category text by skill type, checked in the order written. A skill matching
    /// none of the listed types gets text 90497, followed by text 90498 only when it targets
    /// EnemyInRange.
    /// </summary>
    public static string GetSkillEffectTypeLocalString(SkillData skillData)
    {
        if (skillData is ProjectileSkillData)
            return GameData.UITextRepository.Instance.GetText(90492);
        if (skillData is AreaSkillData)
            return GameData.UITextRepository.Instance.GetText(90493);
        if (skillData is ChargeSkillData || skillData is DamagingChargeSkillData)
            return GameData.UITextRepository.Instance.GetText(90494);

        if (skillData is TeleportSkillData)
            return GameData.UITextRepository.Instance.GetText(90495);
        if (skillData is TrapSkillData)
            return GameData.UITextRepository.Instance.GetText(90496);

        string blink = GameData.UITextRepository.Instance.GetText(90497);
        string traceTarget = skillData.TargetSide == TargetSide.EnemyInRange ? GameData.UITextRepository.Instance.GetText(90498) : string.Empty;

        return blink + traceTarget;
    }

    /// <summary>
    /// Maps the five base hero stats to their absolute item stat types; any other stat gives
    /// ItemStatType.None.
    /// </summary>
    public static ItemStatType GetItemAbsStatTypeByHeroStatType(HeroStatTypes heroStatType)
    {
        switch (heroStatType)
        {
            case HeroStatTypes.MaxHitPoint:
                return ItemStatType.MaxHitPointAbsolute;
            case HeroStatTypes.PhysicalAttack:
                return ItemStatType.PhysicalAttackAbsolute;
            case HeroStatTypes.MagicAttack:
                return ItemStatType.MagicAttackAbsolute;
            case HeroStatTypes.Armor:
                return ItemStatType.ArmorAbsolute;
            case HeroStatTypes.MagicResist:
                return ItemStatType.MagicResistAbsolute;
            default:
                return ItemStatType.None;
        }
    }

    /// <summary>
    /// Proportional counterpart of GetItemAbsStatTypeByHeroStatType, with the same five stats and
    /// the same None fallback.
    /// </summary>
    public static ItemStatType GetItemMultiStatTypeByHeroStatType(HeroStatTypes heroStatType)
    {
        // 스킬 정보에서 사용된 스탯 타입은 거의 대부분의 경우 HeroStatTypes이지만, 그 값으로 장비 정보를 조회할 때에는 ItemStatType을 이용해야 하므로, 필요한 경우 서로 매칭시켜 줍니다.
        switch (heroStatType)
        {
            case HeroStatTypes.MaxHitPoint:
                return ItemStatType.MaxHitPointProportion;
            case HeroStatTypes.PhysicalAttack:
                return ItemStatType.PhysicalAttackProportion;
            case HeroStatTypes.MagicAttack:
                return ItemStatType.MagicAttackProportion;
            case HeroStatTypes.Armor:
                return ItemStatType.ArmorProportion;
            case HeroStatTypes.MagicResist:
                return ItemStatType.MagicResistProportion;

            default:
                return ItemStatType.None;
        }
    }
    
    /// <summary>
    /// Sets the icon's two owned flags from GamePlayer.Instance. Held equipment gives (true,
    /// false). Equipment not held but absent from a non-null EquipmentDeleted list gives (false,
    /// true). Everything else, including a null deleted list, gives (false, false).
    /// </summary>
    public static void SetItemIconEquipmentOwnedState(ItemIconUI itemIcon, int equipId)
    {
        if (GamePlayer.Instance.EquipmentHold != null && GamePlayer.Instance.EquipmentHold.Contains(equipId))
        {
            itemIcon.SetOwnedIndicator(true, false);
        }
        else if (GamePlayer.Instance.EquipmentDeleted != null && GamePlayer.Instance.EquipmentDeleted.Contains(equipId) == false)
        {
            itemIcon.SetOwnedIndicator(false, true);
        }
        else
        {
            itemIcon.SetOwnedIndicator(false, false);
        }
    }

    #endregion

        #region Rune
    /// <summary>
    /// Gives the localized rune type name; unlisted types give an empty string.
    /// </summary>
    public static string GetRuneTypeString(RuneType type)
    {
        switch (type)
        {
            case RuneType.Physical:
                return GameData.UITextRepository.Instance.GetText(90350);
            case RuneType.Magical:
                return GameData.UITextRepository.Instance.GetText(90351);
            case RuneType.PhysicalAndMagical:
                return GameData.UITextRepository.Instance.GetText(90352);
            case RuneType.Special:
                return GameData.UITextRepository.Instance.GetText(90353);
            default:
                return string.Empty;
        }
    }
    
    /// <summary>
    /// Gives the localized name for the three rune grades; any other grade gives an empty string.
    /// </summary>
    public static string GetRuneGradeString(RuneGrade grade)
    {
        switch (grade)
        {
            case RuneGrade.Grade01:
                return GameData.UITextRepository.Instance.GetText(17115);
            case RuneGrade.Grade02:
                return GameData.UITextRepository.Instance.GetText(17116);
            case RuneGrade.Grade03:
                return GameData.UITextRepository.Instance.GetText(17117);
            default:
                return string.Empty;
        }
    }
    #endregion

    /// <summary>
    /// Builds an EventDelegate for the target's named method and presets its first parameter. The
    /// method must take at least one parameter, because parameters[0] is assigned directly.
    /// </summary>
    public static EventDelegate MakeIntParameterEventDelegate(MonoBehaviour target, string methodName, int intParam)
    {
        EventDelegate ret = new EventDelegate(target, methodName);
        ret.parameters[0].value = intParam;
        return ret;
    }
    
    /// <summary>
    /// String-parameter form of MakeIntParameterEventDelegate, with the same requirement of at
    /// least one parameter.
    /// </summary>
    public static EventDelegate MakeStringParameterEventDelegate(MonoBehaviour target, string methodName, string strParam)
    {
        EventDelegate ret = new EventDelegate(target, methodName);
        ret.parameters[0].value = strParam;
        return ret;
    }
    
    /// <summary>
    /// Converts the color to Color32, with 0 to 255 per channel, and writes its RGB as a bracketed
    /// hex tag. Alpha is dropped, so Color.white becomes "[FFFFFF]" whatever its transparency.
    /// </summary>
    public static string GetColorTag(Color color)
    {
        Color32 c32 = color;
        return string.Format("[{0:X2}{1:X2}{2:X2}]", c32.r, c32.g, c32.b);
    }

    /// <summary>
    /// A currency's text color comes from text id 51000 plus the currency type, and any other kind
    /// from text 50999. An empty or null text falls back to the white tag constant.
    /// </summary>
    public static string GetItemTextColorTag(int kind, int objectId)
    {
        string strTextColor = string.Empty;
        if (kind == (int)ObjectKind.KIND_CURRENCY)
        {
            strTextColor = GetCurrencyTextColorTag(objectId);
        }
        else
        {
            strTextColor = GameData.UITextRepository.Instance.GetText(50999);
        }

        return string.IsNullOrEmpty(strTextColor) ? GlobalConstants.FmWhiteStringTag : strTextColor;
    }

    /// <summary>
    /// For example, currency type 3 reads text id 51003.
    /// </summary>
    public static string GetCurrencyTextColorTag(int currencyType)
    {
        return GameData.UITextRepository.Instance.GetText(51000 + currencyType);
    }

    /// <summary>
    /// Returns the frame sprite path inside folder for the four colored card types, big or small;
    /// other colors give an empty string. Blue, small, with the default folder gives
    /// "CBT_Base/StrategyCardFrameSmall_03".
    /// </summary>
    public static string GetCardColorSpriteName(CardColor color, bool isBig, string folder = "CBT_Base")
    {
        switch ( color )
        {
            case CardColor.White:
                return isBig ? folder + "/StrategyCardFrameBig_01" : folder + "/StrategyCardFrameSmall_01";
            case CardColor.Red:
                return isBig ? folder + "/StrategyCardFrameBig_02" : folder + "/StrategyCardFrameSmall_02";
            case CardColor.Blue:
                return isBig ? folder + "/StrategyCardFrameBig_03" : folder + "/StrategyCardFrameSmall_03";
            case CardColor.Green:
                return isBig ? folder + "/StrategyCardFrameBig_04" : folder + "/StrategyCardFrameSmall_04";
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Merges rewards that share kind and object id by summing their amounts. It then writes them
    /// into one quoted, comma-separated string and returns the merged entries as new
    /// CommonObjectInfo objects. A null list leaves an empty string and a null orderedList; an
    /// empty list gives "''" and an empty list.
    /// </summary>
    public static void GetRewardListString(List<CommonObjectInfo> list, out string strRewards, out List<CommonObjectInfo> orderedList)
    {
        strRewards = string.Empty; orderedList = null;
        if ( list == null ) 
            return;

        // Entries are keyed by the pair of kind and object id, so two rewards of 100 and 50 of the
        // same currency become one entry of 150.
        Dictionary<KeyValuePair<int, int>, int> temp = new Dictionary<KeyValuePair<int, int>, int>();
        for( int i=0; i<list.Count; i++ )
        {
            KeyValuePair<int, int> pair = new KeyValuePair<int, int>(list[i].Kind, list[i].ObjectId);
            if( temp.ContainsKey(pair) )
                temp[pair] += list[i].Amount;
            else 
                temp.Add (pair, list[i].Amount);
        }
            
        strRewards = "'";
        // Entries are visited by index through ElementAt on the key collection, and ", " is added
        // after every entry except the last.
        for( int i=0; i<temp.Keys.Count; i++ )
        {
            int kind = temp.Keys.ElementAt(i).Key;         
            switch (kind)
            {
                case (int) ObjectKind.KIND_CURRENCY:
                // Currency entries print the amount with N0 before the name, for example "1,500"
                // and then the name under an English culture.
                strRewards += string.Format("{0} {1}{2}", temp[temp.Keys.ElementAt(i)].ToString("N0"), GetItemName(temp.Keys.ElementAt(i)), i < temp.Keys.Count-1 ? ", " : string.Empty);
                break;
                                                    

                case (int) ObjectKind.KIND_HERO:
            {
                    // Hero rewards are named from SkinClientRepository using the object id, or "?"
                    // when missing, followed in brackets by text 10300 and the amount.
                    SkinClientCSV skin = SkinClientRepository.Instance.Find(temp.Keys.ElementAt(i).Value);
                    strRewards += string.Format("{0}({1}){2}", skin != null ? skin.localname : "?", GameData.UITextRepository.Instance.GetText(10300) + temp[temp.Keys.ElementAt(i)], i < temp.Keys.Count - 1 ? ", " : string.Empty);
                }
                break;

                case (int) ObjectKind.KIND_STRATEGYCARD:
                {
                    StrategyCardInfoCSV card = A.CS_StrategyCardInfoCsvRepositories.instance.Find(temp.Keys.ElementAt(i).Value);
                    // Strategy cards print only the name, or "?" when missing; their merged amount
                    // is not shown.
                    strRewards += string.Format("{0}{1}", card != null ? card.Name : "?", i < temp.Keys.Count - 1 ? ", " : string.Empty);
                }
                break;
                
                default:
                {
                    // Other kinds print the name from GetItemName with the merged amount in
                    // brackets.
                    strRewards += string.Format("{0}({1}){2}", GetItemName(temp.Keys.ElementAt(i)), temp[temp.Keys.ElementAt(i)], i < temp.Keys.Count - 1 ? ", " : string.Empty);
                }
                break;
            }
        }
        strRewards = strRewards + "'";

        orderedList = new List<CommonObjectInfo>();
        // orderedList follows the dictionary's enumeration order, the same order used to build the
        // string.
        foreach (KeyValuePair<KeyValuePair<int, int>, int> kv in temp) {
            CommonObjectInfo obj = new CommonObjectInfo();
            obj.Kind = kv.Key.Key;
            obj.ObjectId = kv.Key.Value;
            obj.Amount = kv.Value;

            orderedList.Add(obj);
        }
    }

    /// <summary>
    /// Opens a web view titled with text 22132 at the URL read from the "CancellationUrl" game
    /// setting, passing false as the third argument to NPAManager.ShowWebView.
    /// </summary>
    public static void ShowRefundPolicyWebView()
    {
        string title = GameData.UITextRepository.Instance.GetText(22132);
        string url = GameSettings.Instance.GetString("CancellationUrl");
        NPAManager.Instance.ShowWebView(title, url, false);
    }

    #region Jump

    /// <summary>
    /// Stores the area type as its int value under "LastExploreAreaType", which
    /// GetLastExploreStageAreaType reads back.
    /// </summary>
    public static void StoreLastExploreStageAreaType(AreaType area)
    {
        PlayerPrefs.SetInt("LastExploreAreaType", (int)area);
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 when the key has never been stored, so callers get 0 before the
    /// first store.
    /// </summary>
    public static int GetLastExploreStageAreaType()
    {
        return PlayerPrefs.GetInt("LastExploreAreaType");
    }

    /// <summary>
    /// Stores the area id under "LastExploreAreaId", which GetLastExploreStageAreaId reads back.
    /// </summary>
    public static void StoreLastExploreStageAreaId(int areaId)
    {
        PlayerPrefs.SetInt("LastExploreAreaId", areaId);
    }

    /// <summary>
    /// Returns 0 when no area id has been stored yet.
    /// </summary>
    public static int GetLastExploreStageAreaId()
    {
        return PlayerPrefs.GetInt("LastExploreAreaId");
    }

    /// <summary>
    /// Stores the stage id under "LastExploreId", a key separate from the two area keys.
    /// </summary>
    public static void StoreLastExploreStageId(int stageId)
    {
        PlayerPrefs.SetInt("LastExploreId", stageId);
    }

    /// <summary>
    /// Returns 0 when no stage id has been stored yet.
    /// </summary>
    public static int GetLastExploreStageId()
    {
        return PlayerPrefs.GetInt("LastExploreId");
    }

    #endregion

    /// <summary>
    /// Gives the localized skill type name used by GetSkillTypeLocalString; unlisted types give an
    /// empty string.
    /// </summary>
    public static string ToSkillTypeLocalString(SkillTypes skillType) {
        switch (skillType) {
            case SkillTypes.Damage:
                return GameData.UITextRepository.Instance.GetText(90300);
            case SkillTypes.BoundAttack:
                return GameData.UITextRepository.Instance.GetText(90301);
            case SkillTypes.Area:
                return GameData.UITextRepository.Instance.GetText(90302);
            case SkillTypes.StunAttack:
                return GameData.UITextRepository.Instance.GetText(90303);
            case SkillTypes.Push:
                return GameData.UITextRepository.Instance.GetText(90304);
            case SkillTypes.Pull:
                return GameData.UITextRepository.Instance.GetText(90305);
            case SkillTypes.LifeSteal:
                return GameData.UITextRepository.Instance.GetText(90306);
            case SkillTypes.Heal:
                return GameData.UITextRepository.Instance.GetText(90307);
            case SkillTypes.Buff:
                return GameData.UITextRepository.Instance.GetText(90308);
            case SkillTypes.Debuff:
                return GameData.UITextRepository.Instance.GetText(90309);
            case SkillTypes.BuffStatus:
                return GameData.UITextRepository.Instance.GetText(90310);
            case SkillTypes.DebuffStatus:
                return GameData.UITextRepository.Instance.GetText(90311);
            case SkillTypes.Lazy:
                return GameData.UITextRepository.Instance.GetText(90312);
            case SkillTypes.UseOnly:
                return GameData.UITextRepository.Instance.GetText(90313);
            case SkillTypes.Summon:
                return GameData.UITextRepository.Instance.GetText(90314);
            case SkillTypes.Assemble:
                return GameData.UITextRepository.Instance.GetText(90315);
            case SkillTypes.Teleport:
                return GameData.UITextRepository.Instance.GetText(90316);
            case SkillTypes.AttackDebuff:
                return GameData.UITextRepository.Instance.GetText(90317);
            default: return string.Empty;
        }
    }
}
