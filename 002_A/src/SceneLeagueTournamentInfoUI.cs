/*
 * Fills the tournament info panel each time it is enabled, putting the player's last league rank
 * and a start time into its labels; its button asks to change to the tournament scene.
 */
using UnityEngine;

public class SceneLeagueTournamentInfoUI : PanelBase
{
    [SerializeField]
    UILabel Text;

    [SerializeField]
    UILabel StartTime;

    protected override void OnEnable()
    {
        SetLabels();
        base.OnEnable();
    }

    void SetLabels()
    {
        int lastRank = GamePlayer.Instance.LeagueComponent.GetMyLastRank();
        // A last rank at or below the tournament cutoff picks text 10585; any higher rank picks
        // 10584. Either text gets the rank inserted.
        int index = (lastRank <= GlobalConstants.dwLeagueRankForTournament) ? 10585 : 10584;

        Text.text = string.Format(GameData.UITextRepository.Instance.GetText(index), lastRank);
        StartTime.text = GameData.UITextRepository.Instance.GetText(10586);
    }

    public void OnButtonTournament()
    {
        SceneManager.Instance.RequestChangeSceneTournament();
    }
}
