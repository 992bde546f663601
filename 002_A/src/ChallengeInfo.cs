/*
 * Shows an area's challenge condition as a single label line. Assigning AreaId triggers the
 * refresh. The area is looked up in the regular PvE area table, and failing that among event
 * dungeons. The challenge type picks a heading text, and the listed hero types, genders, grades or
 * hero names are joined after it. The object hides itself when the area is unknown or its type has
 * no case.
 */
using VALMEBEX.GameLogic.Data;
using System.Text;
using UnityEngine;

public class ChallengeInfo : MonoBehaviour
{
    private int _AreaId;
    [SerializeField]
    private UILabel ChallegeInfoLabel;
    [SerializeField]
    private UIWidget Icon;

    /// <summary>
    /// The setter refreshes at once, so the label changes as soon as a caller such as PanelStage
    /// assigns an area id.
    /// </summary>
    public int AreaId
    {
        get
        {
            return _AreaId;
        }

        set
        {
            _AreaId = value;
            RefreshChallengeInfo();
        }
    }

    private void RefreshChallengeInfo()
    {
        // Without a label nothing is refreshed, not even the active state.
        if (ChallegeInfoLabel == null)
        {
            return;
        }

        PVEAreaTable table = null;
        // Event dungeons are searched only when the regular table has no entry for the id.
        if (GameData.PVEAreaRepository.Instance.TryGetValue(AreaId, out table)
            || GamePlayer.Instance.EventComponent.TryGetEventDungeon(AreaId, false, out table))
        {
            // Activated before the switch; the default case deactivates it again for types that
            // have no text.
            gameObject.SetActive(true);
            switch (table.ChallengeType)
            {
                case ChallengeType.HeroType:
                {
                    // Builds the heading followed by " : a, b, c", where the colon precedes the
                    // first item and commas precede the rest. An empty list gives " : ???". The
                    // whole string is then wrapped by text 10204.
                    StringBuilder strBuilder = new StringBuilder(GameData.UITextRepository.Instance.GetText(10210));
                    if (table.ChallengableHeroTypes.Count > 0)
                    {
                        strBuilder.AppendFormat(" : {0}", GameDataUtility.GetHeroTypeString(table.ChallengableHeroTypes[0]));
                        for (int index = 1; index < table.ChallengableHeroTypes.Count; index++)
                        {
                            strBuilder.AppendFormat(", {0}", GameDataUtility.GetHeroTypeString(table.ChallengableHeroTypes[index]));
                        }
                            
                    }
                    else
                    {
                        strBuilder.AppendFormat(" : ???");
                    }
                        
                    ChallegeInfoLabel.text = GameData.UITextRepository.Instance.GetText(10204, strBuilder.ToString());
                    break;
                }
                case ChallengeType.Gender:
                {
                    StringBuilder strBuilder = new StringBuilder(GameData.UITextRepository.Instance.GetText(10211));
                    if (table.ChallengableGenders.Count > 0)
                    {
                        strBuilder.AppendFormat(" : {0}", GetChallengeGender(table.ChallengableGenders[0]));
                        for (int index = 1; index < table.ChallengableGenders.Count; index++)
                        {
                            strBuilder.AppendFormat(", {0}", GetChallengeGender(table.ChallengableGenders[index]));
                        }
                    }
                    else
                    {
                        strBuilder.AppendFormat(" : ???");
                    }
                    ChallegeInfoLabel.text = GameData.UITextRepository.Instance.GetText(10204, strBuilder.ToString());
                    break;
                }
                case ChallengeType.Grade:
                {
                    StringBuilder strBuilder = new StringBuilder(GameData.UITextRepository.Instance.GetText(10212));
                    if (table.ChallengableGrades.Count > 0)
                    {
                        // Grades are appended in their default string form, whereas hero types and
                        // genders go through lookup helpers.
                        strBuilder.AppendFormat(" : {0}", table.ChallengableGrades[0]);
                        for (int index = 1; index < table.ChallengableGrades.Count; index++)
                        {
                            strBuilder.AppendFormat(", {0}", table.ChallengableGrades[index]);
                        }
                    }
                    else
                    {
                        strBuilder.AppendFormat(" : ???");
                    }
                    ChallegeInfoLabel.text = GameData.UITextRepository.Instance.GetText(10204, strBuilder.ToString());
                    break;
                }
                case ChallengeType.HeroId:
                {
                    StringBuilder strBuilder = new StringBuilder(GameData.UITextRepository.Instance.GetText(10213));
                    if (table.ChallengeHeroIds.Count > 0)
                    {
                        // A hero id with no client CSV entry contributes an empty name, leaving
                        // only its separator in the list.
                        HeroClientCSV csv = HeroClientCSVRepository.Instance.Find(table.ChallengeHeroIds[0]);
                        strBuilder.AppendFormat(" : {0}", (csv != null ? csv.localname : string.Empty));
                        for (int index = 1; index < table.ChallengeHeroIds.Count; index++)
                        {
                            HeroClientCSV csv2 = HeroClientCSVRepository.Instance.Find(table.ChallengeHeroIds[index]);
                            strBuilder.AppendFormat(", {0}", (csv2 != null ? csv2.localname : string.Empty));
                        }
                    }
                    else
                    {
                        strBuilder.AppendFormat(" : ???");
                    }
                    // This case wraps its list with text 10205 instead of 10204.
                    ChallegeInfoLabel.text = GameData.UITextRepository.Instance.GetText(10205, strBuilder.ToString());
                    break;
                }
                default:
                    gameObject.SetActive(false);
                    break;
            }
            // Runs for every area that was found, including the default case that has just hidden
            // the object.
            NGUIService.AlignObjectsPositionWidth(0f, 0f, Icon, ChallegeInfoLabel);
        }
        else
        {
            gameObject.SetActive(false);
        }  
    }
    
    /// <summary>
    /// Genders other than Male and Female map to an empty string, so they appear as blank entries
    /// in the list.
    /// </summary>
    private string GetChallengeGender(Gender gender)
    {
        switch(gender)
        {
            case Gender.Male:
                return GameData.UITextRepository.Instance.GetText(10110);
            case Gender.Female:
                return GameData.UITextRepository.Instance.GetText(10111);
            default:
                return string.Empty;
        }
        
    }
}
