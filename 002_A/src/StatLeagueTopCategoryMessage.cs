/*
 * StatLeagueTopCategoryMessage carries a server reply with the ranking lists for the league
 * statistics categories. StatLeagueTopPopup shows one category's full ranking, a page at a time,
 * using its pool of unit rows. ShowStatLeaguePopup sets the category, resets to the first page and
 * draws from the cached Data dictionary. If that category is not cached, it requests
 * TotalPageCount times ListCount entries at the end of the frame. The reply handler stores each
 * list the server sent under its category, then redraws, so each category is fetched once while
 * this popup exists. Next and previous page wrap around at both ends.
 */
using Assets.GameClient.Script.Base;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.GameClient;

internal class StatLeagueTopCategoryMessage : BaseMessage
{
    public StatLeagueTopCategoryMessage(NetworkHandlerStatLeagueCategory.NetworkHandlerStatLeagueData data)
    {
        this.Data = data;
    }
    public NetworkHandlerStatLeagueCategory.NetworkHandlerStatLeagueData Data
    {
        get;
        set;
    }
}

public class StatLeagueTopPopup : PanelBase
{
    [SerializeField] private UILabel Title = null;
    [SerializeField] private UILabel TitleDesc = null;
    [SerializeField] private GameObject ListParent = null;
    [SerializeField] private StatLeagueTop3UnitUI[] UnitList = null;
    [SerializeField] private GameObject Next = null;
    [SerializeField] private GameObject Prev = null;
    /// <summary>
    /// Gives 0 when no rows are assigned, which makes the requested and displayed entry count 0 as
    /// well.
    /// </summary>
    private int ListCount
    {
        get
        {
            return this.UnitList != null ? this.UnitList.Length : 0;
        }
    }

    private int CurrentPage = 0;
    public int TotalPageCount = 5; // 총 5페이지
    /// <summary>
    /// A per-category cache of ranking lists; later replies overwrite entries, and nothing in this
    /// class removes them.
    /// </summary>
    private Dictionary<GamePlayerHistory.StatLeagueData.TopStatisticsTypes, List<GamePlayerHistory.TopInfo>> Data = new Dictionary<GamePlayerHistory.StatLeagueData.TopStatisticsTypes, List<GamePlayerHistory.TopInfo>>();

