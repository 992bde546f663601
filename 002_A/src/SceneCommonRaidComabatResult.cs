/*
 * Shows the raid result panel. Before Start runs, the caller sets the two damage values and the
 * training flag. Start formats the damage values into the labels and, for raids other than
 * training raids, reports a Tapjoy scenario event with the player's rank. The back button and the
 * go button both return to SceneRaid. ReportReplay dumps the running raid battle logic to a file.
 */
using UnityEngine;

public class SceneCommonRaidComabatResult : PanelBase
{
    [SerializeField]
    private UILabel MyTotalDamage;

    [SerializeField]
    private UILabel ThisCombatDamage;

    /// <summary>
    /// These values are read once in Start, so assigning them after Start leaves the labels
    /// unchanged.
    /// </summary>
    public long myTotalDamage = 0;
    public long thisCombatDamage = 0;
    public bool IsTrainingRaid = false;
    
    void Start()
    {
        if( MyTotalDamage )
        {
            MyTotalDamage.text = GameDataUtility.GetNumberString(myTotalDamage);
        }
        if( ThisCombatDamage )
        {
            // This battle's damage is shown with a leading "+ ", for example "+ 1,200" if the
            // number formatter groups digits that way.
            ThisCombatDamage.text = string.Format("+ {0}", GameDataUtility.GetNumberString(thisCombatDamage));
        }

        if (IsTrainingRaid == false)
        {
            string commonInfo = string.Format("종료;{0}", TapjoyManager.GetCommonInfoString(false));
            TapjoyManager.TrackScenarioEvent(TapjoyManager.CustomEventScenarioCategory.Raid, GamePlayer.Instance.PlayerRank.ToString(), commonInfo);
        }
    }

	protected override void OnBackButtonPressed()
	{
		OnGoRaidSceneButton();
	}

    public void OnGoRaidSceneButton()
    {
        SceneManager.Instance.ChangeScene("SceneRaid", false);
    }

    public void ReportReplay()
    {
        // When no object named _SceneHandler exists, the method does nothing.
        GameObject sceneHandler = GameObject.Find("_SceneHandler");

        if (sceneHandler != null)
        {
            DebugTools.DumpToFile(sceneHandler.GetComponent<SceneBattleRaid>().LogicComponent.Battle.Logic);
        }
    }
}
