/*
 * Holds one detail stat row's data and fills a row widget from it, choosing the value colour by
 * whether the stat is default or upgraded.
 */
using VALMEBEX.GameLogic.Items;
using UnityEngine;

public class HeroInfoPopupDetailStatInfo
{
    public ItemStatType statType;
    public string statValue;
    public string maxValue;
    public bool isDefaultStat;

    /// <summary>
    /// maxValueString defaults to an empty string, so rows without a maximum carry an empty value.
    /// </summary>
    public HeroInfoPopupDetailStatInfo(ItemStatType type, string valueString, bool isDefault, string maxValueString = "")
    {
        statType = type; 
        statValue = valueString;
        maxValue = maxValueString;
        isDefaultStat = isDefault;
    }
}

public class HeroInfoPopupDetailStatUnitUI : MonoBehaviour 
{
    [SerializeField]
    UIWidget widget;
    [SerializeField]
    UILabel statName;
    [SerializeField]
    UILabel statValue;
    [SerializeField]
    UILabel maxValue;

    [SerializeField]
    Color defaultColor;
    [SerializeField]
    Color upgradedColor;

    /// <summary>
    /// Resolves the display name with GameDataUtility.GetItemStatName and passes it to the string
    /// overload.
    /// </summary>
    public void Init(ItemStatType itemStatType, string statValue, string maxValue, bool isDefault, int width=0)
    {
        Init(GameDataUtility.GetItemStatName(itemStatType, false), statValue, maxValue, isDefault, width);
    }

    /// <summary>
    /// The statName and maxValue labels are optional and skipped when unassigned, but statValue
    /// must be assigned. A width of 0 leaves the widget's size unchanged.
    /// </summary>
    public void Init(string statNameString, string statValueString, string maxValueString, bool isDefault, int width=0)
    {
        if (statName != null)
        {
            statName.text = statNameString;
        }        
        statValue.text = statValueString;

        if (isDefault)
        {
            statValue.color = defaultColor;
        }
        else
        {
            statValue.color = upgradedColor;
        }

        if (maxValue != null)
        {
            maxValue.text = maxValueString;
        }

        if (width != 0 && widget != null)
        {
            widget.width = width;
        }        
    }

}
