/*
 * Drives the normal exploration book scene. It picks Normal or Special mode from the player's
 * ShowSpecialFirst flag, spawns the matching book prefab from the pool, sets up its page texture
 * handler and finds the area button UI under the UI root. It then turns the book to a starting
 * page and letterboxes the book camera. Afterwards, messages open the stage panel for an area or
 * hide all area buttons. Mode must be set before the lazy Book property is first read, because the
 * book prefab name depends on it.
 */
using System.Linq;
using UnityEngine;
using VALMEBEX.Core.Diagnostics;
using Assets.GameClient.Script.Base;

public class SceneExploreBook : SceneBase
{
	public string PrefabPath = "Prefab/Explore_Book";
	public string NormalAreaUIPrefName = "Explore_stage_button";
	public string SpecialAreaUIPrefName = string.Empty;
	public string NormalBookPrefName = "Explore_Book";
	public string SpecialBookPrefName = "Explore_Book_Special";

	[SerializeField]
	private PanelStage Panel_Stage;

	// 강호록
	private BookController bookController;
	/// <summary>
	/// Loads and spawns the book prefab on first access and caches its BookController for later
	/// reads. If the spawn returns null, the field stays empty and the next read tries the load
	/// again. OnDestroy returns the spawned object to the pool.
	/// </summary>
	private BookController Book
	{
		get
		{
			if (GameObjectService.IsComponentNull(bookController))
			{
				var res = ResourceWrapper.Load<GameObject>(string.Format("{0}/{1}", PrefabPath, GetBookPrefName()));
				var spawnedObject = PrefabPoolingSingletonComponent.Instance.Spawn(res, GameObjectLifecycle.Scene);

				if (spawnedObject != null)
					bookController = spawnedObject.GetComponent<BookController>();
			}
			return bookController;
		}
	}

	// shader texture handler
	private BookPageTextureHandler BookPageTextureHandler;

	/// <summary>
	/// Set in InitScene before the book is first touched; it selects the book prefab name and the
	/// area UI prefab name.
	/// </summary>
	private ExploreMode Mode;

	/// <summary>
	/// Area button root found under the UI root; it is null when the lookup fails, and every use
	/// here checks it first.
	/// </summary>
	private GameObject AreaUI;

	#region override

	void Awake()
    {
		MessagingSystem.Instance.AttachListener(typeof(ShowPvEAreaMessage), HandleShowPvEAreaMessage);
        MessagingSystem.Instance.AttachListener(typeof(HidePvEAreaMessage), HandleHidePvEAreaMessage);
        MessagingSystem.Instance.AttachListener(typeof(OpenStagePanelMessage), HandleOpenStagePanelMessage);
    }

