/*
 * Drives the special dungeon scene. It spawns a background prefab, letterboxes its camera,
 * continues or starts a tutorial, then works out which special area types are available and hands
 * that list to the background and every area button. A button click travels as
 * SpecialDungeonClickMessage to the background, which plays its touch animation and then sends
 * SpecialDungeonEnterMessage. That message lands in EnterDungeon, which fills the stage panel with
 * the matching areas. Returning from a battle scene reopens the last stored area type straight
 * away.
 */
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.Core.Diagnostics;
using UnityEngine;

public class SceneExploreSpecial : SceneBase
{
	#region property
	private const int EVENT_DUNGEON_PREFIX			= 100000;
	public string PrefabPath						= "Prefab/Special_UI_bg/Special_UI_bg";

	/// <summary>
	/// Set by LoadBackground; background stays null if the prefab fails to load, and Refresh then
	/// skips it.
	/// </summary>
	private GameObject backgroundObj				= null;
	private SpecialDungeonBackground background		= null;

	[SerializeField]
	private AreaSelectPanelStage PanelStage			= null;


	[System.Serializable]
	private class SpecialStageButton
	{
		public AreaType type							= AreaType.Daily;
		public SpecialDungeonAreaUnit Button			= null;
	}

	/// <summary>
	/// Inspector list pairing an area type with its button; Refresh initializes every entry.
	/// </summary>
	[SerializeField]
	private List<SpecialStageButton> AreaButtons		= null;
	#endregion

	#region system methods
	void Awake()
    {
		MessagingSystem.Instance.AttachListener(typeof(OpenStagePanelMessage), HandleOpenStagePanelMessage);
		MessagingSystem.Instance.AttachListener(typeof(SpecialDungeonEnterMessage), HandleDungeonEnterMessage);
    }

