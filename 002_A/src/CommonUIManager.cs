/*
 * Central access point for shared UI panels: tutorial balloons, NPC talk, story title, hero info,
 * top account resources and tooltip. Each panel is spawned lazily from the prefab pool on first
 * use, parented to the current scene's UI root, and its component cached in a field; the public
 * methods forward to it, activating the panel first where needed. ReleaseAll despawns four of
 * these panels, while the account panel is despawned by HideTopAccountPanel. OnClickItem turns a
 * clicked widget's name into an object kind, id and amount and opens the matching info popup.
 */
using UnityEngine;
using Assets.GameClient.Script.Data;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;

public class CommonUIManager : SingletonAsComponent<CommonUIManager> 
{
	private TutorialPanel tutorialPanel;
	private SceneCommonDevMessage devMessagePanel;
	private SceneCommonNPCTalk npcTalkPanel;
	private SceneCommonStoryTitle storyTitlePanel;
	private HeroInfoPopupUI heroInfoPopup;
	private AccountResourcePanel accountResourcePanel;
	private TooltipPanel toolTip;

	public static CommonUIManager Instance
	{
		get
		{
			return _Instance as CommonUIManager;
		}
	}

	/// <summary>
	/// The parameter is passed by value, so setting comp to null does not clear the caller's field.
	/// ReleaseAll clears its fields itself.
	/// </summary>
	private void ReleaseComponent<T>( T comp ) where T : Component
	{
		if( comp != null )
		{
			PrefabPoolingSingletonComponent.Instance.Despawn( comp.gameObject );
		}
		comp = null;
	}

	/// <summary>
	/// Despawns the tutorial, NPC talk, story title and hero info panels and clears their fields
	/// here, so the next use of each getter spawns a fresh one.
	/// </summary>
	public void ReleaseAll()
	{
		ReleaseComponent( heroInfoPopup );
		ReleaseComponent( npcTalkPanel );
		ReleaseComponent( tutorialPanel );
		ReleaseComponent( storyTitlePanel );

		heroInfoPopup = null;
		npcTalkPanel = null;
		tutorialPanel = null;
		storyTitlePanel = null;
	}

	#region Tutorial

	private TutorialPanel Tutorial
	{
		get
		{
			// When GameObjectService.IsComponentNull reports the cached panel missing, a new one
			// is spawned with Scene lifecycle and attached under the current UI root; if Spawn
			// returns null the getter returns the unchanged field. The other panel getters follow
			// the same pattern.
			if( GameObjectService.IsComponentNull( tutorialPanel ) )
			{
				GameObject prefab = ResourceWrapper.Load<GameObject>( "Prefab/UI/Scene/SceneCommonPanel/Panel_Tutorial" );
				GameObject go = PrefabPoolingSingletonComponent.Instance.Spawn( prefab, GameObjectLifecycle.Scene );
				if( go != null )
				{
					GameObjectService.AddChildInstance( SceneManager.Instance.GetCurrentSceneUIRoot().gameObject, go );

					tutorialPanel = go.GetComponent<TutorialPanel>();
				}
			}

			return tutorialPanel;
		}
	}

	public void ShowTutorialBalloon( string strText, TutorialStep step )
	{
		Tutorial.ShowTutorialBalloon( strText, step );
	}

	public void SetTutorialScreen( bool bSet )
	{
		Tutorial.SetTutorialScreen( bSet );
	}

	public void InitTutorialBalloonDrag()
	{
		Tutorial.InitTutorialBalloonDrag();
	}

	public void AdvanceTutorialBalloonDrag()
	{
		Tutorial.AdvanceTutorialBalloonDrag();
	}

	public void ShowTutorialBalloonDrag( string strText, TutorialStep step )
	{
		Tutorial.ShowTutorialBalloonDrag( strText, step );
	}