    /// <summary>
    /// Max serves as "no category chosen": SendStatLeagueCategory sends nothing while Type is Max,
    /// and SetTexts blanks the labels when the value falls past the text tables.
    /// </summary>
    private GamePlayerHistory.StatLeagueData.TopStatisticsTypes Type = GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Max;

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(StatLeagueTopCategoryMessage), HandleStatLeagueTopCategoryMessage);
    }

    private void OnDestroy()
    {
        if(SingletonAsComponent<MessagingSystem>.IsAlive)
            MessagingSystem.Instance.DetachListener(typeof(StatLeagueTopCategoryMessage), HandleStatLeagueTopCategoryMessage);
    }

    private bool HandleStatLeagueTopCategoryMessage(BaseMessage msg)
    {
        StatLeagueTopCategoryMessage retMsg = msg as StatLeagueTopCategoryMessage;

        // The server may omit any of the six lists, and only the lists present replace cached
        // entries.
        if(retMsg != null && retMsg.Data != null)
        {
            if(retMsg.Data.KillTop != null)
                Data[GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Kill] = retMsg.Data.KillTop;
            if(retMsg.Data.AttackTop != null)
                Data[GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Attack] = retMsg.Data.AttackTop;
            if(retMsg.Data.DefenceTop != null)
                Data[GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Defence] = retMsg.Data.DefenceTop;
            if(retMsg.Data.SurvivalTop != null)
                Data[GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Survive] = retMsg.Data.SurvivalTop;
            if(retMsg.Data.HealTop != null)
                Data[GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Heal] = retMsg.Data.HealTop;
            if(retMsg.Data.SkillTop != null)
                Data[GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Skill] = retMsg.Data.SkillTop;

            // Redraws for the category currently selected, whichever categories the reply filled.
            SetGrid();
            this.SetList();
        }
        return true;
    }

    public void ShowStatLeaguePopup(GamePlayerHistory.StatLeagueData.TopStatisticsTypes type)
    {
        this.Type = type;
        this.CurrentPage = 0;

        this.SetTexts();
        this.SetButton();
        this.SetGrid();
        this.SetList();

        this.Show();

        if(!Data.ContainsKey(Type))
            StartCoroutine(SendStatLeagueCategory());
    }

    private void SetTexts()
    {
        int type = (int)this.Type;

        if(this.Title)
        {
            // Example: 5 pages of 10 rows passes 50 as the entry count in the title.
            if(type < GlobalConstants.LeagueStatisticsFieldNameId.Length)
                this.Title.text = string.Format(GameData.UITextRepository.Instance.GetText(30068), GameData.UITextRepository.Instance.GetText(GlobalConstants.LeagueStatisticsFieldNameId[type]), (this.TotalPageCount * this.ListCount));
            else
                this.Title.text = string.Empty;
        }

        if(this.TitleDesc)
        {
            if(type < GlobalConstants.LeagueStatisticsFieldTextId.Length)
                this.TitleDesc.text = GameData.UITextRepository.Instance.GetText(GlobalConstants.LeagueStatisticsFieldTextId[type]);
            else
                this.TitleDesc.text = string.Empty;
        }
    }

    private void SetGrid()
    {
        // The list area stays hidden until data for the selected category is cached.
        this.ListParent.SetActive(Data.ContainsKey(this.Type));
    }

    private void SetList()
    {
        if(Data.ContainsKey(this.Type))
        {
            // Example: with 10 rows, page 2 reads entries 20 to 29 and labels them ranks 21 to 30.
            int initiator = UnitList.Length * CurrentPage;
            int toLook = 0;

            for(int i = 0; i < UnitList.Length; ++i)
            {
                toLook = initiator + i;

                // A row past the end of the cached list gets null and is hidden.
                if(toLook < Data[this.Type].Count)
                    UnitList[i].Init(toLook + 1, Data[this.Type][toLook], GlobalConstants.LeagueStatisticsUnitTextIds[(int)this.Type], true);
                else
                    this.UnitList[i].Init(null, 0, false);
            }
        }
        else
        {
            for(int i = 0; i < this.UnitList.Length; ++i)
                this.UnitList[i].Init(null, 0, false);
        }
    }

    private void SetButton()
    {
        // The arrows reflect the page bounds, while the click handlers below wrap around
        // regardless.
        this.Next.SetActive(this.CurrentPage < (this.TotalPageCount - 1));
        this.Prev.SetActive(this.CurrentPage > 0);
    }

    private IEnumerator SendStatLeagueCategory()
    {
        // The request is deferred to the end of the current frame, after the panel has been shown
        // and drawn.
        yield return new WaitForEndOfFrame();

        if(this.Type != GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Max)
        {
            // The category goes out as its enum name, along with the total number of entries
            // wanted across all pages.
            SendManager.SendStatLeagueCategory(this.Type.ToString(), this.TotalPageCount * this.ListCount);
            SceneManager.Instance.ShowNetLoading(true);
        }
    }

    public void OnClickNextPage()
    {
        this.CurrentPage++;

        // Example: with 5 pages, moving on from page 4 gives 5, which wraps to 0.
        if(CurrentPage == TotalPageCount)
            this.CurrentPage = 0;

        this.SetButton();
        this.SetList();
    }

    public void OnClickPrevPage()
    {
        this.CurrentPage--;

        // Going back from page 0 wraps to the last page, for example 4 when there are 5 pages.
        if(this.CurrentPage < 0)
            this.CurrentPage = this.TotalPageCount - 1;

        this.SetButton();
        this.SetList();
    }
}
