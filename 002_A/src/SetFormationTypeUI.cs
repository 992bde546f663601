/*
 * A formation-type selector for one match type. Init stores the match type, reads that type's
 * formation from the player's team component and lights the matching button pair. OnClickFormation
 * clears every button and selects the one that was touched. In normal play, it changes the
 * formation, sends a team update and shows network loading. While the "combatsetup_hardcode"
 * tutorial meta is active, it matches by name and changes the formation only locally, backing up
 * the previous one first. FormationChanged and FormationLevelUpMessage bring the buttons back in
 * line with mFormation.
 */
using System;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class SetFormationTypeUI : MonoBehaviour
{
    [SerializeField]
    FormationSetButton[] FormationButtons;

    FormationTypes mFormation;
    MatchTypes mMatchType;

    /// <summary>
    /// Marked Serializable so each formation's selected and unselected objects can be set up in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class FormationSetButton
    {
        public FormationTypes formationType;
        public GameObject SelectedButton;
        public GameObject UnselectedButton;

        /// <summary>
        /// Exactly one of the pair is visible, and both objects must be assigned.
        /// </summary>
        public void SetSelected(bool selected)
        {
            SelectedButton.SetActive(selected);
            UnselectedButton.SetActive(!selected);
        }

        /// <summary>
        /// This compares names instead of references, so an object that only shares the button's
        /// name also matches, such as a copy made for a tutorial highlight.
        /// </summary>
        public bool IsSelectedTutorial(GameObject obj)
        {
            if (obj && SelectedButton && UnselectedButton)
            {
                if (obj.name.Equals(SelectedButton.name) || obj.name.Equals(UnselectedButton.name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This compares references, so only the actual button objects match.
        /// </summary>
        public bool IsSelected(GameObject obj)
        {
            if (obj == null)
                return false;

            if (obj == SelectedButton || obj == UnselectedButton)
                return true;

            return false;
        }
    }

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(FormationLevelUpMessage), HandleFormationLevelUp);
    }
    private void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(FormationLevelUpMessage), HandleFormationLevelUp);
        }
    }

    public void Init(MatchTypes matchType)
    {
        mMatchType = matchType;        
        mFormation = GamePlayer.Instance.TeamComponent.GetFormationType(matchType);
        SetButtons();
    }

    public void FormationChanged(MatchTypes matchType)
    {
        // Changes to other match types are ignored.
        if (matchType == mMatchType)
        {
            mFormation = GamePlayer.Instance.TeamComponent.GetFormationType(mMatchType);
            SetButtons();
        }
    }

    void SetButtons()
    {
        foreach(var button in FormationButtons)
        {
            button.SetSelected(button.formationType == mFormation);
        }
    }

    public void OnClickFormation()
    {
        if (UICamera.currentTouch == null || UICamera.currentTouch.current == null)
            return;

        foreach(var button in FormationButtons)
        {
            // Every button is cleared first. If the touched object matches none, no button stays
            // selected and mFormation is unchanged.
            button.SetSelected(false);
        }

        //튜토리얼 설정
        if (TutorialManager.Instance.IsMetaActive("combatsetup_hardcode"))
        {
            foreach (var button in FormationButtons)
            {
                if (button.IsSelectedTutorial(UICamera.currentTouch.current))
                {
                    button.SetSelected(true);
                    OnChangeFormationTutorial(button.formationType);
                    break;
                }
            }
        }
        else
        {
            foreach (var button in FormationButtons)
            {
                if (button.IsSelected(UICamera.currentTouch.current))
                {
                    button.SetSelected(true);
                    OnChangeFormation(button.formationType);
                    break;
                }
            }
        }
        
    }


    void OnChangeFormation(FormationTypes formation)
    {
        // Clicking the current formation again sends nothing.
        if (mFormation != formation)
        {
            mFormation = formation;

            GamePlayer.Instance.TeamComponent.ChangeFormationType(mMatchType, formation);

            // The update sends the current hero indexes along with the new formation. The network
            // loading indicator covers the wait for the reply.
            int[] team_index = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(mMatchType);
            SendManager.SendTeamUpdate(mMatchType, team_index, (int)formation);

            SceneManager.Instance.ShowNetLoading(true, true, string.Empty);
        }
    }

    void OnChangeFormationTutorial(FormationTypes formation)
    {
        if (mFormation != formation)
        {
            //현재 편성을 백업
            GamePlayer.Instance.TeamComponent.BackupFormationForTutorial = mFormation;

            mFormation = formation;
            GamePlayer.Instance.TeamComponent.ChangeFormationType(mMatchType, formation);
        }
    }

    bool HandleFormationLevelUp(BaseMessage msg)
    {
        FormationLevelUpMessage fMsg = msg as FormationLevelUpMessage;
        if (fMsg != null)
        {
            // This only re-applies the stored mFormation without reading it from the player again.
            // Other message types return false.
            SetButtons();
            return true;
        }
        return false;
    }
}
