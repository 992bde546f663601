/*
 * Base behaviour for a scene. On enable it subscribes to the back-key event, and on disable it
 * unsubscribes. Start finds the UIRoot, either serialized or the first one in the scene named "UI
 * Root". It passes that root's transform to SceneManager, fits NGUI heights to the screen, queues
 * a button-activation message and blocks UI input for 0.3 seconds. Three frames later it runs the
 * action the previous scene registered. The back key leads to the previous scene only when no
 * panel, tutorial or story is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneBase : MonoBehaviour
{
	[SerializeField]
	UIRoot uiRoot;
	public Transform trUIRoot { get { return uiRoot != null ? uiRoot.gameObject.transform : null; } }

	public static PopupType ShowPopupOnStart = PopupType.None;
	
	protected virtual void OnEnable()
	{
		InputNotifier.Instance.BackKeyPressed += Instance_BackKeyPressed;
	}
	
	protected virtual void Start()
	{
		InitScene();
		SceneManager.Instance.BlockUIInteraction(0.3f);
	}
	
	protected virtual void OnDisable()
	{
		InputNotifier.Instance.BackKeyPressed -= Instance_BackKeyPressed;
	}
	
	private void Instance_BackKeyPressed(object sender, EventArgs e)
	{
		// A positive tutorial or story id means one is running, so the back key is ignored then.
		if(!SceneManager.Instance.HasPanel() 
		   && TutorialManager.Instance.GetCurrentTutorialId() <= 0
		   && StoryManager.Instance.GetCurrentStoryId() <= 0)
		{
			OnBackButtonPressed();
		}
	}
	
	protected virtual void OnBackButtonPressed()
	{
		SoundEffectManager.Instance.PlayClip("sfx_click_back", true);
		SceneManager.Instance.GoPrevScene();
	}
	
	protected virtual void InitScene()
	{
		// FindUIRoot must run first, because the next two calls read uiRoot. Both tolerate null:
		// registration passes null, and SetUIResolution logs an error.
		FindUIRoot();
		RegisterToSceneManager();
		SetUIResolution();
		
		MessagingSystem.Instance.QueueMessage(new AccountResourceActivateButtonsMessage());
	}
	
	private void FindUIRoot()
	{
		// find UI Root in scene
		if(uiRoot == null)
		{
			var uiRoots = FindObjectsOfType<UIRoot>();
			for(int i = 0; i < uiRoots.Length; i++)
			{
				if(uiRoots[i].name == "UI Root")
				{
					uiRoot = uiRoots[i];
					break;
				}
			}
		}
	}
	
	protected void SetUIResolution()
	{
		if(uiRoot == null)
		{
			Debug.LogError("UIRoot is null");
			return;
		}
		
		// True when width/height is at most 1280/720. For example, 1920x1080 gives 1382400/1382400
		// = 1, so it is adjusted. Screens wider than 16:9 keep their existing UIRoot heights.
		if((float)720 * Screen.width / ((float)1280 * Screen.height) <= 1f)
		{
			// Integer division truncates before the float conversion. For 1920x1200,
			// 1280*1200/1920 = 800. Pinning all three heights keeps the layout 1280 units wide.
			float h = 1280 * Screen.height / Screen.width;
			uiRoot.manualHeight = (int)h;
			uiRoot.minimumHeight = (int)h;
			uiRoot.maximumHeight = (int)h;
		}
	}
	
	private void RegisterToSceneManager()
	{
		SceneManager.Instance.SetCurrentSceneUIRoot(uiRoot != null ? uiRoot.transform : null);
		
		StartCoroutine(ExecuteRegistered());
	}
	
	/// <summary>
	/// Unlike the back-key path, this runs without the panel, tutorial or story checks.
	/// </summary>
	public virtual void OnClickBack()
	{
		SoundEffectManager.Instance.PlayClip("sfx_click_back", true);
		SceneManager.Instance.GoPrevScene();
	}
	
	private IEnumerator ExecuteRegistered()
	{
		// The registered action runs only after three end-of-frame waits.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		SceneManager.Instance.ExecuteActionRegisteredInPreviousScene();
	}
}
