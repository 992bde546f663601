/*
 * Pause popup for arena battles, which resumes the battle, returns to the arena scene or asks the
 * arena component for the next set's replay.
 */
using UnityEngine;

// 아레나 이벤트 팝업
public class BattleArenaPopup : PanelBase
{
    [SerializeField] GameObject GoNextButton = null;
    [SerializeField] SceneBattle Parent;

    protected override void OnEnable()
    {
        base.OnEnable();

        if(GoNextButton)
        {
            // The next button appears only when the arena component reports another set replay to
            // watch.
            GoNextButton.SetActive(GamePlayer.Instance.ArenaComponent.NeedToWathNextSetReplay());
        }
    }
    protected override void OnBackButtonPressed()
    {
        ContinuePlay();
    }

    public void ContinuePlay()
    {
        // 전투 재개하기

        if(Parent)
        {
            Parent.ResumeGame();
        }

        Hide();
    }

    public void GoBack()
    {
        // 메인 메뉴로 돌아가기

        SceneManager.Instance.ChangeScene("SceneArena");
    }

    public void GoNext()
    {
        // 아레나 다음 세트 처리해주기
        GamePlayer.Instance.ArenaComponent.RequestNextSetReplay();
    }
}
