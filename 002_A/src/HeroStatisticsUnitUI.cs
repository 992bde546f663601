/*
 * Renders one hero's row in the hero statistics list and turns horizontal drags on the row into
 * page changes. The list owner calls Init with the current page and a hero index. Init looks up
 * the hero's history, or builds an empty one, sets the thumbnail, and fills the labels for that
 * page. It highlights values that equal the recorded maximum of their category. A click requests
 * that hero's detailed statistics, and drags reach the list owner through the static
 * heroStatisticsHandler, which must be set before drags can change pages.
 */
using UnityEngine;

public class HeroStatisticsUnitUI : MonoBehaviour
{
    // 현재 페이지에 따라서
    [SerializeField] private GameObject Page1;
    /// <summary>
    /// Only one of Page1 and Page23 is active at a time; Init picks by whether the page is 1.
    /// </summary>
    [SerializeField] private GameObject Page23;

    [SerializeField] private HeroThumb Thumb;

    [SerializeField] private UILabel SetCount;
    [SerializeField] private UILabel SurviveCount;
    [SerializeField] private UILabel SurviveRate;
    [SerializeField] private UILabel BestCount;
    [SerializeField] private UILabel KillCount;
    // 22.03.30 [UnitStatistics - 개인 스탯에 첫 킬, 펜타킬 추가]
    [SerializeField] private UILabel FirstKillCount;
    [SerializeField] private UILabel PentaKillCount;

    /// <summary>
    /// Must hold at least five labels, because pages 2 and 3 write indices 0 to 4: attack values on
    /// page 2 and defence values on page 3.
    /// </summary>
    [SerializeField] private UILabel[] Page23Statistics;

    // Drag시에 페이지를 변환하는데, 모든 가용 객체에서 Drag 이벤트가 온전히 작동하지 않는 문제가 잇으므로,
    // 이벤트 컨트롤 상태를 변수로 파악하도록 하여, Drag의 시작에 눌렸을 시 && 그 끝에서 Drag할 시에 조작할 수 있도록 함.
    private bool onPressed = false;

    /// <summary>
    /// Static so every unit reaches the same list owner; while it is null, both drag handlers
    /// return early and never change pages.
    /// </summary>
    public static HeroStatisticsUI heroStatisticsHandler = null;
    /// <summary>
    /// Applied to a value that equals the recorded maximum of its category; other values get
    /// defaultRankColor.
    /// </summary>
    private Color firstRankColor = new Color32(0xdf, 0x80, 0x20, 0xff);
    private Color defaultRankColor = new Color32(0xc5, 0xc4, 0xc0, 0xff);
    
    /// <summary>
    /// Hero index set by Init and sent with the detail request on click.
    /// </summary>
    private int mHeroIndex;
    
    /// <summary>
    /// Touch position saved at drag start and compared with the position at drag end.
    /// </summary>
    private Vector2 TouchStart;

    public void Init(int page, int heroIndex)
    {
        // The list owner creates units inactive and reuses them across refreshes, so Init turns
        // the object on each time.
        this.gameObject.SetActive(true);
        this.mHeroIndex = heroIndex;

        Page1.SetActive(page == 1);
        Page23.SetActive(page != 1);

        // 영웅의 스탯이 옳바른지 보장이 되지 않음.

        // 없으면 새로 만들어서 주어야 하는데, 그냥 모든 값이 0인 친구로 만듬.
        GamePlayerHistory.HeroHistoryInfo info = null;
        // A hero that is owned but absent from the fetched history gets a fresh HeroHistoryInfo
        // with default stat values. Its HeroId is copied from the owned hero only when one is
        // found, so the row still renders.
        if (GamePlayer.Instance.HistoryComponent.statHeroData.Hero.ContainsKey(heroIndex))
        {
            info = GamePlayer.Instance.HistoryComponent.statHeroData.Hero[heroIndex];
        }
        else
        {
            info = new GamePlayerHistory.HeroHistoryInfo();
            PlayerHero ph = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndex);
            if (ph != null)
            {
                info.HeroId = ph.HeroId;
            }
        }

