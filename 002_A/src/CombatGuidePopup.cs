/*
 * Shows a guide balloon for one of three situations (PvE setup, League setup or PvE result),
 * filling a description label and an OK-button caption from UI text ids picked by the enum value
 * it receives. Each Init method sets one of the three type fields and resets the other two to
 * None. SaveBattlepower and ProcessGoToTarget test those fields in the same order, so the field
 * set by the latest Init decides what happens. OK opens the matching team or analysis screen, and
 * Cancel stores the current team battle power as client data. Both buttons then close the popup by
 * sending a refresh message and deactivating the object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Data;
using DG.Tweening;

public class CombatGuidePopup : MonoBehaviour
{
    /// <summary>
    /// Optional scale tween on the text. OnEnable replays it each time the popup is shown.
    /// </summary>
    [SerializeField] TweenScale TextTween = null;

    [SerializeField] GameObject BalloonBgUpside = null;
    [SerializeField] GameObject BalloonBgDownside = null;
    [SerializeField] UILabel DescText = null;
    [SerializeField] TypewriterEffect DescTypeEffect = null;
    [SerializeField] UILabel ButtonOKText = null;
    [SerializeField] GameObject ButtonOKObj = null;
    [SerializeField] GameObject ButtonCancelObj = null;

    /// <summary>
    /// The three type fields below are all None until an Init method runs. After one runs, at most
    /// the one it set is non-None, which lets the button handlers tell the modes apart.
    /// </summary>
    CombatGuideUtility.LeagueSetupGuideTargetType LeagueSetupType = CombatGuideUtility.LeagueSetupGuideTargetType.None;
    CombatGuideUtility.PvESetupGuideTargetType PvESetupType = CombatGuideUtility.PvESetupGuideTargetType.None;
    CombatGuideUtility.PvEResultGuideTargetType PvEResultType = CombatGuideUtility.PvEResultGuideTargetType.None;
    /// <summary>
    /// Set only by InitLeagueSetup and read only in the League branch of ProcessGoToTarget, so a
    /// value left over from an earlier League call is never used in the PvE modes.
    /// </summary>
    int OpponentId = 0;

	/// <summary>
	/// Runs whenever the object becomes active, including after ClosePopup hid it and it is shown
	/// again. The null check lets a prefab leave the tween unassigned.
	/// </summary>
	void OnEnable()
	{
        if (TextTween != null)
        {
            // Rewinding first makes a tween that already finished on the previous showing play
            // again from its first frame instead of staying at its end.
            TextTween.ResetToBeginning();
            TextTween.PlayForward();
        }
	}

    #region Init
    /// <summary>
    /// Sets up the PvE-setup mode. Unlike the other two Init methods, it reveals the description
    /// through a delayed coroutine rather than by enabling the typewriter at once.
    /// </summary>
    public void InitPvESetup(CombatGuideUtility.PvESetupGuideTargetType type)
    {
        LeagueSetupType = CombatGuideUtility.LeagueSetupGuideTargetType.None;
        PvESetupType = type;
        PvEResultType = CombatGuideUtility.PvEResultGuideTargetType.None;

        // PvE setup uses the upper balloon background and League setup uses the lower one.
        // InitPvEResult touches neither, so it keeps whatever the previous Init or the prefab left
        // active.
        BalloonBgUpside.SetActive(true);
        BalloonBgDownside.SetActive(false);

        SetDescText(PvESetupType);
        SetButtonOKText(PvESetupType);

        // StartCoroutine needs this game object to be active already, because Unity does not start
        // coroutines on an inactive object. The coroutine also uses DescTypeEffect without a null
        // check, so it must be assigned for this mode.
        StartCoroutine(DelayGuideTypeEffect(0.5f));
    }

    /// <summary>
    /// Maps each PvE-setup value to a text id in the 1001xx range. None, or any value not listed,
    /// leaves the label showing its previous text.
    /// </summary>
    void SetDescText(CombatGuideUtility.PvESetupGuideTargetType type)
    {
        switch (type)
        {
            case CombatGuideUtility.PvESetupGuideTargetType.CardNotSet:
                DescText.text = GameData.UITextRepository.Instance.GetText(100110);
                break;
            case CombatGuideUtility.PvESetupGuideTargetType.FormationUpgradeRemain:
                DescText.text = GameData.UITextRepository.Instance.GetText(100111);
                break;
            case CombatGuideUtility.PvESetupGuideTargetType.LowestConditionExist:
                DescText.text = GameData.UITextRepository.Instance.GetText(100112);
                break;
            case CombatGuideUtility.PvESetupGuideTargetType.UnequipSlotFound:
                DescText.text = GameData.UITextRepository.Instance.GetText(100113);
                break;
            case CombatGuideUtility.PvESetupGuideTargetType.NotMatchAttackType:
                DescText.text = GameData.UITextRepository.Instance.GetText(100114);
                break;
            case CombatGuideUtility.PvESetupGuideTargetType.HeroGradeUpNotice:
                DescText.text = GameData.UITextRepository.Instance.GetText(100115);
                break;
            case CombatGuideUtility.PvESetupGuideTargetType.TooManyTargeting:
                DescText.text = GameData.UITextRepository.Instance.GetText(100116);
                break;
            case CombatGuideUtility.PvESetupGuideTargetType.EnchantZeroFound:
                DescText.text = GameData.UITextRepository.Instance.GetText(100117);
                break;
            case CombatGuideUtility.PvESetupGuideTargetType.CanMakeRune:
                DescText.text = GameData.UITextRepository.Instance.GetText(100118);
                break;
        }
    }

    /// <summary>
    /// Both buttons are reactivated on every call, so neither stays hidden from an earlier use.
    /// CardNotSet and TooManyTargeting get caption 100140, and the other listed values get 100141.
    /// An unlisted value keeps the old caption.
    /// </summary>
    void SetButtonOKText(CombatGuideUtility.PvESetupGuideTargetType type)
    {
        ButtonOKObj.SetActive(true);
        ButtonCancelObj.SetActive(true);

        switch (type)
        {
            case CombatGuideUtility.PvESetupGuideTargetType.FormationUpgradeRemain:
            case CombatGuideUtility.PvESetupGuideTargetType.LowestConditionExist:
            case CombatGuideUtility.PvESetupGuideTargetType.UnequipSlotFound:
            case CombatGuideUtility.PvESetupGuideTargetType.NotMatchAttackType:
            case CombatGuideUtility.PvESetupGuideTargetType.HeroGradeUpNotice:
            case CombatGuideUtility.PvESetupGuideTargetType.EnchantZeroFound:
            case CombatGuideUtility.PvESetupGuideTargetType.CanMakeRune:
                ButtonOKText.text = GameData.UITextRepository.Instance.GetText(100141);
                break;

            case CombatGuideUtility.PvESetupGuideTargetType.CardNotSet:
            case CombatGuideUtility.PvESetupGuideTargetType.TooManyTargeting:
                ButtonOKText.text = GameData.UITextRepository.Instance.GetText(100140);
                break;
        }
    }

    /// <summary>
    /// Sets up the League-setup mode and keeps opponentId for the analysis popup that
    /// ProcessGoToTarget may open later.
    /// </summary>
    public void InitLeagueSetup(CombatGuideUtility.LeagueSetupGuideTargetType type, int opponentId)
    {
        LeagueSetupType = type;
        PvESetupType = CombatGuideUtility.PvESetupGuideTargetType.None;
        PvEResultType = CombatGuideUtility.PvEResultGuideTargetType.None;
        OpponentId = opponentId;

        BalloonBgUpside.SetActive(false);
        BalloonBgDownside.SetActive(true);

        SetDescText(LeagueSetupType);
        SetButtonOKText(LeagueSetupType);

        // Here the typewriter is enabled right away, with no delay and no input block. The null
        // check makes the effect optional in this mode.
        if (DescTypeEffect != null)
            DescTypeEffect.enabled = true;
    }

    /// <summary>
    /// League texts use ids in the 1011xx range. Most of them share their last three digits with
    /// the PvE-setup entries for the same condition; for example, FormationUpgradeRemain is 100111
    /// in PvE and 101111 in League.
    /// </summary>
    void SetDescText(CombatGuideUtility.LeagueSetupGuideTargetType type)
    {
        switch (type)
        {
            case CombatGuideUtility.LeagueSetupGuideTargetType.Win1Lose1:
                DescText.text = GameData.UITextRepository.Instance.GetText(101121);
                break;
            case CombatGuideUtility.LeagueSetupGuideTargetType.TooManyTargeting:
                DescText.text = GameData.UITextRepository.Instance.GetText(101116);
                break;
            case CombatGuideUtility.LeagueSetupGuideTargetType.FormationUpgradeRemain:
                DescText.text = GameData.UITextRepository.Instance.GetText(101111);
                break;
            case CombatGuideUtility.LeagueSetupGuideTargetType.LowestConditionExist:
                DescText.text = GameData.UITextRepository.Instance.GetText(101112);
                break;
            case CombatGuideUtility.LeagueSetupGuideTargetType.UnequipSlotFound:
                DescText.text = GameData.UITextRepository.Instance.GetText(101113);
                break;
            case CombatGuideUtility.LeagueSetupGuideTargetType.NotMatchAttackType:
                DescText.text = GameData.UITextRepository.Instance.GetText(101114);
                break;
            case CombatGuideUtility.LeagueSetupGuideTargetType.HeroGradeUpNotice:
                DescText.text = GameData.UITextRepository.Instance.GetText(101115);
                break;
            case CombatGuideUtility.LeagueSetupGuideTargetType.CardNotSet:
                DescText.text = GameData.UITextRepository.Instance.GetText(101122);
                break;
            case CombatGuideUtility.LeagueSetupGuideTargetType.TargetingNotSet:
                DescText.text = GameData.UITextRepository.Instance.GetText(101123);
                break;
            case CombatGuideUtility.LeagueSetupGuideTargetType.EnchantZeroFound:
                DescText.text = GameData.UITextRepository.Instance.GetText(101117);
                break;
            case CombatGuideUtility.LeagueSetupGuideTargetType.CanMakeRune:
                DescText.text = GameData.UITextRepository.Instance.GetText(101118);
                break;
        }
    }

    /// <summary>
    /// The 100140 group here is the set for which ProcessGoToTarget opens either the analysis popup
    /// or nothing. The 100141 group is the set that opens the team management popup, so keep the
    /// two switches in step when adding a value.
    /// </summary>
    void SetButtonOKText(CombatGuideUtility.LeagueSetupGuideTargetType type)
    {
        ButtonOKObj.SetActive(true);
        ButtonCancelObj.SetActive(true);

        switch (type)
        {
            case CombatGuideUtility.LeagueSetupGuideTargetType.Win1Lose1:
            case CombatGuideUtility.LeagueSetupGuideTargetType.TooManyTargeting:
            case CombatGuideUtility.LeagueSetupGuideTargetType.CardNotSet:
            case CombatGuideUtility.LeagueSetupGuideTargetType.TargetingNotSet:
                ButtonOKText.text = GameData.UITextRepository.Instance.GetText(100140);
                break;

            case CombatGuideUtility.LeagueSetupGuideTargetType.FormationUpgradeRemain:
            case CombatGuideUtility.LeagueSetupGuideTargetType.LowestConditionExist:
            case CombatGuideUtility.LeagueSetupGuideTargetType.UnequipSlotFound:
            case CombatGuideUtility.LeagueSetupGuideTargetType.NotMatchAttackType:
            case CombatGuideUtility.LeagueSetupGuideTargetType.HeroGradeUpNotice:
            case CombatGuideUtility.LeagueSetupGuideTargetType.EnchantZeroFound:
            case CombatGuideUtility.LeagueSetupGuideTargetType.CanMakeRune:
                ButtonOKText.text = GameData.UITextRepository.Instance.GetText(100141);
                break;
        }
    }

    /// <summary>
    /// Sets up the PvE-result mode. It leaves the balloon backgrounds as they were and does not
    /// reset OpponentId, since this mode never reads it.
    /// </summary>
    public void InitPvEResult(CombatGuideUtility.PvEResultGuideTargetType type)
    {
        LeagueSetupType = CombatGuideUtility.LeagueSetupGuideTargetType.None;
        PvESetupType = CombatGuideUtility.PvESetupGuideTargetType.None;
        PvEResultType = type;

        SetDescText(PvEResultType);
        SetButtonOKText(PvEResultType);

        if (DescTypeEffect != null)
            DescTypeEffect.enabled = true;
    }

    /// <summary>
    /// Result texts use ids in the 1021xx range. DieTooFast and the three enemy-skill values exist
    /// only in this mode.
    /// </summary>
    void SetDescText(CombatGuideUtility.PvEResultGuideTargetType type)
    {
        switch (type)
        {
            case CombatGuideUtility.PvEResultGuideTargetType.CardNotUsed:
                DescText.text = GameData.UITextRepository.Instance.GetText(102124);
                break;
            case CombatGuideUtility.PvEResultGuideTargetType.TargetingNotUsed:
                DescText.text = GameData.UITextRepository.Instance.GetText(102125);
                break;
            case CombatGuideUtility.PvEResultGuideTargetType.FormationUpgradeRemain:
                DescText.text = GameData.UITextRepository.Instance.GetText(102111);
                break;
            case CombatGuideUtility.PvEResultGuideTargetType.LowestConditionExist:
                DescText.text = GameData.UITextRepository.Instance.GetText(102112);
                break;
            case CombatGuideUtility.PvEResultGuideTargetType.UnequipSlotFound:
                DescText.text = GameData.UITextRepository.Instance.GetText(102113);
                break;
            case CombatGuideUtility.PvEResultGuideTargetType.NotMatchAttackType:
                DescText.text = GameData.UITextRepository.Instance.GetText(102114);
                break;
            case CombatGuideUtility.PvEResultGuideTargetType.HeroGradeUpNotice:
                DescText.text = GameData.UITextRepository.Instance.GetText(102115);
                break;
            case CombatGuideUtility.PvEResultGuideTargetType.DieTooFast:
                DescText.text = GameData.UITextRepository.Instance.GetText(102126);
                break;
            case CombatGuideUtility.PvEResultGuideTargetType.EnemyDefenceSkillExist:
                DescText.text = GameData.UITextRepository.Instance.GetText(102127);
                break;
            case CombatGuideUtility.PvEResultGuideTargetType.EnemySummonSkillExist:
                DescText.text = GameData.UITextRepository.Instance.GetText(102128);
                break;
            case CombatGuideUtility.PvEResultGuideTargetType.EnemyThornSkillExist:
                DescText.text = GameData.UITextRepository.Instance.GetText(102129);
                break;
            case CombatGuideUtility.PvEResultGuideTargetType.EnchantZeroFound:
                DescText.text = GameData.UITextRepository.Instance.GetText(102117);
                break;
            case CombatGuideUtility.PvEResultGuideTargetType.CanMakeRune:
                DescText.text = GameData.UITextRepository.Instance.GetText(102118);
                break;
        }
    }

    /// <summary>
    /// The values in the 100142 group lead only to reopening the explore setup popup. The values in
    /// the 100141 group also open the team management popup on top of it, as the last switch in
    /// ProcessGoToTarget does.
    /// </summary>
    void SetButtonOKText(CombatGuideUtility.PvEResultGuideTargetType type)
    {
        ButtonOKObj.SetActive(true);
        ButtonCancelObj.SetActive(true);

        switch (type)
        {
            case CombatGuideUtility.PvEResultGuideTargetType.CardNotUsed:
            case CombatGuideUtility.PvEResultGuideTargetType.TargetingNotUsed:
            case CombatGuideUtility.PvEResultGuideTargetType.DieTooFast:
            case CombatGuideUtility.PvEResultGuideTargetType.EnemyDefenceSkillExist:
            case CombatGuideUtility.PvEResultGuideTargetType.EnemyThornSkillExist:
            case CombatGuideUtility.PvEResultGuideTargetType.EnemySummonSkillExist:
                ButtonOKText.text = GameData.UITextRepository.Instance.GetText(100142);
                break;

            case CombatGuideUtility.PvEResultGuideTargetType.FormationUpgradeRemain:
            case CombatGuideUtility.PvEResultGuideTargetType.LowestConditionExist:
            case CombatGuideUtility.PvEResultGuideTargetType.UnequipSlotFound:
            case CombatGuideUtility.PvEResultGuideTargetType.NotMatchAttackType:
            case CombatGuideUtility.PvEResultGuideTargetType.HeroGradeUpNotice:
            case CombatGuideUtility.PvEResultGuideTargetType.EnchantZeroFound:
            case CombatGuideUtility.PvEResultGuideTargetType.CanMakeRune:
                ButtonOKText.text = GameData.UITextRepository.Instance.GetText(100141);
                break;
        }
    }
    #endregion

    /// <summary>
    /// Navigation runs before ClosePopup, so any popups it opens are already requested when the
    /// refresh message is sent and this object is deactivated.
    /// </summary>
    public void OnClickOKButton()
    {
        ProcessGoToTarget();
        ClosePopup();
    }

    /// <summary>
    /// Cancel does not navigate. It records the current battle power under the mode's key and then
    /// closes.
    /// </summary>
    public void OkClickCancelButton()
    {
        SaveBattlepower();
        ClosePopup();
    }

    /// <summary>
    /// Only the first non-None field in this order is handled. Both PvE modes write the same key,
    /// "Guide_PvE". For example, a PvE team power of 12345 is stored as the string "12345". If no
    /// Init has run, all fields are None and nothing is stored.
    /// </summary>
    void SaveBattlepower()
    {
        if (PvESetupType != CombatGuideUtility.PvESetupGuideTargetType.None)
        {
            int power = GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(MatchTypes.PvE);
            GamePlayer.Instance.SetClientStringData("Guide_PvE", power.ToString(), true);
        }
        else if (LeagueSetupType != CombatGuideUtility.LeagueSetupGuideTargetType.None)
        {
            int power = GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(MatchTypes.League);
            GamePlayer.Instance.SetClientStringData("Guide_League", power.ToString(), true);
        }
        else if (PvEResultType != CombatGuideUtility.PvEResultGuideTargetType.None)
        {
            int power = GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(MatchTypes.PvE);
            GamePlayer.Instance.SetClientStringData("Guide_PvE", power.ToString(), true);
        }
    }

    /// <summary>
    /// Chooses a destination from whichever type field is set, checking in the same order as
    /// SaveBattlepower. With all fields None it does nothing, and ClosePopup still runs afterwards.
    /// </summary>
    void ProcessGoToTarget()
    {
        if (PvESetupType != CombatGuideUtility.PvESetupGuideTargetType.None)
        {
            switch (PvESetupType)
            {
                case CombatGuideUtility.PvESetupGuideTargetType.FormationUpgradeRemain:
                    // FormationUpgradeRemain is the only case that passes 1 as the second
                    // argument. Every other navigating case in this method passes 0.
                    SceneManager.Instance.ShowTeamManagePopup(MatchTypes.PvE, 1);
                    break;
                // These two cases deliberately fall through to nothing, so OK only closes the
                // popup.
                case CombatGuideUtility.PvESetupGuideTargetType.CardNotSet:
                case CombatGuideUtility.PvESetupGuideTargetType.TooManyTargeting:
                    break;
                // Catches every PvE-setup value not named above, including values added to the
                // enum later.
                default:
                    SceneManager.Instance.ShowTeamManagePopup(MatchTypes.PvE, 0);
                    break;
            }
        }
        else if (LeagueSetupType != CombatGuideUtility.LeagueSetupGuideTargetType.None)
        {
            switch (LeagueSetupType)
            {
                case CombatGuideUtility.LeagueSetupGuideTargetType.TooManyTargeting:
                case CombatGuideUtility.LeagueSetupGuideTargetType.TargetingNotSet:
                    // Opens the team analysis for the opponent stored by InitLeagueSetup.
                    // TooManyTargeting and TargetingNotSet are the only cases that lead here.
                    SceneManager.Instance.ShowTeamAnalysisPopup(MatchTypes.League, OpponentId, false);
                    break;
                // These two League cases only close the popup. Any League value not listed in this
                // switch also does nothing.
                case CombatGuideUtility.LeagueSetupGuideTargetType.Win1Lose1:
                case CombatGuideUtility.LeagueSetupGuideTargetType.CardNotSet:
                    break;
                case CombatGuideUtility.LeagueSetupGuideTargetType.FormationUpgradeRemain:
                    SceneManager.Instance.ShowTeamManagePopup(MatchTypes.League, 1);
                    break;
                case CombatGuideUtility.LeagueSetupGuideTargetType.LowestConditionExist:
                case CombatGuideUtility.LeagueSetupGuideTargetType.UnequipSlotFound:
                case CombatGuideUtility.LeagueSetupGuideTargetType.NotMatchAttackType:
                case CombatGuideUtility.LeagueSetupGuideTargetType.HeroGradeUpNotice:
                case CombatGuideUtility.LeagueSetupGuideTargetType.EnchantZeroFound:
                case CombatGuideUtility.LeagueSetupGuideTargetType.CanMakeRune:
                    SceneManager.Instance.ShowTeamManagePopup(MatchTypes.League, 0);
                    break;
            }
        }
        else if (PvEResultType != CombatGuideUtility.PvEResultGuideTargetType.None)
        {
            // In result mode the explore setup popup is always reopened for the selected stage
            // first, whatever the value. The callback initialises it and turns on auto play only
            // when the PvE repeat count is positive.
            CommonUIManager.Instance.ShowTopAccountPanel();
            SceneManager.Instance.ShowPopup<CombatSetup_Explore>(PopupType.TeamCompareExplore, (popup) =>
            {
                popup.Init(GamePlayer.Instance.selectedStage);
                if(GamePlayer.Instance.PVEComponent.RepeatCount > 0)
                {
                    popup.SetAuto();
                }
            }, false);
            // Only these seven values also open the team management popup. CardNotUsed,
            // TargetingNotUsed, DieTooFast and the enemy-skill values stop at the setup popup.
            switch (PvEResultType)
            {
                case CombatGuideUtility.PvEResultGuideTargetType.FormationUpgradeRemain:
                case CombatGuideUtility.PvEResultGuideTargetType.LowestConditionExist:
                case CombatGuideUtility.PvEResultGuideTargetType.UnequipSlotFound:
                case CombatGuideUtility.PvEResultGuideTargetType.NotMatchAttackType:
                case CombatGuideUtility.PvEResultGuideTargetType.HeroGradeUpNotice:
                case CombatGuideUtility.PvEResultGuideTargetType.EnchantZeroFound:
                case CombatGuideUtility.PvEResultGuideTargetType.CanMakeRune:
                    SceneManager.Instance.ShowTeamManagePopup(MatchTypes.PvE, 0);
                    break;
            }
        }
    }

    /// <summary>
    /// The refresh message is sent before the object is deactivated, so listeners update their
    /// guide button while this popup still counts as open.
    /// </summary>
    void ClosePopup()
    {
        MessagingSystem.Instance.TriggerMessage(new RefreshGuideButtonMessage());
        gameObject.SetActive(false);
    }

	/// <summary>
	/// Hides the typewriter for delay seconds and then restarts it from the beginning. The UI is
	/// blocked for 0.1 s longer than the wait, so a delay of 0.5 blocks input for 0.6 s, which
	/// covers the moment typing restarts.
	/// </summary>
	IEnumerator DelayGuideTypeEffect(float delay)
	{
        SceneManager.Instance.BlockUIInteraction(delay + 0.1f);
        // Both the object and the component are turned off, so during the wait no text is visible
        // and none is being typed.
        DescTypeEffect.gameObject.SetActive(false);
        DescTypeEffect.enabled = false;
		yield return new WaitForSeconds(delay);
        DescTypeEffect.gameObject.SetActive(true);
        DescTypeEffect.enabled = true;
        // Restarting after re-enabling makes the description type out from its first character
        // rather than resuming midway.
        DescTypeEffect.ResetToBeginning();
	}
}
