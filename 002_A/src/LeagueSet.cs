/*
 * Holds one league set: its start as a Unix timestamp, the winning team id, the chosen strategy
 * card ids, a target hero and a team stance. Equality compares all five fields and matches the
 * card lists element by element in order. The hash mixes the same fields, so equal sets hash
 * alike. State and win checks compare against GamePlayer.Instance. DeepClone gives the copy its
 * own card list.
 */
using Newtonsoft.Json;
using System;

public partial class LeagueSet
{
	/// <summary>
	/// State of a set: a played set, drawn or with a winner, counts as finished.
	/// </summary>
	public enum LeageSetState
	{
		SetNotPlayed,
		SetPlaying,
		SetFinish,
		/// <summary>
		/// SetPlayedDraw and SetPlayedResult are aliases of SetFinish, so all three compare equal,
		/// and a switch cannot list them as separate cases.
		/// </summary>
		SetPlayedDraw = SetFinish,
		SetPlayedResult = SetFinish,
	}

	/// <summary>Start of the set (Unix timestamp).</summary>
	public int TIME { get; set; }
	/// <summary>The winning team's id; 0 for a draw.</summary>
	public int WIN { get; set; }
	public System.Collections.Generic.List<int> MY_STRATEGYCARD { get; set; }
	public int TARGET_HERO { get; set; }
	public int TEAM_STANCE { get; set; }

	public LeagueSet() 
	{
		WIN		= 0;
		TIME	= 0;
		MY_STRATEGYCARD	= null;
		TARGET_HERO		= -1;
		TEAM_STANCE		= (int)VALMEBEX.GameLogic.Character.HeroOrder.Defensive;
	}

	#region override
	#region implementation of equals
	public override bool Equals(System.Object obj)
	{
		LeagueSet temp = obj as LeagueSet;
		if(temp != null)
			return Equals(temp);
		return false;
	}

	public override int GetHashCode()
	{
		int num = 0;
		// Each step multiplies by 397 and XORs in the next field, so field order matters: starting
		// from 0, TIME 5 gives 5, then WIN 2 gives 1985 ^ 2 = 1987.
		num = num * 397 ^ TIME.GetHashCode();
		num = num * 397 ^ WIN.GetHashCode();
		// A null list adds nothing, so null and empty lists hash alike while Equals still tells
		// them apart.
		if(MY_STRATEGYCARD != null)
		{
			foreach (int card in MY_STRATEGYCARD)
				num = num * 397 ^ card.GetHashCode();
		}
		num = num * 397 ^ TARGET_HERO.GetHashCode();
		num = num * 397 ^ TEAM_STANCE.GetHashCode();

		return num;
	}

	public bool Equals(LeagueSet other)
	{
		if ((object)other == null)
			return false;

		return TIME == other.TIME &&
			   WIN == other.WIN &&	
			   EqualStrategyCard(other.MY_STRATEGYCARD) &&
			   TARGET_HERO == other.TARGET_HERO &&
			   TEAM_STANCE == other.TEAM_STANCE;

	}

	private bool EqualStrategyCard(System.Collections.Generic.List<int> strategyCard)
	{
		if (MY_STRATEGYCARD == null)
		{
			if (strategyCard == null)
				return true;
			return false;
		}

		if (strategyCard != null && MY_STRATEGYCARD.Count == strategyCard.Count)
		{
			for(int i = 0; i < MY_STRATEGYCARD.Count; i++)
			{
				if (MY_STRATEGYCARD[i] != strategyCard[i])
					return false;
			}
			return true;			
		}
		return false;
	}

	public static bool operator==(LeagueSet lhs, LeagueSet rhs)
	{
		// The reference test covers both-null and same-instance cases first, so the checks that
		// follow only meet one-sided nulls.
		if (System.Object.ReferenceEquals(lhs, rhs))
			return true;

		if (System.Object.ReferenceEquals(lhs, null))
			return false;

		if (System.Object.ReferenceEquals(rhs, null))
			return false;

		return lhs.Equals(rhs);
	}

	public static bool operator!=(LeagueSet lhs, LeagueSet rhs)
	{
		if (System.Object.ReferenceEquals(lhs, rhs))
			return false;

		if (System.Object.ReferenceEquals(lhs, null))
			return true;

		if (System.Object.ReferenceEquals(rhs, null))
			return true;

		return !lhs.Equals(rhs);
	}
	#endregion // implementation of equals
	#endregion //override

	[JsonIgnore]
	public DateTime ServerTime
	{
		get { return VALMEBEX.GameLogic.Services.TimeService.UnixTimeStampToServerTime(TIME); }
	}

	[JsonIgnore]
	public DateTime LocalTime
	{
		get { return VALMEBEX.GameLogic.Services.TimeService.UnixTimeStampToLocalTime(TIME); }
	}

	public LeagueSet.LeageSetState GetLeagueSetState()
	{
		// From the start time on, a finished state is returned: WIN 0 gives the draw alias, any
		// other winner the result alias, both equal to SetFinish.
		if (GamePlayer.Instance.serverTime < this.ServerTime)
			return LeageSetState.SetNotPlayed;

		return (WIN == 0) ? LeageSetState.SetPlayedDraw : LeageSetState.SetPlayedResult;
	}

    [JsonIgnore]
    public VALMEBEX.GameLogic.Character.HeroOrder TeamOrder
    {
        get
        {
            // Any stance number other than Defensive, unknown ones included, reads back as
            // Aggressive.
            return (TEAM_STANCE == (int)VALMEBEX.GameLogic.Character.HeroOrder.Defensive) ? VALMEBEX.GameLogic.Character.HeroOrder.Defensive : VALMEBEX.GameLogic.Character.HeroOrder.Aggressive;
        }
    }

    public void SetTeamOrder(VALMEBEX.GameLogic.Character.HeroOrder order)
	{
		TEAM_STANCE = (int)order;
    }

	public bool IsMyWin()
	{
		return (WIN == GamePlayer.Instance.LeagueComponent.idMyTeam);
	}

	public int GetCardId(int slot)
	{
		if (MY_STRATEGYCARD != null && slot < MY_STRATEGYCARD.Count)
		{
			return MY_STRATEGYCARD[slot];
		}

		return -1;
	}

	public bool ContainsCard(int cardId)
	{
		if (MY_STRATEGYCARD != null && MY_STRATEGYCARD.Count > 0)
		{
			return MY_STRATEGYCARD.Contains(cardId);
		}

		return false;
	}

	public void SetCardId(int slot, int cardId)
	{
		// Only overwrites an existing slot; a null or too-short list is left unchanged and never
		// grown.
		if (MY_STRATEGYCARD != null && MY_STRATEGYCARD.Count > 0 && slot < MY_STRATEGYCARD.Count)
		{
			MY_STRATEGYCARD[slot] = cardId;
		}
	}

	public LeagueSet DeepClone()
	{
		LeagueSet leagueSet = new LeagueSet();
		leagueSet.TIME = this.TIME;
		leagueSet.WIN = this.WIN;
		// A new list keeps the clone's card edits from reaching the source; a null list stays
		// null.
		leagueSet.MY_STRATEGYCARD = (MY_STRATEGYCARD == null ? null : new System.Collections.Generic.List<int>(MY_STRATEGYCARD));
		leagueSet.TARGET_HERO = this.TARGET_HERO;
		leagueSet.TEAM_STANCE = this.TEAM_STANCE;

		return leagueSet;
	}
}
