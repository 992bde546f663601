/*
 * Arena battle UI that binds each team's hero portraits in actor order and labels the match number
 * and both team names. In replay mode it shows a replay menu, and pausing opens a replay popup.
 * FindPortrait serves lookups by entity id across both teams.
 */
using UnityEngine;

public class BattleArenaUIComponent : BattleUIComponent
{
    [SerializeField] UILabel MyTeamNameLabel;
    [SerializeField] UILabel EnemyTeamNameLabel;
    [SerializeField] UILabel GameInfo;

	// 용병
	[SerializeField]	UIGrid AllyGrid;
	[SerializeField]	HeroPortrait[] AllyPortraits;
	[SerializeField]	UIGrid EnemyGrid;
	[SerializeField]	HeroPortrait[] EnemyPortraits;

	[SerializeField]	GameObject	ReplayMenu = null;
	[SerializeField] BattleArenaPopup ReplayPopupMenu = null;

	public override void Initialize(SceneBattle _parent, VALMEBEX.GameLogic.Data.MatchSetting setting)
	{
		if (setting == null)
			throw new System.ArgumentNullException("setting");

		base.Initialize(_parent, setting);

		// 아군팀 init
		int idxPortrait = 0;
		// Portraits are filled by position, so each portrait array must be at least as long as its
		// team.
		foreach (HeroActor actor in _parent.ActorComponent.LeftTeamActors)
		{
			AllyPortraits[idxPortrait].Initialize(actor, _parent, false);
			++idxPortrait;
		}

		// 상대팀 init
		idxPortrait = 0;
		foreach (HeroActor actor in _parent.ActorComponent.RightTeamActors)
		{
			EnemyPortraits[idxPortrait].Initialize(actor, _parent, false);
			++idxPortrait;
		}

        GameInfo.text = string.Format("제 {0}경기", GamePlayer.Instance.CurrentMatchSetting.Metadata.MatchId);
        MyTeamNameLabel.text = GamePlayer.Instance.PlayerName;
        EnemyTeamNameLabel.text = GamePlayer.Instance.ArenaComponent.EnemyAccountName;

		if(ReplayMenu)
		{
			// 리플레이 모드만 활성화한다
			ReplayMenu.SetActive(GamePlayer.Instance.ArenaComponent.IsReplay);
		}

		if (ReplayPopupMenu)
		{
			// The replay popup starts hidden and is opened only by ShowGamePausedPopup.
			ReplayPopupMenu.gameObject.SetActive(false);
		}

		if (AllyGrid)
			AllyGrid.Reposition();
		if (EnemyGrid)
			EnemyGrid.Reposition();
	}


	internal override HeroPortrait FindPortrait(VALMEBEX.GameLogic.Logic.EntityId id)
    {
		// 아군팀과 상대팀의 포트레잇을 모두 검사한다
		for (int i = 0; i < AllyPortraits.Length; i++)
		{
			// Allies are searched before enemies; null is returned when no portrait carries the
			// id.
			if (AllyPortraits[i].OwnerId == id)
				return AllyPortraits[i];
		}

		for (int i = 0; i < EnemyPortraits.Length; i++)
		{
			if (EnemyPortraits[i].OwnerId == id)
				return EnemyPortraits[i];
		}

        return null;
    }
	public override void ShowResultPopup()
	{
		SceneManager.Instance.ShowPopup<SceneCommonArenaResult>(
			PopupType.StageResultArena,
			(popup) =>
			{
				// The popup is filled inside the callback with the player's name, the enemy
				// account name and the battle summary.
				popup.Init(GamePlayer.Instance.PlayerName,
							GamePlayer.Instance.ArenaComponent.EnemyAccountName,
							Parent.LogicComponent.Summary);
			});
	}
	/// <summary>
	/// Pvp 모드는 리플레이 팝업을 보여준다
	/// </summary>
	public override void ShowGamePausedPopup()
	{
		if (ReplayPopupMenu)
		{
			ReplayPopupMenu.Show();
		}
	}
}
