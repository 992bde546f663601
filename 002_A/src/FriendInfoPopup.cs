/*
 * Shows a popup about the friend whose id is in FriendComponent.SelectedFriendId: name, rank,
 * league grade, profile thumbnail, battle power, and the five heroes split into front and back
 * grids by formation. Init must run first. It looks up the friend, builds a friend TeamSetting
 * from the passed team info, and calls InitUI only if the lookup succeeds. OnClickFriendBattle
 * reuses that TeamSetting to start a friend battle. Hide resets the selected id to -1.
 */
using System;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using System.Collections.Generic;
using UnityEngine;

public class FriendInfoPopup : PanelBase
{
	[SerializeField]
	private GameObject ButtonFriendBattle;
	[SerializeField]
	private UILabel LabelNickname;
	[SerializeField]
	private UILabel LabelRank;
	[SerializeField]
	private UILabel LabelBattlepower;
	[SerializeField]
	private ProfileThumb PlayerThumbnail;
	[SerializeField]
	private UISprite IconLeagueRank;
	[SerializeField]
	private UILabel LabelLeagueRank;
	[SerializeField]
	private GameObject ThumbPrefab;
	[SerializeField]
	private UIGrid FrontThumbGrid;
	[SerializeField]
	private UIGrid BackThumbGrid;
	private FriendInfo friendInfo;
	private TeamSetting enemyTeamSetting;
	private A.TeamInfo teamInfo;

	public void Init(A.TeamInfo _teamInfo)
	{
		this.teamInfo = _teamInfo;
		// When the selected id is not in the friend list, nothing is drawn and InitUI is not
		// called.
		if (GamePlayer.Instance.FriendComponent.TryGetMyFriendInfo(GamePlayer.Instance.FriendComponent.SelectedFriendId, out this.friendInfo))
		{
			this.enemyTeamSetting = TeamSettingFactory.CreateFriendTeamSetting(GamePlayer.Instance.FriendComponent.SelectedFriendId, this.friendInfo.UserName, this.teamInfo, null, HeroOrder.None, -1);
			this.InitUI();
		}
	}

	public void InitUI()
	{
		// Old thumbnails are removed first so repeated calls don't stack extra children in the
		// grids.
		NGUIService.DestroyAllChildUI(this.FrontThumbGrid.transform);
		NGUIService.DestroyAllChildUI(this.BackThumbGrid.transform);
		this.LabelNickname.text = this.friendInfo.UserName;
		this.LabelRank.text = string.Format("Rank. {0}", this.friendInfo.Rank);
		LeagueGradeCSV leagueGradeCSV = A.LeagueGradeRepository.Instance.Find(this.friendInfo.LeagueGrade);
		// A grade of 0 or below, or a grade with no repository row, blanks the label and hides the
		// icon.
		if (leagueGradeCSV != null && this.friendInfo.LeagueGrade > 0)
		{
			NGUIService.SetLeagueGradeText(this.LabelLeagueRank, this.friendInfo.LeagueGrade, "{0}");
			// Appends a Korean suffix word to the formatted grade text.
			this.LabelLeagueRank.text += " 리그";
			NGUIService.SetLeagueGradeIcon(this.IconLeagueRank, this.friendInfo.LeagueGrade, "NewGameUI", "CBT_Icon");
		}
		else
		{
			this.LabelLeagueRank.text = string.Empty;
			this.IconLeagueRank.gameObject.SetActive(false);
		}
		// Holds the slot indices (0-4) that go in the front grid. For example, Three_Two puts
		// slots 0, 2 and 4 in front and 1 and 3 behind. Any formation not listed leaves this
		// empty, so all five slots go to the back grid.
		List<int> list = new List<int>();
		switch (this.enemyTeamSetting.Formation)
		{
		case FormationTypes.Two_Three:
			list.AddRange(new int[]
			{
				1,
				3
			});
			break;
		case FormationTypes.Three_Two:
			list.AddRange(new int[]
			{
				0,
				2,
				4
			});
			break;
		case FormationTypes.One_Four:
			list.AddRange(new int[]
			{
				3
			});
			break;
		case FormationTypes.Four_One:
			list.AddRange(new int[]
			{
				0,
				1,
				3,
				4
			});
			break;
		}
		for (int i = 0; i < 5; i++)
		{
			HeroSetting heroSetting = this.enemyTeamSetting.GetHeroSetting(i);
			UnityEngine.GameObject gameObject;
			if (list.Contains(i))
			{
				gameObject = this.FrontThumbGrid.gameObject;
			}
			else
			{
				gameObject = this.BackThumbGrid.gameObject;
			}
			GameObject gameObject2 = NGUITools.AddChild(gameObject, this.ThumbPrefab);
			if (null != gameObject2)
			{
				HeroThumb component = gameObject2.GetComponent<HeroThumb>();
				component.SetHero(heroSetting, HeroThumb.HeroThumbType.TeamManage, TeamSide.Right, false);
			}
		}
		// Grids are repositioned only after all thumbs are added, so the layout includes every new
		// child.
		this.FrontThumbGrid.Reposition();
		this.BackThumbGrid.Reposition();
		this.SetPlayerThumb(this.friendInfo);
		this.LabelBattlepower.text = GameDataUtility.GetNumberString(GameDataUtility.GetEnemyTeamBattlePower(this.enemyTeamSetting));
	}

	private void SetPlayerThumb(FriendInfo info)
	{
		if (this.PlayerThumbnail == null)
		{
			return;
		}
		if (!string.IsNullOrEmpty(info.ProfileImageURL))
		{
			this.PlayerThumbnail.SetUrlThumb(info.AccountNo, info.ProfileImageURL, false, false);
		}
		else
		{
			this.PlayerThumbnail.SetHeroThumb(info.AccountNo, info.ThumbnailHeroId, false);
		}
	}

	public override void Hide()
	{
		base.Hide();
		// -1 marks that no friend is selected.
		GamePlayer.Instance.FriendComponent.SelectedFriendId = -1;
	}

	public void OnClickFriendBattle()
	{
		// Uses the team setting built in Init, so Init must have found the friend before this
		// button can start a battle.
		GamePlayer.Instance.CurrentMatchSetting = MatchSettingUtility.CreateFriendBattleSetting(this.enemyTeamSetting);
		SceneManager.Instance.ChangeScene("SceneBattleFriend", false);
	}
}
