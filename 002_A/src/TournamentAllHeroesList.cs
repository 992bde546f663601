/*
 * Shows the tournament opponent's heroes as a grid of thumbs for choosing bans, in a sortable
 * order. SortWithData turns the opponent roster and its tournament stats into sort records.
 * SortHeroList ranks hero ids by one weight built from the selected hero type, the value of the
 * current sort category, and grade and level. SetHeroList lays out reused thumbs in that order.
 * The category and class buttons cycle their values and re-sort the list. A tap on a thumb toggles
 * a ban pick in TournamentComponent and broadcasts TournamentBanSelectionChangeMessage, and this
 * component's own handler then re-sorts and redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic;
using A;
using UnityEngine;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

public partial class TournamentAllHeroesList : MonoBehaviour
{
	/// <summary>
	/// Sort records, one per opponent roster entry; filled only by SortWithData. Until then every
	/// re-sort yields no ids, which hides all thumbs.
	/// </summary>
	List<HeroSortData> mHeroStats = new List<HeroSortData>();

    /// <summary>
    /// Pool of thumbs, where index i shows the i-th sorted id; it grows as needed and is never
    /// shrunk.
    /// </summary>
    List<HeroThumb> OpponentHeroList = new List<HeroThumb>();

    [SerializeField]
    HeroThumbDragDropHandler AllHeroesNode;

    [SerializeField]
    UIScrollView ScrollView;
    [SerializeField]
    UIGrid HeroThumbGrid;
    [SerializeField]
	GameObject[] SortCategoryName;
    [SerializeField]
    UILabel ButtonSortClassText;
    [SerializeField]
    UILabel ButtonSortClassTextActivated;

    [SerializeField]
    GameObject HeroThumbPrefab;

    /// <summary>
    /// Starts at the enum's zero value until the category button is pressed.
    /// </summary>
    TournamentBanHeroListSortCategory currentSortCategory;

    void Awake()
    {
        // Any ban-pick change, whether it comes from a tap here or from a drag elsewhere, re-sorts
        // and redraws this list.
        MessagingSystem.Instance.AttachListener( typeof(TournamentBanSelectionChangeMessage), HandleTournamentBanSelectionChangeMessage );
    }

    void OnDestroy()
    {
        // Detaches only while the messaging singleton still exists.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(TournamentBanSelectionChangeMessage), HandleTournamentBanSelectionChangeMessage);
        }
    }

    bool HandleTournamentBanSelectionChangeMessage( BaseMessage msg)
    {
        // Claims the message (returns true) only when it is the expected type.
        TournamentBanSelectionChangeMessage typedMsg = msg as TournamentBanSelectionChangeMessage;
        if( typedMsg != null )
        {
            SetHeroList( SortHeroList() );
            return true;
        }
        return false;
    }

    public void InitList()
    {
        SetSortCategoryButtonText();
        SetSortHeroTypeButton();
        // Null means the roster's own order, used before any stats arrive.
        SetHeroList(null);
    }

    public void SortWithData( Dictionary<int, TournamentHeroStat> heroStats )
    {
        // Stats are keyed by the roster entry's Idx, while the sort record keeps HeroId.
        List<GameData.HeroData> OpponentMemberSetting = GamePlayer.Instance.TournamentComponent.OpponentAllHeroes;

        mHeroStats.Clear();
        foreach( GameData.HeroData heroSetting in OpponentMemberSetting )
        {
            HeroSortData data = new HeroSortData();

            data.HeroId = heroSetting.HeroId;
            data.Grade = heroSetting.Grade;
            data.Level = heroSetting.Level;

            HeroSetting hsetting = HeroSettingFactory.ToHeroSetting( heroSetting );
            // Type and power come from the hero the setting makes.
            Battle.Hero2 HeroToCalc = Battle.Hero2.FromSetting( hsetting );
            data.HeroType = HeroToCalc.HeroType;
            data.Power = HeroToCalc.TotalPower;

            TournamentHeroStat ht;
            // Heroes with no stats entry get zeros, so they fall to the bottom of any stat-based
            // category.
            if( heroStats.TryGetValue(heroSetting.Idx, out ht) )
            {
                data.TotalJoin = ht.TotalJoin;
                data.AvgKill = ht.AvgKill;
                data.AvgDamage = ht.AvgDamage;
                data.AvgDefence = ht.AvgDefence;
                data.AvgHeal = ht.AvgHeal;
            }
            else
            {
                data.TotalJoin = 0.0f;
                data.AvgKill = 0.0f;
                data.AvgDamage = 0.0f;
                data.AvgDefence = 0.0f;
                data.AvgHeal = 0.0f;
            }
            
            mHeroStats.Add(data);  
        }

        // The list is redrawn right away in the current category and class order.
        SetHeroList(SortHeroList());
    }

    void SetSortCategoryButtonText()
    {
        foreach (TournamentBanHeroListSortCategory category in Enum.GetValues(typeof(TournamentBanHeroListSortCategory)))
        {
			// Categories without a matching label object are skipped; only the current category's
			// label is left active.
			if((int)category >= 0 && (int)category < SortCategoryName.Length)
			{
				SortCategoryName[(int)category].SetActive(category == currentSortCategory);
			}
        }
    }
    void SetSortHeroTypeButton()
    {
        string tempClassText = string.Empty;
        // Only the activated label is used, and it shows the name of the currently selected type.
        ButtonSortClassText.gameObject.SetActive(false);

        ButtonSortClassTextActivated.text = GameDataUtility.GetHeroTypeString(GamePlayer.Instance.ReserveHeroesHeroType);
    }

    public void OnSortClassButtonPressed()
    {
        // Cycles Tanker, RangeDealer, MagicDealer, Supporter, MeleeDealer, All and back to Tanker;
        // any other value is left unchanged.
        switch (GamePlayer.Instance.ReserveHeroesHeroType)
        {
            case HeroTypes.Tanker:
                GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.RangeDealer;
                break;
            case HeroTypes.RangeDealer:
                GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.MagicDealer;
                break;
            case HeroTypes.MagicDealer:
                GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.Supporter;
                break;
            case HeroTypes.Supporter:
                GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.MeleeDealer;
                break;
            case HeroTypes.MeleeDealer:
                GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.All;
                break;
            case HeroTypes.All:
                GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.Tanker;
                break;
        }

        SetSortHeroTypeButton();
        SetHeroList(SortHeroList());
    }


    public void OnClickChangeSortCategory()
    {
        // Steps to the next category and wraps to Power when it reaches Max.
        currentSortCategory = currentSortCategory + 1;
        if (currentSortCategory >= TournamentBanHeroListSortCategory.Max)
            currentSortCategory = TournamentBanHeroListSortCategory.Power;

        SetSortCategoryButtonText();

        SetHeroList(SortHeroList());
    }

    IEnumerable<int> SortHeroList()
    {
        // The query is deferred, so mHeroStats and the current category are read when SetHeroList
        // calls ToList. OrderBy is stable, so equal weights keep roster order.
        IEnumerable<int> OrderedList = from d in mHeroStats orderby SortingValue(d) descending 
                                       select d.HeroId;
        return OrderedList;
    }

    int SortingValue(HeroSortData data)
    {
        int TypeWeight;

        // Only heroes whose type equals the selected type get the bonus, which lifts them above
        // all others.
        if (data.HeroType == GamePlayer.Instance.ReserveHeroesHeroType)
            TypeWeight = 100000000;     // activated 순으로 먼저 나오게 한다.
        else
            TypeWeight = 0;

        // Example: a hero of the selected type with power 1234.7, grade 5 and level 30 gives
        // 100000000 + 1234*1000 + 530 = 101234530. The cast truncates, so averages 2.7 and 2.2
        // both add 2000 and then tie on grade and level. This ordering holds while grade*100+level
        // stays below 1000 and the evaluation stays below 100000.
        int weight = TypeWeight + (int)(GetEvaluationValue( data )) * 1000 + (data.Grade * 100 + data.Level);
        return weight;
    }

    // data 를 평가하여 숫자로 반환 . SortingValue 에서 사용됨.
    float GetEvaluationValue( HeroSortData data)
    {
        // Categories not listed, such as Max, fall through to -1.
        switch( currentSortCategory )
        {
            case TournamentBanHeroListSortCategory.Power:
                return data.Power;
            case TournamentBanHeroListSortCategory.UseRate:
                return data.TotalJoin;
            case TournamentBanHeroListSortCategory.AvgKill:
                return data.AvgKill;
            case TournamentBanHeroListSortCategory.AvgDamage:
                return data.AvgDamage;
            case TournamentBanHeroListSortCategory.AvgDefence:
                return data.AvgDefence;
            case TournamentBanHeroListSortCategory.AvgHeal:
                return data.AvgHeal;
        }
        // error 
        return -1.0f;
    }

    public void OnClickBanHero()
    {
        // The thumb that raised the click event is the one toggled.
        HeroThumb ht = UIEventTrigger.current.GetComponent<HeroThumb>();
        if( ht != null)
        {
            TournamentSchedulePlayerInfoExtended myTeamInfo = GamePlayer.Instance.TournamentComponent.GetMyPlayerInfo();

            // No more picks once three bans have already been used.
            if (myTeamInfo.BanCount >= 3)
            {
                CommonUIManager.Instance.ShowTooltip(GameData.UITextRepository.Instance.GetText(10806));
                return;
            }

			List<GameData.HeroData> OpponentHeroList = GamePlayer.Instance.TournamentComponent.OpponentAllHeroes;			
			// The roster needs at least 9 heroes: 10 heroes gives 1 and is allowed, while 8 gives
			// -1 and is refused.
			int banableHeroCount = OpponentHeroList.Count - 4 - 5;
            if( banableHeroCount < 0 )
            {
                CommonUIManager.Instance.ShowTooltip(GameData.UITextRepository.Instance.GetText(10805));
                return;
            }

            List<int> banSelectedHeroes = GamePlayer.Instance.TournamentComponent.GetBanSelectedHeroes();
            // A tap on a picked hero un-picks it. A tap on any other hero picks it, unless two
            // picks are already pending, in which case it does nothing.
            if( banSelectedHeroes.Contains( ht.heroId ) )
            {
                // 밴 제거시켜라
                ht.SetVisibleHeroBan(false);
                GamePlayer.Instance.TournamentComponent.RemoveTemporarilyBannedHeroes(ht.heroId);
            }
            else
            {
                // 밴 추가...
                if (banSelectedHeroes.Count >= 2)
                    return;
                ht.SetVisibleHeroBan(true);
                GamePlayer.Instance.TournamentComponent.AddTemporarilyBannedHeroes(ht.heroId);
            }

            // The broadcast makes this list re-sort and redraw, which also refreshes every ban
            // mark.
            MessagingSystem.Instance.TriggerMessage(new TournamentBanSelectionChangeMessage());
        }
    }

    /// <summary>
    /// Shows the opponent's heroes in the given order (null: their own order), one thumb each (thumbs
    /// are reused, spare ones hidden), marking those picked for a ban.
    /// </summary>
    void SetHeroList(IEnumerable<int> heroIds)
    {
        List<GameData.HeroData> opponentHeroes = GamePlayer.Instance.TournamentComponent.OpponentAllHeroes;
        // The ids are materialised once, which runs the deferred sort query a single time.
        List<int> ids = heroIds == null ? opponentHeroes.Select(h => h.HeroId).ToList() : heroIds.ToList();
        List<int> banSelectedHeroes = GamePlayer.Instance.TournamentComponent.GetBanSelectedHeroes();
        for (int i = 0; i < ids.Count; ++i)
        {
            if (i >= OpponentHeroList.Count)
            {
                // New thumbs are created only when the pool is shorter than the id list.
                OpponentHeroList.Add(NGUIService.AddChild<HeroThumb>(HeroThumbGrid.gameObject, HeroThumbPrefab));
                // a tap picks the hero for a ban, or takes it back
                OpponentHeroList[i].AddClickHandler(this, "OnClickBanHero");
            }
            HeroThumb thumb = OpponentHeroList[i];
            int heroId = ids[i];
            // An id not on the roster hides its thumb and leaves it unfilled.
            GameData.HeroData hero = opponentHeroes.Find(h => h.HeroId == heroId);
            thumb.gameObject.SetActive(hero != null);
            if (hero == null)
            {
                continue;
            }
            // named after its hero, as the team comparison names its thumbs
            HeroClientCSV heroCsv;
            // The thumb keeps its previous name when the hero has no client data row.
            if (HeroClientCSVRepository.Instance.TryGetValue(heroId, out heroCsv))
            {
                thumb.name = heroCsv.name;
            }
            thumb.SetHero(HeroSettingFactory.ToHeroSetting(hero), HeroThumb.HeroThumbType.TeamManage, VALMEBEX.GameLogic.Logic.TeamSide.Right, true);
            thumb.SetVisibleHeroBan(banSelectedHeroes.Contains(hero.HeroId));
        }
        // Thumbs beyond the id count are hidden, but kept for reuse.
        for (int i = ids.Count; i < OpponentHeroList.Count; ++i)
        {
            OpponentHeroList[i].gameObject.SetActive(false);
        }
        // The grid is repositioned after thumbs are shown or hidden, and the scroll view is reset
        // to its start.
        HeroThumbGrid.Reposition();
        ScrollView.ResetPosition();
    }
}