	public void ShowTutorialBalloonObject( string strText, TutorialStep step )
	{
		Tutorial.ShowTutorialBalloonObject( strText, step );

		if( step.move_main_camera )
		{
			// The camera is found by its exact object name, including the two spaces, and its
			// tween is rewound and replayed from the start each time such a step is shown.
			UITweener tween = GameObject.Find( "1.  MainCamera" ).GetComponent<UITweener>();
			if( tween != null )
			{
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}
	}

	#endregion Tutorial


	#region Dev Message

	private SceneCommonDevMessage DevMessagePanel
	{
		get
		{
			if( GameObjectService.IsComponentNull<SceneCommonDevMessage>( devMessagePanel ) )
			{
				GameObject prefab = ResourceWrapper.Load<GameObject>( "Prefab/UI/Scene/SceneCommonPanel/Panel_Dev" );
				GameObject go = PrefabPoolingSingletonComponent.Instance.Spawn( prefab, GameObjectLifecycle.Scene );
				if( go != null )
				{
					Transform trRootTransform = SceneManager.Instance.GetCurrentSceneUIRoot();
					// Unlike the other getters, this one tolerates a missing UI root by leaving
					// the panel unparented while still caching its component.
					if( trRootTransform != null )
					{
						GameObjectService.AddChildInstance( trRootTransform.gameObject, go );
					}

					devMessagePanel = go.GetComponent<SceneCommonDevMessage>();
				}
			}

			return devMessagePanel;
		}
	}

	public void ShowDevMessage( string strMessage )
	{
	}

	#endregion Dev Message

	#region NPC Talk

	private SceneCommonNPCTalk NpcTalk
	{
		get
		{
			if( GameObjectService.IsComponentNull<SceneCommonNPCTalk>( npcTalkPanel ) )
			{
				GameObject prefab = ResourceWrapper.Load<GameObject>( "Prefab/UI/Scene/SceneCommonPanel/Panel_Guide" );
				GameObject go = PrefabPoolingSingletonComponent.Instance.Spawn( prefab, GameObjectLifecycle.Scene );

				if( go != null )
				{
					GameObjectService.AddChildInstance( SceneManager.Instance.GetCurrentSceneUIRoot().gameObject, go );

					npcTalkPanel = go.GetComponent<SceneCommonNPCTalk>();
				}
			}

			return npcTalkPanel;
		}
	}

	public void ShowNPCTalk( string strText, 
							 int idNPC = 1, 
							 bool npc_leftside = true, 
							 bool npc_clear = false, 
							 float delay = 0.0f, 
							 bool bRemoveScreen = false, 
							 bool isStory = false, 
							 int idNPCBack = 0, 
							 string strTitle = "", 
							 int subType = 0,
							 string sound = "")
	{
		// CloseNPCTalk only deactivates the panel without despawning it, so the show, disappear
		// and reset calls reactivate it before forwarding.
		if( NpcTalk.gameObject.activeSelf == false )
		{
			NpcTalk.gameObject.SetActive( true );
		}

		NpcTalk.ShowNPCTalk( strText, idNPC, npc_leftside, npc_clear, delay, bRemoveScreen, isStory, idNPCBack, strTitle, subType, sound );
	}

	public void CloseNPCTalk()
	{
		if( NpcTalk.gameObject.activeSelf == true )
		{
			NpcTalk.gameObject.SetActive( false );
		}
	}

	public void ProcessNPCDisappear( int idNPC, bool npc_leftside )
	{
		if( NpcTalk.gameObject.activeSelf == false )
		{
			NpcTalk.gameObject.SetActive( true );
		}

		NpcTalk.ProcessNPCDisappear( idNPC, npc_leftside );
	}

	public void ResetNPCTalk()
	{
		if( NpcTalk.gameObject.activeSelf == false )
		{
			NpcTalk.gameObject.SetActive( true );
		}

		NpcTalk.ResetNPCTalk();
	}
	#endregion NPC Talk

	#region Story Title

	private SceneCommonStoryTitle StoryTitlePanel
	{
		get
		{
			if( GameObjectService.IsComponentNull<SceneCommonStoryTitle>( storyTitlePanel ) )
			{
				GameObject prefab = ResourceWrapper.Load<GameObject>( "Prefab/UI/Scene/SceneCommonPanel/Panel_StoryTitle" );
				GameObject go = PrefabPoolingSingletonComponent.Instance.Spawn( prefab, GameObjectLifecycle.Scene );

				if( go != null )
				{
					GameObjectService.AddChildInstance( SceneManager.Instance.GetCurrentSceneUIRoot().gameObject, go );
					
					storyTitlePanel = go.GetComponent<SceneCommonStoryTitle>();
				}
			}

			return storyTitlePanel;
		}
	}

	public void ShowStoryTitle( string strTitle, string strDesc, bool isTutorial )
	{
		// The story title is reactivated here because HideStoryTitle only deactivates it; the
		// cached panel stays until ReleaseAll.
		if( StoryTitlePanel.isActiveAndEnabled == false )
		{
			StoryTitlePanel.gameObject.SetActive( true );
		}

		StoryTitlePanel.Init( strTitle, strDesc, isTutorial );
	}

	public void HideStoryTitle()
	{
		StoryTitlePanel.gameObject.SetActive( false );
	}

	#endregion Story Title


	private HeroInfoPopupUI HeroInfoPopup
	{
		get
		{
			if( GameObjectService.IsComponentNull<HeroInfoPopupUI>( heroInfoPopup ) )
			{
				GameObject prefab = ResourceWrapper.Load<GameObject>( "Prefab/UI/Scene/SceneCommon/HeroInfoPopup" );
				GameObject go = PrefabPoolingSingletonComponent.Instance.Spawn( prefab, GameObjectLifecycle.Scene );

				if( go != null )
				{
					GameObjectService.AddChildInstance( SceneManager.Instance.GetCurrentSceneUIRoot().gameObject, go );

					heroInfoPopup = go.GetComponent<HeroInfoPopupUI>();
				}
			}

			return heroInfoPopup;
		}
	}

	public void ShowHeroInfoPopup( int heroId, MatchTypes matchType )
	{
		// Init runs before Show, so the popup already holds the hero and match type when Show is
		// called.
		HeroInfoPopup.Init( heroId, matchType );
		HeroInfoPopup.Show();
	}


	private bool IsTopAccountPanelVisible
	{
		get
		{
			// No cached panel counts as not visible, so chat forwarding and the early return in
			// ShowTopAccountPanel depend on the panel being spawned and active.
			if( accountResourcePanel == null )
			{
				return false;
			}
			else
			{
				return accountResourcePanel.isActiveAndEnabled;
			}
		}
	}

	#region Top Account Resource Panel

	private AccountResourcePanel AccountResourcePanel
	{
		get
		{
			if( GameObjectService.IsComponentNull<AccountResourcePanel>( accountResourcePanel ) )
			{
				// Spawned through the path overload with Game lifecycle, unlike the Scene
				// lifecycle used for the other panels.
				GameObject spawned = PrefabPoolingSingletonComponent.Instance.Spawn( "Prefab/UI/Scene/SceneCommonPanel/Panel_AccountResource", GameObjectLifecycle.Game );
				if( spawned != null )
				{
					GameObjectService.AddChildInstance( SceneManager.Instance.GetCurrentSceneUIRoot().gameObject, spawned );
					
					accountResourcePanel = spawned.GetComponent<AccountResourcePanel>();
				}
			}

			return accountResourcePanel;
		}
	}

	public void ShowTopAccountPanel()
	{
		// Returning early when already visible means resources are refreshed only when the panel
		// goes from hidden to shown; the tooltip is closed on each such show.
		if( IsTopAccountPanelVisible )
		{
			return;
		}

		AccountResourcePanel.RefreshAccountResource();

		AccountResourcePanel.gameObject.SetActive( true );
	    EnableAnnouncement();

	    CloseTooltip();
	}

    public void HideTopAccountPanel()
    {
        if (accountResourcePanel != null)
        {
            // Hiding despawns the panel and clears the field, so the next ShowTopAccountPanel
            // spawns a new one and refreshes it.
            PrefabPoolingSingletonComponent.Instance.Despawn(accountResourcePanel.gameObject);
            accountResourcePanel = null;
        }

        CloseTooltip();
    }

    public void EnableAnnouncement()
	{
		// Announcements change only when an account panel is cached; otherwise the call does
		// nothing.
		if( GameObjectService.IsComponentNotNull<AccountResourcePanel>( accountResourcePanel ) )
		{
			accountResourcePanel.EnableAnnouncement();
		}
	}

	public void DisableAnnouncement()
	{
		if( GameObjectService.IsComponentNotNull<AccountResourcePanel>( accountResourcePanel ) )
		{
			accountResourcePanel.DisableAnnouncement();
		}
	}

	
	public void ProcessChatMessage( ChatType type, string chatMessage )
	{
		// Chat messages arriving while the panel is hidden or not spawned are dropped, not queued.
		if( IsTopAccountPanelVisible )
		{
			accountResourcePanel.ProcessChatMessage(type, chatMessage);
		}
	}

	#endregion Top Account Resource Panel

	#region Tooltip Panel

	public void ShowTooltip( string text )
	{
		// The null check after creation covers a failed spawn, in which case no tooltip is shown.
		CreateTooltipPanel();

		if( GameObjectService.IsComponentNull<TooltipPanel>( toolTip ) ) 
		{
			return;
		}

		if( toolTip.isActiveAndEnabled == false )
		{
			toolTip.gameObject.SetActive( true );
		}

		toolTip.ShowTextToggle( text );
	}

	public void CloseTooltip()
	{
		if( GameObjectService.IsComponenetUpdatable<TooltipPanel>( toolTip ) )
		{
			toolTip.CloseTooltip();
		}
	}

	private void CreateTooltipPanel()
	{
		if( GameObjectService.IsComponentNull<TooltipPanel>( toolTip ) )
		{
			GameObject prefab = ResourceWrapper.Load<GameObject>( "Prefab/UI/Scene/SceneCommonPanel/Panel_Tooltip" );
			GameObject go = PrefabPoolingSingletonComponent.Instance.Spawn( prefab, GameObjectLifecycle.Scene );
			if( go != null )
			{
				GameObjectService.AddChildInstance( SceneManager.Instance.GetCurrentSceneUIRoot().gameObject, go );

				toolTip = go.GetComponent<TooltipPanel>();
				// Init runs once, right after the tooltip is spawned, not on every ShowTooltip.
				toolTip.Init();
			}
		}
	}

	#endregion Tooltip Panel

	public void OnClickItem()
	{
		string spriteName = UICamera.currentTouch.current.name;
		DebugTools.Log( "Item Clicked = " + spriteName );
        
        // Tutorial 중에는 평상시 버튼을 누르지 못하게 합니다.
        if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
        {
            return;
        }

		// The widget name is split on underscores and needs at least four parts: the first is
		// ignored and the next three are kind, id and amount, e.g. x_3_1001_5 gives kind 3, id
		// 1001, amount 5. Each of those three must be an integer, as int.Parse throws otherwise.
		string[] names = spriteName.Split( new char[] { '_' } );
		if( names.Length < 4 )
		{
			return;
		}

		int kind = int.Parse( names[ 1 ] );	
		int idObject = int.Parse( names[ 2 ] );
		int amount = int.Parse( names[ 3 ] );

		// The depth of the nearest UIPanel at or above the clicked widget is passed to the item
		// info popup.
		int parentPanelDepth = GetParentPanelDepth( UICamera.currentTouch.current.transform );

		ObjectKind objectKind = (ObjectKind)kind;
		// Equipment and any unlisted kind open the same general item popup with identical
		// arguments; a hero opens the collection popup on its basic info tab, and a strategy card
		// passes only its id to the info box.
		switch( objectKind )
		{
		case ObjectKind.KIND_HERO:
			SceneManager.Instance.ShowPopup<SceneCollectionHeroInfo>( PopupType.CollectionHero, ( popup ) =>
			{     
				popup.Show();
				popup.Init( idObject, SceneCollectionHeroInfo.CollectionHeroInfoTabType.BasicInfo );
			} );
			break;

		case ObjectKind.KIND_EQUIPMENT:
			SceneManager.Instance.ShowPopup<ItemInfoPopupGeneral>( PopupType.ItemInfoGeneral, ( popup ) =>
			{

				popup.Init( kind, idObject, amount, parentPanelDepth );
			} );
			break;

		case ObjectKind.KIND_STRATEGYCARD:
			SceneManager.Instance.ShowStrategyCardInfoBox( idObject );
			break;

		case ObjectKind.KIND_SKIN:
			// A skin opens its hero's collection popup on the Skin tab and queues a message
			// carrying the skin id; an unknown skin id opens nothing.
			SkinClientCSV skinCsv = SkinClientRepository.Instance.Find( idObject );

			if( skinCsv != null )
			{
				SceneManager.Instance.ShowPopup<SceneCollectionHeroInfo>( PopupType.CollectionHero, ( popup ) =>
				{     
					popup.Show();
					popup.Init( skinCsv.HeroId, SceneCollectionHeroInfo.CollectionHeroInfoTabType.Skin );
					MessagingSystem.Instance.QueueMessage( new TouchSkinThumbMessage( idObject ) );
				} );
			}
			break;

		default:
			SceneManager.Instance.ShowPopup<ItemInfoPopupGeneral>( PopupType.ItemInfoGeneral, ( popup ) =>
			{
				popup.Init( kind, idObject, amount, parentPanelDepth );
			} );
			break;

		}
	}

	private int GetParentPanelDepth( Transform widget )
	{
		// Walks up the parent chain, checking the widget itself first, until a transform carrying
		// a UIPanel is found.
		UIPanel parentPanel = widget.GetComponent<UIPanel>();
		if( parentPanel != null )
		{
			return parentPanel.depth;
		}

		return GetParentPanelDepth( widget.transform.parent );
	}
}
