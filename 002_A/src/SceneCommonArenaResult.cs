/*
 * Shows the arena battle result screen. Init first passes the match result to the base class, then
 * fills team names and the per-set win tally, starts the base SetupUI coroutine, picks the visible
 * buttons, plays a win or defeat animation, and shows the screen. Win compares the match winner
 * with the player's side, which is Right when the teams were swapped and Left otherwise. Hero
 * thumbnails come from the player's own team summary. The buttons request the next set replay or
 * return to the arena scene.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Data;

public class SceneCommonArenaResult : SceneBattleResultBase
{
    [SerializeField]
    private UILabel LeftTeamName;

    [SerializeField]
    private UILabel RightTeamName;

    [SerializeField]
    private UILabel LeftVictoryCount;

    [SerializeField]
    private UILabel RightVictoryCount;

    [SerializeField]
    private UILabel SetCount;

    [SerializeField]
    private GameObject BlueBG;

    [SerializeField]
    private GameObject RedBG;

    [SerializeField]
    private GameObject ButtonNext;

    [SerializeField]
    private GameObject ButtonFinish;

    [SerializeField]
    private GameObject ButtonExit;

    /// <summary>
    /// Returns false when there is no summary yet. For example, with TeamSwapped true and Winner
    /// Right, this returns true.
    /// </summary>
    protected override bool Win
    {
        get
        {
            if (battleSummary == null)
                return false;

            var myTeam = GamePlayer.Instance.TeamSwapped ?  TeamSide.Right : TeamSide.Left;
            return battleSummary.Winner == myTeam;
        }
    }

    public void Init(string myTeamName, string enemyTeamName, Battle.MatchResult summary)
    {
        // The base initialisation with the summary runs before Win is read to choose the
        // animation.
        Init(summary);

        SetupArenaUI(myTeamName, enemyTeamName);
        StartCoroutine(SetupUI(null));
        SetupButtons();
        resultAnimator.Play(Win ? "Arena_Win" : "Arena_Defeat");
        Show();
    }

    private void SetupArenaUI(string myTeamName, string enemyTeamName)
    {
        gameObject.SetActive(true);

        LeftTeamName.text = myTeamName;
        RightTeamName.text = enemyTeamName;

        var leftTeamWin = 0;
        var rightTeamWin = 0;
        // Set numbers passed to the arena component are 1-based (i + 1). A set with no stored
        // result counts for neither side. For example, VsSetNo 3 with set 1 won, set 2 lost and
        // set 3 missing gives 1 and 1.
        for (var i = 0; i < GamePlayer.Instance.ArenaComponent.VsSetNo; i++)
        {
            bool win = false;
            if (GamePlayer.Instance.ArenaComponent.TryGetArenaSetResult(i + 1, out win))
            {
                // A won set counts for the left label, which always shows the player's team name.
                if (win)
                    leftTeamWin++;
                else
                    rightTeamWin++;
            }
        }

        LeftVictoryCount.text = leftTeamWin.ToString();
        RightVictoryCount.text = rightTeamWin.ToString();
        // With VsSetNo 3, the label reads "3 SET".
        SetCount.text = string.Format("{0} SET", GamePlayer.Instance.ArenaComponent.VsSetNo);
    }

    /// <summary>
    /// Heroes map in order to children HeroUnit_0, HeroUnit_1, and so on, and killCount is indexed
    /// by the same j. Every thumbnail is drawn as TeamSide.Left even when the teams were swapped.
    /// The best and worst markers light only on the matching index.
    /// </summary>
    protected override void DrawHeroUnits(int bestIndex, int worstIndex, int[] killCount) {
        int j = 0;
        var myTeamSummary = GamePlayer.Instance.TeamSwapped ? battleSummary.RightTeam : battleSummary.LeftTeam;
        foreach (var h in myTeamSummary.Heroes) {
            var u = trHeroes.FindChild("HeroUnit_" + j).gameObject.GetComponent<HeroThumb>();
            if (u != null) {
                var heroSetting = new HeroSetting {
                    HeroId = h.HeroId, 
                    Grade = h.Grade, 
                    Level = h.Level,
                    Condition = h.Condition,
                };
                // Only the skin id comes from the summary; the other skin fields are zero.
                var skinSetting = new SkinSetting(0, h.SkinId, 0, 0, 0);
                heroSetting.Skin = skinSetting;
                u.SetHero(heroSetting, global::HeroThumb.HeroThumbType.Brief, TeamSide.Left, false);
            }
            if (trHeroes.Find("HeroUnit_" + j + "/icon_best")) {
                trHeroes.Find("HeroUnit_" + j + "/icon_best").gameObject.SetActive(j == bestIndex);
            }
            if (trHeroes.Find("HeroUnit_" + j + "/icon_worst")) {
                trHeroes.Find("HeroUnit_" + j + "/icon_worst").gameObject.SetActive(j == worstIndex);
            }
            if (trHeroes.Find("HeroUnit_" + j + "/kill_count")) {
                var spriteIcon = trHeroes.Find("HeroUnit_" + j + "/kill_count").GetComponent<UISprite>();
                spriteIcon.gameObject.SetActive(killCount[j] > 0);
                // A kill count of 2 gives the sprite name "CBT_Icon/KillCount_02". The icon is
                // hidden when the count is 0.
                string name = "CBT_Icon/KillCount_0" + killCount[j];
                NGUIService.SetUISprite ("NewGameUI", name, spriteIcon);
                spriteIcon.MakePixelPerfect(); 
            }
            ++j;
        }
    }

    public void OnClickNext()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_movescene", true);
        // The arena component handles loading the next set replay.
        GamePlayer.Instance.ArenaComponent.RequestNextSetReplay();
    }

    public override void OnClickExit()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
        SceneManager.Instance.ChangeScene("SceneArena");
    }

    /// <summary>
    /// When another set replay remains, Next is shown, Finish is hidden, and Exit appears only
    /// while watching a replay. Otherwise only Finish is shown.
    /// </summary>
    private void SetupButtons()
    {
        var canWatchNextSet = GamePlayer.Instance.ArenaComponent.NeedToWathNextSetReplay();
        var isReplay = GamePlayer.Instance.ArenaComponent.IsReplay;

        if (canWatchNextSet)
        {
            ButtonFinish.SetActive(false);
            ButtonNext.SetActive(true);
            ButtonExit.SetActive(isReplay);
        }
        else
        {
            ButtonFinish.SetActive(true);
            ButtonNext.SetActive(false);
            ButtonExit.SetActive(false);
        }
    }

    /// <summary>
    /// Blocked touches are ignored. After base back handling, a win also plays the closing win
    /// animation.
    /// </summary>
    public override void OnTouchBack()
    {
        if (bTouchBlocked)
            return;

        base.OnTouchBack();
        if (Win)
            resultAnimator.Play("Arena_Win_end");
    }
}