        Thumb.SetMyHero(heroIndex, HeroThumb.HeroThumbType.LeagueStatistics, false);

        SetIndividualStatistics(page, info);
    }

    void SetIndividualStatistics(int page, GamePlayerHistory.HeroHistoryInfo info)
    {
        // Maps a category to the highest recorded value. If a category is missing, its label color
        // is left as it was, which on a reused unit is the color from the previous Init.
        var maxDict = GamePlayer.Instance.HistoryComponent.statHeroData.maxStatisticsValue;

        if (page == 1)
        {
            SetCount.text = GameDataUtility.GetNumberString(info.join);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.Join))
                SetCount.color = (maxDict[GamePlayerHistory.HeroStatCategory.Join] == info.join ? firstRankColor : defaultRankColor);

            SurviveCount.text = GameDataUtility.GetNumberString(info.survival);
            // A join of zero shows "-" instead of dividing. Otherwise, survival 3 over join 4
            // gives 0.75, which "P1" formats as a percentage with one decimal.
            if(info.join != 0)
                SurviveRate.text = ((float)info.survival / (float)info.join).ToString("P1");
            else
                SurviveRate.text = "-";
            // Both the survival count and the survival rate are highlighted by comparing the
            // survival count, not the rate, with the Survival maximum.
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.Survival))
            {
                SurviveCount.color = (maxDict[GamePlayerHistory.HeroStatCategory.Survival] == info.survival ? firstRankColor : defaultRankColor);
                SurviveRate.color = (maxDict[GamePlayerHistory.HeroStatCategory.Survival] == info.survival ? firstRankColor : defaultRankColor);
            }

            BestCount.text = GameDataUtility.GetNumberString(info.Best);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.Best))
                BestCount.color = (maxDict[GamePlayerHistory.HeroStatCategory.Best] == info.Best ? firstRankColor : defaultRankColor);

            KillCount.text = GameDataUtility.GetNumberString(info.kill);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.Kill))
                KillCount.color = (maxDict[GamePlayerHistory.HeroStatCategory.Kill] == info.kill ? firstRankColor : defaultRankColor);

            // 22.03.30 [UnitStatistics - 개인 스탯에 첫 킬, 펜타킬 추가]
            FirstKillCount.text = GameDataUtility.GetNumberString(info.FirstKill);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.FirstKill))
                FirstKillCount.color = (maxDict[GamePlayerHistory.HeroStatCategory.FirstKill] == info.FirstKill ? firstRankColor : defaultRankColor);

            PentaKillCount.text = GameDataUtility.GetNumberString(info.FiveKill);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.PentaKill))
                PentaKillCount.color = (maxDict[GamePlayerHistory.HeroStatCategory.PentaKill] == info.FiveKill ? firstRankColor : defaultRankColor);
        }

        else if (page == 2)
        {
            // Page 2 fills the five shared labels with total, physical, magical, normal and skill
            // attack.
            Page23Statistics[0].text = GameDataUtility.GetNumberString(info.attack);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.Attack))
                Page23Statistics[0].color = (maxDict[GamePlayerHistory.HeroStatCategory.Attack] == info.attack ? firstRankColor : defaultRankColor);

            Page23Statistics[1].text = GameDataUtility.GetNumberString(info.PhysicalAttack);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.PhysicalAttack))
                Page23Statistics[1].color = (maxDict[GamePlayerHistory.HeroStatCategory.PhysicalAttack] == info.PhysicalAttack ? firstRankColor : defaultRankColor);
            
            Page23Statistics[2].text = GameDataUtility.GetNumberString(info.MagicAttack);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.MagicalAttack))
                Page23Statistics[2].color = (maxDict[GamePlayerHistory.HeroStatCategory.MagicalAttack] == info.MagicAttack ? firstRankColor : defaultRankColor);
            
            Page23Statistics[3].text = GameDataUtility.GetNumberString(info.NormalAttack);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.NormalAttack))
                Page23Statistics[3].color = (maxDict[GamePlayerHistory.HeroStatCategory.NormalAttack] == info.NormalAttack ? firstRankColor : defaultRankColor);

             Page23Statistics[4].text = GameDataUtility.GetNumberString(info.SkillAttack);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.SkillAttack))
                Page23Statistics[4].color = (maxDict[GamePlayerHistory.HeroStatCategory.SkillAttack] == info.SkillAttack ? firstRankColor : defaultRankColor);
            
        }

        else if (page == 3)
        {
            // Page 3 reuses the same labels for total, physical and magical defence, heal and
            // skill; any page other than 1 to 3 leaves every label untouched.
            Page23Statistics[0].text = GameDataUtility.GetNumberString(info.defence);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.Defence))
                Page23Statistics[0].color = (maxDict[GamePlayerHistory.HeroStatCategory.Defence] == info.defence ? firstRankColor : defaultRankColor);

            Page23Statistics[1].text = GameDataUtility.GetNumberString(info.PhysicalDefence);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.PhysicalDefence))
                Page23Statistics[1].color = (maxDict[GamePlayerHistory.HeroStatCategory.PhysicalDefence] == info.PhysicalDefence ? firstRankColor : defaultRankColor);
            
            Page23Statistics[2].text = GameDataUtility.GetNumberString(info.MagicDefence);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.MagicalDefence))
                Page23Statistics[2].color = (maxDict[GamePlayerHistory.HeroStatCategory.MagicalDefence] == info.MagicDefence ? firstRankColor : defaultRankColor);
            
            Page23Statistics[3].text = GameDataUtility.GetNumberString(info.heal);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.Heal))
                Page23Statistics[3].color = (maxDict[GamePlayerHistory.HeroStatCategory.Heal] == info.heal ? firstRankColor : defaultRankColor);

             Page23Statistics[4].text = GameDataUtility.GetNumberString(info.skill);
            if (maxDict.ContainsKey(GamePlayerHistory.HeroStatCategory.Skill))
                Page23Statistics[4].color = (maxDict[GamePlayerHistory.HeroStatCategory.Skill] == info.skill ? firstRankColor : defaultRankColor);
        }
    }

    void OnClick()
    {
        // Shows the network loading indicator, then requests detailed statistics for this unit's
        // hero index.
        SceneManager.Instance.ShowNetLoading();
        SendManager.SendStatHeroDetail(mHeroIndex);
    }

    // 드래그 시작
    void OnDragStart()
    {
        if (HeroStatisticsUnitUI.heroStatisticsHandler == null)
        {
            return;
        }
        // Records that this unit saw the drag begin, because OnDragEnd ignores drags whose start
        // it did not record.
        this.onPressed = true;
        TouchStart = UICamera.currentTouch.pos;
    }

    // 드래그의 가장 마지막~
    void OnDragEnd()
    {
        if (HeroStatisticsUnitUI.heroStatisticsHandler == null)
        {
            return;
        }

        if (this.onPressed) // 누른 상태여야 한다.
        {
            Vector2 offset = UICamera.currentTouch.pos - TouchStart;

            // Only horizontal moves over 10 units count. For example, a start x of 200 and an end
            // x of 185 give an offset of -15: a leftward drag, which moves to the next page. A
            // rightward drag moves back a page.
            if (Mathf.Abs(offset.x) > 10.0f)
            {
                if (offset.x < 0)
                {
                    HeroStatisticsUnitUI.heroStatisticsHandler.MovePage(1);
                }
                else if (offset.x > 0)
                {
                    HeroStatisticsUnitUI.heroStatisticsHandler.MovePage(-1);
                }
            }
        }
        // Cleared at every drag end, so a later drag must start on this unit again before it can
        // change pages.
        this.onPressed = false;
    }
}