	void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(OpenStagePanelMessage), HandleOpenStagePanelMessage);
			MessagingSystem.Instance.DetachListener(typeof(SpecialDungeonEnterMessage), HandleDungeonEnterMessage);
		}
	}

	protected override void OnEnable()
    {
        base.OnEnable();

        // Marks the special scene as last shown; SceneExploreBook reads this flag to choose its
        // mode.
        GamePlayer.Instance.PVEComponent.ShowSpecialFirst = true;

        SoundEffectManager.Instance.PlayBGM();
    }

	protected override void InitScene()
	{
		base.InitScene();

		LoadBackground();
		Init3DCameraViewport();

        CommonUIManager.Instance.ShowTopAccountPanel();

		// A running tutorial is continued; a matched one starts only when none is running.
		if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
		{
			TutorialManager.Instance.ProcessTutorial();
		}
		else if (TutorialManager.Instance.GetMatchedTutorialId() > 0)
		{
			TutorialManager.Instance.StartTutorial(TutorialManager.Instance.GetMatchedTutorialId());
		}

		Refresh();
	}

	protected override void OnDisable()
	{
		// The spawned background goes back to the pool whenever the scene is disabled.
		if (backgroundObj != null)
		{
			PrefabPoolingSingletonComponent.Instance.Despawn(backgroundObj);
		}

		base.OnDisable();
	}
	#endregion

	#region methods
	private void LoadBackground()
	{
		var prefab			= ResourceWrapper.Load<GameObject>(PrefabPath);
		if (prefab == null)
        {
			UnityEngine.Debug.LogError("No background resource !");
            return;
        }

		backgroundObj		= PrefabPoolingSingletonComponent.Instance.Spawn(prefab, GameObjectLifecycle.Scene);
		background			= backgroundObj.GetComponent<SpecialDungeonBackground>();
	}

	private void Init3DCameraViewport()
	{
		const int REF_WIDTH				= 720;
		const int REF_HEIGHT			= 1280;

		if ((float)(REF_WIDTH * Screen.width) / (REF_HEIGHT * Screen.height) <= 1.0f)
		{
			int nHeight					= ((Screen.height * REF_HEIGHT) / Screen.width);
			// The camera is found by the spawned instance's name path, so this must run after
			// LoadBackground. The rect math is the same 16:9 letterbox as in the book scene.
			var cameraBackground		= GameObject.Find("Special_UI_bg(Clone)/1.  MainCamera").GetComponent<Camera>();

			cameraBackground.rect		= new Rect(0, ((float)((nHeight - REF_WIDTH) / 2) / nHeight), 1, ((float)REF_WIDTH / nHeight));
		}
	}

	public void Refresh()
	{
		var enabledAreaTypes			= new List<AreaType>();
		// Event dungeons add their type first, each type once, if it passes the rank check and is
		// not forbidden.
		foreach (int eventId in GamePlayer.Instance.EventComponent.DungeonIds)
        {
            var areaTable				= GamePlayer.Instance.EventComponent.FindEventDungeon(eventId, true);
			if (areaTable != null &&
				!enabledAreaTypes.Contains(areaTable.areaType) &&
				SpecialAreaRankCheck(areaTable.areaType) &&
				!GamePlayer.Instance.PVEComponent.IsSpecialAreaTypeForbidden(areaTable.areaType))
				enabledAreaTypes.Add(areaTable.areaType);
        }

		// Types already enabled by an event are skipped; the loop covers Daily up to, but not
		// including, Max.
		for (var type = AreaType.Daily; type < AreaType.Max; ++type)
		{
			if (enabledAreaTypes.Contains(type))
				continue;

			// 같은 타입의 던젼 중의 하나라도 열린 조건을 가지고 잇고 오픈 상태이면 상위 메뉴도 오픈 시켜준다. 
			var currentAreaList			= GameData.PVEAreaRepository.Instance.Tables.Where(table => table.areaType == type);
			foreach (var areaInfo in currentAreaList)
			{
				if (!areaInfo.CheckAreaOpenEndByAreaType())
					continue;

				bool isArea				= !GamePlayer.Instance.IsAreaBlind(areaInfo.AreaId);
				bool isOpened			= GamePlayer.Instance.PVEComponent.IsSpecialAreaOpened(areaInfo.AreaId);

				// Either a non-blind area or an opened one is enough, but the type must still pass
				// the rank and forbidden checks.
				if (isArea || isOpened)
				{
					if (SpecialAreaRankCheck(type) &&
						!GamePlayer.Instance.PVEComponent.IsSpecialAreaTypeForbidden(type) &&
						!enabledAreaTypes.Contains(type))
						enabledAreaTypes.Add(type);
				}
			}
		}

		if (background != null)
		{
			background.Init(enabledAreaTypes);
		}

		// Background and buttons share one list; a button whose type is missing from it is shown
		// greyed.
		foreach (var  _areaButton in AreaButtons)
		{
			_areaButton.Button.Init(enabledAreaTypes.Contains(_areaButton.type), _areaButton.type);
		}

		// Coming back from a scene named with "Battle" reopens the stored last area type;
		// otherwise the stage panel starts hidden.
		int areaType					= GameDataUtility.GetLastExploreStageAreaType();

		if (SceneManager.Instance.PreviousSceneName.Contains("Battle"))
			EnterDungeon((AreaType)areaType);
		else
			PanelStage.gameObject.SetActive(false);
	}

	private bool SpecialAreaRankCheck(AreaType type)
	{
		// Reads the open rank for five types from the constant table; any other type keeps 0. The
		// check passes when the player's rank is at least that value.
		int openrank			= 0;
		switch (type)
		{
			case AreaType.Daily:
				openrank		= GameConstantSQLiteRepository.Instance.GetInt("Special_DailyDungeon_Open_Rank", 0);
				break;
			case AreaType.Jewel:
				openrank		= GameConstantSQLiteRepository.Instance.GetInt("Special_TreasureDungeon_Open_Rank", 0);
				break;
			case AreaType.Hero:
				openrank		= GameConstantSQLiteRepository.Instance.GetInt("Special_HeroDungeon_Open_Rank", 0);
				break;
			case AreaType.Skill:
				openrank		= GameConstantSQLiteRepository.Instance.GetInt("Special_SkillDungeon_Open_Rank", 0);
				break;
			case AreaType.Challenge:
				openrank		= GameConstantSQLiteRepository.Instance.GetInt("Special_ChallengeDungeon_Open_Rank", 0);
				break;
		}

		return GamePlayer.Instance.PlayerRank >= openrank;
	}

	private void EnterDungeon(AreaType areaType)
	{
		// Stores the type first, so a later return from battle reopens the same type through
		// Refresh.
		GameDataUtility.StoreLastExploreStageAreaType(areaType);
		var enabledAreas		= new List<PVEAreaTable>();
		foreach (int eventId in GamePlayer.Instance.EventComponent.DungeonIds)
		{
			var eventArea		= GamePlayer.Instance.EventComponent.FindEventDungeon(eventId, true);
			if (eventArea != null && areaType == eventArea.areaType)
				enabledAreas.Add(eventArea);
		}

		var areaIDs				= GameData.PVEAreaRepository.Instance.Ids;
		// Regular areas are added after event areas when they are not normal areas, are within
		// their open period, match the type, and are either not blind or already opened.
		foreach (int areaId in areaIDs)
		{
			var areaTable		= GameData.PVEAreaRepository.Instance.Find(areaId);
			if (areaTable == null)
			{
				continue;
			}
			else
			{
				if (areaTable.isNormalArea)
					continue;

				if (!areaTable.CheckAreaOpenEndByAreaType())
					continue;

				if (areaType != areaTable.areaType)
					continue;

				if (!GamePlayer.Instance.IsAreaBlind(areaId) || GamePlayer.Instance.PVEComponent.IsSpecialAreaOpened(areaId))
					enabledAreas.Add(areaTable);
			}
		}

		// With no matching area, the stage panel is hidden instead of filled.
		if (enabledAreas.Count > 0)
			PanelStage.InitAreaList(enabledAreas);
		else
			PanelStage.gameObject.SetActive(false);

		// Max means no placement, so Challenge and any unlisted type request nothing.
		TapjoyManager.PlacementEnum placement = TapjoyManager.PlacementEnum.Max;

		switch (areaType)
		{
			case AreaType.Daily:
				placement = TapjoyManager.PlacementEnum.EnterDailyDungeon;
				break;
			case AreaType.Jewel:
				placement = TapjoyManager.PlacementEnum.EnterJewelDungeon;
				break;
			case AreaType.Skill:
				placement = TapjoyManager.PlacementEnum.EnterSkillDungeon;
				break;
			case AreaType.Hero:
				placement = TapjoyManager.PlacementEnum.EnterHeroDungeon;
				break;
			default:
				break;
		}

		if (placement != TapjoyManager.PlacementEnum.Max)
			TapjoyManager.Instance.RequestPlacement(placement);
	}
	#endregion

	#region override methods
	public override void OnClickBack()
	{
		// Back closes an open stage panel first and leaves the scene only when none is open.
		if (PanelStage.gameObject.activeInHierarchy)
		{
			PanelStage.gameObject.SetActive(false);
		}
		else
		{
			base.OnClickBack();
		}
	}
	#endregion

	#region message handler
	private bool HandleOpenStagePanelMessage(BaseMessage msg)
	{
		using (new SectionProfiler("OpenStagePanel"))
		{
			// Only reactivates the panel; the area list is not rebuilt here.
			PanelStage.gameObject.SetActive(true);
		}

		return true;
	}

	private bool HandleDungeonEnterMessage(BaseMessage msg)
	{
		var message = msg as SpecialDungeonEnterMessage;
		using (new SectionProfiler("OpenStagePanel"))
		{
			// Reached from SpecialDungeonBackground once the touch animation's wait has passed.
			EnterDungeon(message.areaType);
		}
		return true;
	}
	#endregion
}
