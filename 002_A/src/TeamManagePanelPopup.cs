/*
 * Full-screen popup for editing one team, whose match type is fixed in Init; it shows that team's
 * animated battle power, stat graph, hero list, tag view and formation preview across tab panels.
 * Init stores the match type and tab, then either requests the mission list behind a loading
 * overlay or refreshes at once via OnMissionLoaded. Later team changes in the shared team
 * component trigger a lighter refresh that does not re-initialise the formation buff and formation
 * selector widgets. The formation preview places five hero thumbnails raised or lowered by
 * formation type. Multi-touch is switched off on enable and switched back on at destroy only
 * inside a battle scene.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;
using Assets.GameClient.Script.Data;
using Assets.GameClient.Script.Base;

public class TeamManagePanelPopup : PanelBase
{
	/// <summary>
	/// Order must match TabPanels and TabButtons, and member names must equal the tab toggles'
	/// GameObject names; Tab_Max is the tab count, not a tab.
	/// </summary>
	public enum TeamManagePopupTab
	{
		Tab_Tag,
		Tab_Formation,
		Tab_Graph,
		Tab_Max,
	}

	[SerializeField]
	GameObject LeagueTitle = null;

	[SerializeField]
	GameObject PVETitle = null;

	[SerializeField]
	UILabel TeamPower = null;

	[SerializeField]
	TeamManageAllHeroesList TeamHeroList = null;

	[SerializeField]
	TeamManageCurrentTeam CurrentTeam = null;

	[SerializeField]
	TeamManageStatGraph Graph = null;

	[SerializeField]
	FormationBuffUI FormationBuffInfo = null;

	[SerializeField]
	SetFormationTypeUI SetFormation = null;

	[SerializeField]
	Transform[] FormationPositions = null;

	[SerializeField]
	HeroThumbRound[] FormationThumbs = null;

	/// <summary>
	/// Last non-None formation applied to the preview; it is left as is when the team reports None.
	/// </summary>
	FormationTypes curFormation;

	[SerializeField] GameObject FormationRemainIcon;


	/// <summary>
	/// Current tab index into TabPanels and TabButtons, kept across disable and enable so OnEnable
	/// can restore it.
	/// </summary>
	int m_iCurrentTab;

	[SerializeField]
	UIToggle[] TabButtons = null;

	[SerializeField]
	GameObject[] TabPanels = null;

	[SerializeField]
	public HeroTagUITeamManage TagUI = null;

	[SerializeField]
	GameObject TagUIActiveObj = null;

	bool TagViewMode = false;

	MatchTypes matchType;

	/// <summary>
	/// Last power shown, used as the start of the next counter animation; it begins at 0, so the
	/// first display counts from zero.
	/// </summary>
	int dwTeamPower = 0;

	void Awake()
	{
		panelType = PanelType.FullScreen;

		GamePlayer.Instance.ReserveHeroesSortPriority = VALMEBEX.GameLogic.Logic.TargetPriority.BattlePower;
		GamePlayer.Instance.ReserveHeroesSortOrder = VALMEBEX.GameLogic.Logic.PriorityOrder.Highest;
		GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.None;

		GamePlayer.Instance.TeamComponent.PropertyChanged += TeamComponent_PropertyChanged;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Every enable starts with the tag view closed, whatever state it had when disabled.
		TagViewMode = false;
		if (TagUI != null)
			TagUI.gameObject.SetActive(false);
		if (TagUIActiveObj != null)
			TagUIActiveObj.SetActive(false);
		// The stored tab equals m_iCurrentTab, so this call plays no tab sound.
		OnChangeTab(m_iCurrentTab);

		UICamera uiCamera = FindObjectOfType<UICamera>();
		if (uiCamera != null)
			uiCamera.allowMultiTouch = false;
	}

	void OnDestroy()
	{
		GamePlayer.Instance.TeamComponent.PropertyChanged -= TeamComponent_PropertyChanged;

		// Multi-touch is restored only when the current scene is a battle scene; elsewhere it
		// stays off.
		if (SceneManager.Instance.IsCurrentSceneKindOfSceneBattle() == true)
		{
			var uiCamera = FindObjectOfType<UICamera>();
			if (uiCamera != null)
				uiCamera.allowMultiTouch = true;
		}
	}

	protected override void OnBackButtonPressed()
	{
		OnClickClose();
	}

	public void Init(MatchTypes matchType, int tabIndex)
	{
		this.matchType = matchType;

		// Set before OnChangeTab so that call sees no change and plays no sound; tabIndex must be
		// 0 to Tab_Max - 1 or the TabButtons lookup throws.
		m_iCurrentTab = tabIndex;

		TabButtons[m_iCurrentTab].Set(true, true);

		OnChangeTab(m_iCurrentTab);

		// League and FriendlyMatch show the league title, PvE and TimeAttack the PvE title; any
		// other match type shows neither.
		LeagueTitle.SetActive(matchType == MatchTypes.League || matchType == MatchTypes.FriendlyMatch);
		PVETitle.SetActive(matchType == MatchTypes.PvE || matchType == MatchTypes.TimeAttack);

		if (CurrentTeam != null)
			CurrentTeam.Init(matchType);

		if (GamePlayer.Instance.MissionComponent.bLoaded == false && TutorialManager.Instance.IsMetaActive("not_load_missionlist") == false)
		{
			SendManager.SendMissionList();
			SceneManager.Instance.ShowNetLoading(true);
		}			
		else
			OnMissionLoaded();
	}

	void TeamComponent_PropertyChanged(object sender, System.EventArgs e)
	{
		// With bInit false, powers, graph, hero list, tag UI and preview update, but
		// FormationBuffInfo and SetFormation are not re-initialised.
		RefreshContents(false, true);
	}

	public void OnMissionLoaded()
	{
		RefreshContents(true, true);
	}

	void RefreshContents(bool bInit, bool bAnimation)
	{
		SetTeamPowers();

		Graph.InitGraph(matchType, bInit, bAnimation);

		RefreshHeroList();

		if (TagUI != null)
			TagUI.Init(matchType);

		RefreshFormation(bInit);
	}

	public void RefreshHeroList()
	{
		// The list is re-sorted only while active in the hierarchy; a hidden list keeps its old
		// order.
		if (TeamHeroList != null && TeamHeroList.gameObject.activeInHierarchy == true)
		{
			TeamHeroList.InitializeSort(matchType);
		}
	}

	public void RefreshFormation(bool bInit)
	{
		FormationTypes newFormation = GamePlayer.Instance.TeamComponent.GetFormationType(matchType);
		if (newFormation != FormationTypes.None)
		{
			curFormation = newFormation;
			SetFormationIcons(newFormation);
		}

		if (bInit)
		{
			FormationBuffInfo.Init(matchType);
			SetFormation.Init(matchType);
		}

		if (FormationRemainIcon != null)
		{
			// The badge is shown only while FormationBuffLevelUpPoint is above zero.
			FormationRemainIcon.SetActive(GamePlayer.Instance.FormationBuffLevelUpPoint > 0);
		}
	}

	void SetFormationIcons(FormationTypes type)
	{
		// Slots in the raised set pass 3 to the thumbnail's Init, all other slots pass 4.
		HashSet<int> bMaxPosition = new HashSet<int>();
		HashSet<int> bMinPosition = new HashSet<int>();

		switch (type)
		{
			case FormationTypes.Two_Three:
				bMinPosition.Add(0);
				bMaxPosition.Add(1);
				bMinPosition.Add(2);
				bMaxPosition.Add(3);
				bMinPosition.Add(4);
				break;
			case FormationTypes.Three_Two:
				bMaxPosition.Add(0);
				bMinPosition.Add(1);
				bMaxPosition.Add(2);
				bMinPosition.Add(3);
				bMaxPosition.Add(4);
				break;
			case FormationTypes.One_Four:
				bMinPosition.Add(0);
				bMinPosition.Add(1);
				bMaxPosition.Add(2);
				bMinPosition.Add(3);
				bMinPosition.Add(4);
				break;
			case FormationTypes.Four_One:
				bMaxPosition.Add(0);
				bMaxPosition.Add(1);
				bMinPosition.Add(2);
				bMaxPosition.Add(3);
				bMaxPosition.Add(4);
				break;
		}

		int[] heroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(matchType);
		for (int loop = 0; loop < GlobalConstants.dwTeamHeroSize; ++loop)
		{
			PlayerHero hero;
			// A slot whose index does not resolve to an owned hero is skipped and its thumbnail
			// keeps its previous state; heroIndexes needs at least five entries.
			if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(heroIndexes[loop], out hero) == false)
				continue;

			var heroThumb = FormationThumbs[loop];

			heroThumb.Init(hero.HeroId, hero.SkinId, bMaxPosition.Contains(loop) ? 3 : 4, false);
		}

		switch (type)
		{
			case FormationTypes.Two_Three:
				// Raised slots sit at y 37 and lowered ones at -53; columns step 55 from -95 to
				// 125, and One_Four and Four_One push the outer two out to -150 and 180.
				FormationPositions[0].localPosition = new Vector3(-95.0f, -53.0f, 0.0f);
				FormationPositions[1].localPosition = new Vector3(-40.0f, 37.0f, 0.0f);
				FormationPositions[2].localPosition = new Vector3(15.0f, -53.0f, 0.0f);
				FormationPositions[3].localPosition = new Vector3(70.0f, 37.0f, 0.0f);
				FormationPositions[4].localPosition = new Vector3(125.0f, -53.0f, 0.0f);
				break;
			case FormationTypes.Three_Two:
				FormationPositions[0].localPosition = new Vector3(-95.0f, 37.0f, 0.0f);
				FormationPositions[1].localPosition = new Vector3(-40.0f, -53.0f, 0.0f);
				FormationPositions[2].localPosition = new Vector3(15.0f, 37.0f, 0.0f);
				FormationPositions[3].localPosition = new Vector3(70.0f, -53.0f, 0.0f);
				FormationPositions[4].localPosition = new Vector3(125.0f, 37.0f, 0.0f);
				break;
			case FormationTypes.One_Four:
				FormationPositions[0].localPosition = new Vector3(-150.0f, -53.0f, 0.0f);
				FormationPositions[1].localPosition = new Vector3(-40.0f, -53.0f, 0.0f);
				FormationPositions[2].localPosition = new Vector3(15.0f, 37.0f, 0.0f);
				FormationPositions[3].localPosition = new Vector3(70.0f, -53.0f, 0.0f);
				FormationPositions[4].localPosition = new Vector3(180.0f, -53.0f, 0.0f);
				break;
			case FormationTypes.Four_One:
				FormationPositions[0].localPosition = new Vector3(-150.0f, 37.0f, 0.0f);
				FormationPositions[1].localPosition = new Vector3(-40.0f, 37.0f, 0.0f);
				FormationPositions[2].localPosition = new Vector3(15.0f, -53.0f, 0.0f);
				FormationPositions[3].localPosition = new Vector3(70.0f, 37.0f, 0.0f);
				FormationPositions[4].localPosition = new Vector3(180.0f, 37.0f, 0.0f);
				break;
		}
	}

	void SetTeamPowers()
	{
		if (TeamPower)
		{
			// Same counter pattern as the team screen: animate from the last shown value, then
			// store the new one; with no label nothing is stored.
			int dwCurrentTeamPower = GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(matchType);

			var numberAnim = TeamPower.GetComponent<NumberAnimation>();
			if (numberAnim != null)
			{
				numberAnim.startValue = dwTeamPower;
				numberAnim.endValue = dwCurrentTeamPower;
				// N0 prints the integer with group separators and no decimals, for example 15230
				// as 15,230 in an English culture.
				numberAnim.FormatString = "{0:N0}";
				numberAnim.StartAnimation();
			}

			dwTeamPower = dwCurrentTeamPower;
		}
	}

	public void ButtonGoBack()
	{
		if (TutorialManager.Instance.CheckBalloonDrag())
			return;

		SoundEffectManager.Instance.PlayClip("sfx_click_back");
		SceneManager.Instance.GoPrevScene();
	}

	public void OnToggleTagButton()
	{
		// Flips the tag view; OnEnable always forces it back to closed.
		TagViewMode = !TagViewMode;


		if (TagUI != null)
			TagUI.gameObject.SetActive(TagViewMode);

		if (TagUIActiveObj != null)
			TagUIActiveObj.SetActive(TagViewMode);
	}

	public void OnClickClose()
	{
		if (TutorialManager.Instance.CheckBalloonDrag())
			return;

		Hide();
	}

	public void OnClickTab()
	{
		UIToggle currentToggle = UIToggle.GetActiveToggle((int)GroupIdList.TeamManagePopupTabButton);
		if (currentToggle == null)
			return;
		// The active toggle's name must equal a TeamManagePopupTab member, so a toggle named
		// Tab_Graph selects tab 2; any other name makes Enum.Parse throw.
		OnChangeTab((int)System.Enum.Parse(typeof(TeamManagePopupTab), currentToggle.name));
	}

	private void OnChangeTab(int nTab)
	{
		// The tab sound plays only when the tab actually changes.
		if (m_iCurrentTab != nTab)
		{
			SoundEffectManager.Instance.PlayClip("sfx_click_movetab");
		}
		m_iCurrentTab = nTab;

		// Exactly one of the first Tab_Max panels ends up active, so TabPanels needs at least
		// three entries.
		for (int i = 0; i < (int)TeamManagePopupTab.Tab_Max; ++i)
		{
			TabPanels[i].SetActive(nTab == i);
		}
	}
}
