/*
 * Player unit for the betting screen, built on TournamentPlayerUnit. It adds the expected reward
 * for the player's result, marks for a winner or second-place vote, and a collider that allows
 * selection. Init always leaves both vote marks off and selection disabled, so callers turn them
 * on afterwards with SetSelected and EnableSelection.
 */
using UnityEngine;
using VALMEBEX.GameLogic;
using A;
using Assets.GameClient.Script.Base;

public class TournamentPlayerBetUnit : TournamentPlayerUnit
{
    [SerializeField]
    GameObject RewardInfoStatic;
    [SerializeField]
    UIWidget Icon;
    [SerializeField]
    UILabel Reward;

    [SerializeField]
    GameObject VotedForWinner;
    [SerializeField]
    GameObject VotedForSecond;

    [SerializeField]
    BoxCollider BetUnitCollider;

    int playerIdx;

    public void Init(int tournamentPlayerIdx, bool showReward, TournamentPlayerResult result = TournamentPlayerResult.NotFinished)
    {
        base.Init(tournamentPlayerIdx, result);
        playerIdx = tournamentPlayerIdx;

        base.Init(tournamentPlayerIdx, result);
        // The reward widgets appear only once the result is known.
        RewardInfoStatic.SetActive( result != TournamentPlayerResult.NotFinished );
        Icon.gameObject.SetActive(result != TournamentPlayerResult.NotFinished);
        Reward.gameObject.SetActive(result != TournamentPlayerResult.NotFinished);

        // These replace the marks the base set, showing them only when showReward is true.
        Win.SetActive(showReward && result == TournamentPlayerResult.Win);
        Lose.SetActive(showReward && result == TournamentPlayerResult.Lose);

		// The reward is looked up by player index, league grade and the result's integer value.
		// The text is left as it was when nothing is found.
		TournamentExpectCsv TournamentReward = A._J_TournamentExpectCsvRepositories.instance.FindExpect(tournamentPlayerIdx, GamePlayer.Instance.LeagueComponent.currentGrade, (int)result);
        if (TournamentReward != null)
        {
            Reward.text = TournamentReward.Reward_Amount.ToString("N0");
        }
          
        Vector3 iconPos = Icon.transform.localPosition;
        // The icon sits the label's width to the left of the label: a label at x 120 with width 80
        // puts the icon at 40.
        Icon.transform.localPosition = new Vector3(Reward.transform.localPosition.x - Reward.width, iconPos.y, iconPos.z);
        
        // Unlike the base, which shows the rank for any player, this shows it only while the
        // result is NotFinished.
        PlayerRank.gameObject.SetActive(result == TournamentPlayerResult.NotFinished);

        VotedForWinner.SetActive(false);
        VotedForSecond.SetActive(false);
        EnableSelection(false);
    }

    public void SetSelected(int selectionType)
    {
        // A value of 1 marks the winner vote and 2 marks the second-place vote; any other value
        // clears both.
        VotedForWinner.SetActive(selectionType == 1);
        VotedForSecond.SetActive(selectionType == 2);
    }

    public void EnableSelection(bool enable)
    {
        BetUnitCollider.enabled = enable;
    }

    public void OnClickBetUnit()
    {
        // The second argument is always 0 from this unit.
        MessagingSystem.Instance.TriggerMessage(new TournamentBetSelectMessage(playerIdx, 0));
    }
}
