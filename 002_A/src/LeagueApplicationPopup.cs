/*
 * A league sign-up popup. Show resets it to the unstamped state with the grade-1 league's icon and
 * name. Pressing apply stamps it, and one second later the popup closes and sends the join and
 * league-info requests to the server.
 */
using Assets.GameClient.Script.Base;
using UnityEngine;
using System.Collections;

public class LeagueApplicationPopup : PanelBase
{
    [SerializeField]
    private UILabel Greeting;
    [SerializeField]
    private UISprite LeagueIcon;
    [SerializeField]
    private UILabel LeagueName;
    [SerializeField]
    private UILabel Reward_Text;
    [SerializeField]
    private GameObject Stamp;
    [SerializeField]
    private Collider ButtonCollider;

    [SerializeField]
    private string OpenSoundName = string.Empty;
    [SerializeField]
    private string StampSoundName = string.Empty;


    public override void Show()
    {
        ShowStamp(false);
        
        SetLeague();
        SetTexts();

        // Re-enabled on every Show because OnClickApply turns the collider off.
        SetButtonCollider(true);

        base.Show();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        SoundEffectManager.Instance.PlayClip(OpenSoundName, true);
    }

    private void ShowStamp(bool bShow)
    {
        if (Stamp)
        {
            Stamp.SetActive(bShow);

            SoundEffectManager.Instance.PlayClip(StampSoundName, true);
        }
    }

    private void SetLeague()
    {
        // Always shows the row for grade 1, whatever the player's current grade is.
        LeagueGradeCSV beginnerLeague = A.LeagueGradeRepository.Instance.Find(1);
        NGUIService.SetLeagueGradeIcon(LeagueIcon, 1, "NewGameUI", "CBT_Icon");
        LeagueName.text = beginnerLeague.league_name;
    }

    private void SetTexts() 
    {
        Greeting.text = GameData.UITextRepository.Instance.GetText((int)TextKey.LEAGUE_APPLICATION_GREETING);
        Reward_Text.text = GameData.UITextRepository.Instance.GetText((int)TextKey.LEAGUE_APPLICATION_REWARD);
    }

    public void OnClickApply()
    {
        // The collider is disabled first, so another click during the one-second wait can't start
        // a second coroutine and send the requests twice.
        SetButtonCollider(false);
        ShowStamp(true);
        StartCoroutine(SendLater());
    }

    IEnumerator SendLater()
    {
        // WaitForSeconds runs on scaled time; the pause lets the stamp stay visible before the
        // popup closes.
        yield return new WaitForSeconds(1);

        Hide();
        SceneManager.Instance.ShowNetLoading(true, false);
        SendManager.SendLeagueStartJoin();
        SendManager.SendLeagueInfo();
        
    }

    private void SetButtonCollider(bool bEnable)
    {
        ButtonCollider.enabled = bEnable;
    }
}