	protected override void OnEnable()
    {
        base.OnEnable();

		// Cleared here and set to true by SceneExploreSpecial.OnEnable; InitScene reads it to
		// choose Special or Normal mode.
		GamePlayer.Instance.PVEComponent.ShowSpecialFirst = false;

		SoundEffectManager.Instance.PlayBGM();
    }

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	void OnDestroy()
	{
		// Listeners are detached only while the messaging singleton still exists, so it is not
		// touched after it is gone.
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(ShowPvEAreaMessage), HandleShowPvEAreaMessage);
			MessagingSystem.Instance.DetachListener(typeof(HidePvEAreaMessage), HandleHidePvEAreaMessage);
			MessagingSystem.Instance.DetachListener(typeof(OpenStagePanelMessage), HandleOpenStagePanelMessage);
		}

		if (bookController != null)
			PrefabPoolingSingletonComponent.Instance.Despawn(bookController.gameObject);

		TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.ExitCampaign);
	}

	private bool HandleShowPvEAreaMessage(BaseMessage msg)
	{
		var message = msg as ShowPvEAreaMessage;
		if (message != null)
		{
			ShowStagePanel(message.AreaId);

			return true;
		}

		return false;
	}

	private bool HandleHidePvEAreaMessage(BaseMessage msg)
	{
		if (AreaUI)
		{
			// Hides every child of the area UI; ShowAreaUI is what turns one chapter back on.
			for (int idx = 0, cnt = AreaUI.transform.childCount; idx < cnt; ++idx)
			{
				var child = AreaUI.transform.GetChild(idx);
                child.gameObject.SetActive(false);
			}
		}

		return true;
	}

	private bool HandleOpenStagePanelMessage(BaseMessage msg)
	{
		using (new SectionProfiler("OpenStagePanel"))
		{
			OpenStagePanel();
		}

		return true;
	}

	protected override void InitScene()
	{
		TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.EnterCampaign);

		base.InitScene();

		CommonUIManager.Instance.ShowTopAccountPanel();

		if (GamePlayer.Instance.PVEComponent.ShowSpecialFirst)
			Mode = ExploreMode.Special;
		else
			Mode = ExploreMode.Normal;

		InitBookPref();
		InitAreaUIPref();

		SetTargetPageForInit();

		Init3DCameraViewport();

        if (Panel_Stage)
            Panel_Stage.gameObject.SetActive(false);

		// 강호록 튜토리얼을 진행중인 경우에만 적용되는 프로세스입니다. 
		// 바깥에서 강호록 화면을 공유하는 구조가 아예 망가져 있기 때문에 조건으로 임시방편을 주어 강호록 튜토리얼에서만
		// 작동하도록 명시합니다. 
		if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
		{
			TutorialManager.Instance.ProcessTutorial();
		}

        // Walks area ids in repository order and keeps the last id of the leading run of opened
        // normal areas, stopping at the first closed one. If the first area is closed, the result
        // stays 0.
        int recentlyOpenedCampaignId = 0;
        var areaIds = GameData.PVEAreaRepository.Instance.Ids;
        foreach(var areaId in areaIds)
        {
            if(GamePlayer.Instance.PVEComponent.IsNormalAreaOpened(areaId))
            {
                recentlyOpenedCampaignId = areaId;
            }
            else
            {
                break;
            }
        }

        int recentlyOpenedStageId = 0;
        if (recentlyOpenedStageId <= 0)
        {
            // Stage ids are area id times 100 plus 1 to 10, and the highest opened one wins: for
            // area 3 it checks 301 to 310, and with 301 to 304 opened it ends at 304.
            int startStageId = recentlyOpenedCampaignId * 100;
            for (int stageIdx = 1; stageIdx <= 10; ++stageIdx)
            {
                if (GamePlayer.Instance.PVEComponent.IsStageOpened(startStageId + stageIdx))
                    recentlyOpenedStageId = startStageId + stageIdx;
            }
        }

        // Only when returning from a scene whose name contains "Battle", and the story check for
        // that stage fails, does the stage panel reopen on the last explored stage's area; for
        // example, stage 305 gives area 305 / 100 = 3.
        if (!StoryManager.Instance.CheckStory(recentlyOpenedStageId, 1)
            && SceneManager.Instance.PreviousSceneName.Contains("Battle"))
        {
            int stageId = GameDataUtility.GetLastExploreStageId();
            int areaId = stageId / 100;
            ShowStagePanel(areaId);
        }
    }

	private void Init3DCameraViewport()
	{
		const int REF_WIDTH = 720;
		const int REF_HEIGHT = 1280;

        // The test means width/height <= 1280/720, so any screen no wider than 16:9. The screen
        // height is rescaled to a width of 1280, and the camera gets a centred band of 720 of
        // those units. For 1024x768: height 960, y = ((960-720)/2)/960 = 0.125, h = 720/960 =
        // 0.75.
        if ((float)(REF_WIDTH * Screen.width) / (REF_HEIGHT * Screen.height) <= 1.0f)
		{
            int height = ((Screen.height * REF_HEIGHT) / Screen.width);

			Camera bookCamera = Book.transform.Find("Book_Camera").GetComponent<Camera>();
            bookCamera.rect = new Rect(0, ((float)((height - REF_WIDTH) / 2) / height), 1, ((float)REF_WIDTH / height));
		}
	}

	private void InitBookPref()
	{
		Book.SceneHandler = this;
		BookPageTextureHandler = Book.GetComponent<BookPageTextureHandler>();
		if (BookPageTextureHandler == null)
		{
			BookPageTextureHandler = Book.gameObject.AddComponent<BookPageTextureHandler>();
		}
		BookPageTextureHandler.SetAreaShaders();
	}

    private void SetTargetPageForInit()
	{
		if (Book == null)
			return;

		// Special mode and the area_must_1001 tutorial meta both start on page 1 and skip the area
		// search below.
		if (TutorialManager.Instance.IsMetaActive("area_must_1001") || Mode == ExploreMode.Special)
		{
			Book.SetTargetPage(1);
		}
		else
		{
			var AreaID = GamePlayer.Instance.selectedArea;
			// Falls back when the stored area is unknown or not opened, using the same leading-run
			// search as InitScene.
			if (!GameData.PVEAreaRepository.Instance.Ids.Contains(AreaID) || !GamePlayer.Instance.PVEComponent.IsNormalAreaOpened(AreaID))
			{
				foreach (int areaId in GameData.PVEAreaRepository.Instance.Ids)
				{
					if (GamePlayer.Instance.PVEComponent.IsNormalAreaOpened(areaId))
						AreaID = areaId;
					else
						break;
				}
			}

			// Maps an area id to a one-based page: id modulo AreaIdStartNum, minus one, divided by
			// AreasPerPage, plus one. With assumed values 1000 and 2, area 1005 gives 5, then 4,
			// then page 3.
			int AreaIDLocal = AreaID % BookPageTextureHandler.AreaIdStartNum;

			AreaIDLocal -= 1;
			var targetPage = AreaIDLocal / BookPageTextureHandler.AreasPerPage + 1;

			Book.SetTargetPage(targetPage);

			if (AreaUI)
				AreaUI.GetComponent<AreaFollower>().SetTargetArea(AreaID);

			Book.SetSkipOpenAniForInit(SceneManager.Instance.PreviousSceneName.Contains("Battle"));
		}
	}

	private void InitAreaUIPref()
	{
		GameObject areaUI;
		// Searches under the UI root using PrefabPath and the mode's area UI name; on failure,
		// AreaUI is reset to null.
		if (SceneManager.Instance.TryGetUIUnderUIRoot(PrefabPath, GetAreaUIPrefName(), out areaUI, false))
		{
			AreaUI = areaUI;
		}
		else
		{
			AreaUI = null;
		}
	}

	private string GetBookPrefName()
	{
		if (Mode == ExploreMode.Normal)
			return NormalBookPrefName;
		
		return SpecialBookPrefName;
	}

	private string GetAreaUIPrefName()
	{
		if (Mode == ExploreMode.Normal)
			return NormalAreaUIPrefName;
		
		return SpecialAreaUIPrefName;
	}

	public override void OnClickBack()
	{
		// Hide StageSelectPanel first
		if (Panel_Stage.gameObject.activeInHierarchy)
			Panel_Stage.Hide();
		else
			base.OnClickBack();
	}

	#endregion

	/// <summary>
	/// Activates only the child named "chapter" plus the number, so chapter 2 shows "chapter2"; all
	/// other children are hidden.
	/// </summary>
	public void ShowAreaUI(int chapter)
	{
		var area = "chapter" + chapter;
		if (AreaUI)
		{
			for (int i = 0; i < AreaUI.transform.childCount; i++)
			{
				var child = AreaUI.transform.GetChild(i);
				child.gameObject.SetActive(child.name == area);
			}
		}
	}

	private void ShowStagePanel(int areaId)
	{
		if (Panel_Stage)
			Panel_Stage.ShowStagePanel(areaId);

		// The area follower moves only if the panel's selected area is an opened normal area.
		if (AreaUI && GamePlayer.Instance.PVEComponent.IsNormalAreaOpened(Panel_Stage.SelectedArea))
			AreaUI.GetComponent<AreaFollower>().SetTargetArea(areaId);
	}

	private void OnSelectStage(int stageId)
	{
		if (Panel_Stage)
			Panel_Stage.OnSelectStage(stageId);
	}

	public bool IsStagePanelActive()
	{
		return Panel_Stage && Panel_Stage.gameObject.activeInHierarchy;
	}

	#region TeamCompare

	public bool IsTeamComparePanelActive()
	{
		var panels = trUIRoot.GetComponentsInChildren<TeamComparePanel>();
		return panels.Length > 0;
	}

	#endregion

	private void OpenStagePanel()
    {
		if (Panel_Stage)
			Panel_Stage.ShowStagePanel(Panel_Stage.SelectedArea);

		if (AreaUI && GamePlayer.Instance.PVEComponent.IsNormalAreaOpened(Panel_Stage.SelectedArea))
			AreaUI.GetComponent<AreaFollower>().SetTargetArea(Panel_Stage.SelectedArea);
    }
}
