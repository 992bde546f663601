/*
 * Drives three tutorial overlays (a plain balloon, a drag balloon and an object balloon) and a
 * separate full-screen tutorial screen. Awake hides the three balloons. Each public Show method
 * starts a coroutine that resets its balloon, waits step.delay seconds (or until end of frame when
 * the delay is not positive), and then fills in text. The plain and drag coroutines clone the
 * active object named by step.button onto the balloon and route its click to the balloon
 * component's MsgClicked. The object coroutine instead makes widgets follow that object on screen.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;


using Assets.GameClient.Script.Data;
using VALMEBEX.GameLogic.Data;

public partial class TutorialPanel : MonoBehaviour
{
	/// <summary>
	/// Needs a SceneCommonTutorialBalloon, a Collider, and a "back_alpha" child holding a UISprite
	/// and a Collider.
	/// </summary>
	[SerializeField]
	private GameObject tutorialBalloon;

	/// <summary>
	/// Needs a SceneCommonTutorialBalloonDrag. An optional "text" child with a UILabel receives the
	/// message.
	/// </summary>
	[SerializeField]
	private GameObject tutorialBalloonDrag;

	/// <summary>
	/// Needs a SceneCommonTutorialBalloonObject plus children "back_alpha" and "back" with
	/// UISprites and "text" with a UILabel.
	/// </summary>
	[SerializeField]
	private GameObject tutorialBalloonObject;

	/// <summary>
	/// Only SetTutorialScreen changes this object; Initialize leaves it as it is.
	/// </summary>
	[SerializeField]
	private GameObject tutorialScreen;


	private void Awake ()
	{
		Initialize();	
	}
	
	/// <summary>
	/// Runs from Awake, so every balloon starts hidden before any Show coroutine activates one. An
	/// unassigned field throws here.
	/// </summary>
	private void Initialize ()
	{
		tutorialBalloon.gameObject.SetActive(false);	
		tutorialBalloonDrag.gameObject.SetActive(false);
		tutorialBalloonObject.gameObject.SetActive(false);
	}

	/// <summary>
	/// Stamps the drag start with Time.time and swaps the hand hint for the target and arrow. This
	/// is the reverse of InitTutorialBalloonDrag.
	/// </summary>
	public void AdvanceTutorialBalloonDrag()
	{
		tutorialBalloonDrag.GetComponent<SceneCommonTutorialBalloonDrag>().dragStartTime = Time.time;
		tutorialBalloonDrag.GetComponent<SceneCommonTutorialBalloonDrag>().handObj.SetActive(false);

		tutorialBalloonDrag.GetComponent<SceneCommonTutorialBalloonDrag>().targetObj.SetActive(true);
		tutorialBalloonDrag.GetComponent<SceneCommonTutorialBalloonDrag>().arrowObj.SetActive(true);

	}

	/// <summary>
	/// The drag coroutine calls this on every show, so a balloon left in the advanced state returns
	/// to the hand hint.
	/// </summary>
	public void InitTutorialBalloonDrag()
	{
		tutorialBalloonDrag.GetComponent<SceneCommonTutorialBalloonDrag>().handObj.SetActive(true);

		tutorialBalloonDrag.GetComponent<SceneCommonTutorialBalloonDrag>().targetObj.SetActive(false);
		tutorialBalloonDrag.GetComponent<SceneCommonTutorialBalloonDrag>().arrowObj.SetActive(false);

	}

	/// <summary>
	/// Coroutines run on this MonoBehaviour and stop if its GameObject is deactivated or destroyed.
	/// </summary>
	public void ShowTutorialBalloonDrag(string strText, TutorialStep step)
	{
		StartCoroutine(ShowTutorialBalloonDragCoroutine(strText, step));
	}

	/// <summary>
	/// Shows the drag balloon with the hand hint after the step delay, with the text and a copy of
	/// the step's button on top; clicking the copy (MsgClicked) completes the step.
	/// </summary>
	private IEnumerator ShowTutorialBalloonDragCoroutine(string strText, TutorialStep step)
	{
		SceneCommonTutorialBalloonDrag balloonDrag = tutorialBalloonDrag.GetComponent<SceneCommonTutorialBalloonDrag>();
		tutorialBalloonDrag.SetActive(true);
		InitTutorialBalloonDrag();

		// A delay of 1.5 waits 1.5 seconds. A delay of 0 or less waits only to the end of the
		// current frame before the text and button are set.
		if( step.delay>0f )
		{
			yield return new WaitForSeconds(step.delay);
		}
		else
		{
			yield return new WaitForEndOfFrame();
		}

		Transform textObj = tutorialBalloonDrag.transform.FindChild("text");
		if (textObj != null)
		{
			textObj.GetComponent<UILabel>().text = strText;
		}

		// GameObject.Find returns only active objects. With no path or no match, no copy is made
		// and the hand keeps its earlier position.
		GameObject srcButtonObj = string.IsNullOrEmpty(step.button) ? null : GameObject.Find(step.button);
		if (srcButtonObj != null)
		{
			// The copy keeps the original's name, which MsgClicked finds and destroys.
			balloonDrag.originalButtonPath = step.button;
			GameObject buttonInstance = (GameObject)GameObject.Instantiate(srcButtonObj);
			buttonInstance.transform.parent = tutorialBalloonDrag.transform;
			buttonInstance.transform.position = srcButtonObj.transform.position;
			buttonInstance.transform.localScale = srcButtonObj.transform.localScale;
			buttonInstance.name = srcButtonObj.name;
			balloonDrag.strButtonName = srcButtonObj.name;

			// MsgClicked is appended after any click handlers cloned along with the copy.
			if (buttonInstance.GetComponent<UIEventTrigger>() == null)
			{
				buttonInstance.AddComponent<UIEventTrigger>();
			}
			buttonInstance.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(balloonDrag, "MsgClicked"));
			// The offsets have no z, so the copy's z is kept. For example, a copy at (200,-50,0)
			// with offsets (30,-40) puts the hand at (230,-90,0).
			balloonDrag.handObj.transform.localPosition = buttonInstance.transform.localPosition + new Vector3(step.hand_offset_x, step.hand_offset_y);
		}

		yield return null;
	}

	/// <summary>
	/// Shows the plain balloon in two phases. Before the delay, it clears the backdrop, hides the
	/// text panel and hand, and fills the speaker header. After the delay, it plays the voice and
	/// then sets the backdrop, text, highlight copies and button copy.
	/// </summary>
	private IEnumerator ShowTutorialBalloonCoroutine(string strText, TutorialStep step)
	{
		float delay = step.delay;
		string srcButtonObjPath = step.button;
		string[] listHighlightObjPaths = step.ui_highlights;

		#region Tutorial Balloon Setting
		///TutorialBalloon Setting
		tutorialBalloon.SetActive(true);
		
		// The backdrop stays fully transparent during the wait, so nothing dims before the content
		// appears.
		tutorialBalloon.transform.FindChild("back_alpha").GetComponent<UISprite>().alpha = 0f;
		GameObject textPanel 						= tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().textPanel;
		UILabel textLabel 							= tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().textLabel;
		// Set to the path for now. It is overwritten with the object's name if the button is found
		// further down.
		tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().strButtonName = srcButtonObjPath;
		UISprite thumbSprite 						= tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().thumbSprite;
		UITexture thumbTexture 						= tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().thumbTexture;
		UILabel titleLabel 							= tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().titleLabel;
		
		if (thumbSprite != null && thumbTexture != null && titleLabel != null)
		{
			// Ids below 10000 are looked up as NPCs, falling back to the unknown NPC, with a
			// sprite from the "NewGameUI" atlas. Ids of 10000 and above are looked up as heroes,
			// using the default skin's thumb texture and the hero's localised name. A missing skin
			// or hero leaves the previous texture or title in place.
			if (step.npc_id < 10000)
			{
				thumbSprite.gameObject.SetActive(true);
				thumbTexture.gameObject.SetActive(false);
				NpcInfoCSV npcInfo = GameData.NpcInfoRepository.Instance.Find(step.npc_id);
				if (npcInfo == null)
				{
					npcInfo = GameData.NpcInfoRepository.Instance.GetNpcUnknownInfo();
				}
				
				titleLabel.text = npcInfo.Name;
				NGUIService.SetUISprite("NewGameUI", npcInfo.SpriteName, thumbSprite, false);
			}
			else
			{
				thumbSprite.gameObject.SetActive(false);
				thumbTexture.gameObject.SetActive(true);
				SkinClientCSV skinInfo = SkinClientRepository.Instance.FindDefaultByHeroId(step.npc_id);
				if (skinInfo != null)
				{
					string imagepath = "Textures/HeroUI/" + skinInfo.textureDir + "/thumb";
					thumbTexture.mainTexture = ResourceWrapper.Load(imagepath, typeof(Texture)) as Texture;
				}
				
				HeroClientCSV heroInfo = HeroClientCSVRepository.Instance.Find(step.npc_id);
				if (heroInfo != null)
				{
					titleLabel.text = heroInfo.localname;
				}
			}
		}
		
		if (tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().handObj != null )
		{
			tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().handObj.SetActive(false);
		}
		
		if (textPanel != null)
		{
			textPanel.SetActive(false);
		}

		// IsBlocked stays true for the whole wait and is cleared when it ends. With no delay it is
		// cleared at once.
		if( delay>0f )
		{
			tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().IsBlocked = true;
			yield return new WaitForSeconds(delay);
			tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().IsBlocked = false;
		}
		else
		{
			tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().IsBlocked = false;
		
			yield return new WaitForEndOfFrame();
		}
		
		///Setting Process
		if (string.IsNullOrEmpty(step.sound) == false)
		{
			SoundEffectManager.Instance.PlayVoice(step.sound, 0f);
		}

		UISprite tutorialBalloonBackAlphaSprite = tutorialBalloon.transform.FindChild("back_alpha").GetComponent<UISprite>();
		// With remove_screen set, the backdrop gets alpha 0.01, which is nearly invisible.
		// Otherwise it is fully opaque.
		tutorialBalloonBackAlphaSprite.alpha = (step.remove_screen == true) ? 0.01f : 1f;

		// Empty text leaves the panel hidden. Otherwise pos_array needs at least two entries, and
		// y is negated: [120, 80] gives (120,-80,0).
		if (!string.IsNullOrEmpty(strText))
		{
			textPanel.SetActive(true);
			
			if( step.pos_array != null && step.pos_array.Length > 1 )
			{
				textPanel.transform.localPosition = new Vector3( step.pos_array[0], step.pos_array[1]*-1f );
			}

			textLabel.text = strText;
		}
		
		// Each found highlight is cloned under highlightParent at the source's world position and
		// registered through AddHighlightUI. Empty or unmatched paths are skipped.
		if (listHighlightObjPaths != null)
		{
			DebugTools.Log("Highlight path = " + string.Join(",", listHighlightObjPaths));
			for (int nIndex = 0; nIndex < listHighlightObjPaths.Length; ++nIndex)
			{
				string path = listHighlightObjPaths[nIndex];
				if (!string.IsNullOrEmpty(path))
				{
					GameObject objHighlight = GameObject.Find(path);
					if(objHighlight != null)
					{
						GameObject objHighlightInstance = (GameObject)GameObject.Instantiate(objHighlight);
						objHighlightInstance.transform.parent = tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().highlightParent.transform;
						objHighlightInstance.transform.position = objHighlight.transform.position;
						objHighlightInstance.transform.localScale = objHighlight.transform.localScale;
						objHighlightInstance.name = objHighlight.name;
						tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().AddHighlightUI(objHighlightInstance);
					}
				}
			}
		}
		
		DebugTools.Log("Button path = " + srcButtonObjPath);

		if (!string.IsNullOrEmpty(srcButtonObjPath))
		{
			GameObject srcButtonObj = GameObject.Find(srcButtonObjPath);
			if(srcButtonObj != null)
			{
				#region Clone
				// Both colliders are enabled only when a copy is made. If a path is given but no
				// object is found, the colliders are left as they were.
				tutorialBalloon.transform.FindChild("back_alpha").GetComponent<Collider>().enabled = true;
				
				tutorialBalloon.GetComponent<Collider>().enabled = true;
				
				tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().originalButtonPath = srcButtonObjPath;
				GameObject buttonInstance = (GameObject)GameObject.Instantiate(srcButtonObj);
				buttonInstance.transform.parent = tutorialBalloon.transform;
				buttonInstance.transform.position = srcButtonObj.transform.position;
				buttonInstance.transform.localScale = srcButtonObj.transform.localScale;
				buttonInstance.name = srcButtonObj.name;

				// NGUI draws higher depths on top, so every panel and widget in the copy is lifted
				// by 1000 (depth 5 becomes 1005) to render over lower-depth UI.
				UIPanel[] panels = buttonInstance.GetComponentsInChildren<UIPanel>();
				for (int i = 0; i < panels.Length; ++i)
				{
					UIPanel panel = panels[i];
					panel.depth += 1000;
				}
				
				UIWidget[] widgets = buttonInstance.GetComponentsInChildren<UIWidget>();
				for (int i = 0; i < widgets.Length; ++i)
				{
					UIWidget widget = widgets[i];
					widget.depth += 1000;
				}
				
				tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().strButtonName = srcButtonObj.name;
				// With scene_change set, MsgClicked is inserted first so it runs before the copied
				// handlers. Otherwise it runs after them. UIButton takes precedence over
				// UIEventTrigger, and a trigger is added only when neither is present.
				if (step.scene_change)
				{
					if (buttonInstance.GetComponent<UIButton>() != null)
					{
						buttonInstance.GetComponent<UIButton>().onClick.Insert(0, new EventDelegate(tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>(), "MsgClicked"));
					}
					else if (buttonInstance.GetComponent<UIEventTrigger>() != null)
					{
						buttonInstance.GetComponent<UIEventTrigger>().onClick.Insert(0, new EventDelegate(tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>(), "MsgClicked"));
					}
					else
					{
						buttonInstance.AddComponent<UIEventTrigger>();
						buttonInstance.GetComponent<UIEventTrigger>().onClick.Insert(0, new EventDelegate(tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>(), "MsgClicked"));
					}
				}
				else
				{
					if (buttonInstance.GetComponent<UIButton>() != null)
					{
						buttonInstance.GetComponent<UIButton>().onClick.Add(new EventDelegate(tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>(), "MsgClicked"));
					}
					else if (buttonInstance.GetComponent<UIEventTrigger>() != null)
					{
						buttonInstance.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>(), "MsgClicked"));
					}
					else
					{
						buttonInstance.AddComponent<UIEventTrigger>();
						buttonInstance.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>(), "MsgClicked"));
					}
				}

				if (tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().handObj != null )
				{
					tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().handObj.SetActive(true);
					tutorialBalloon.GetComponent<SceneCommonTutorialBalloon>().handObj.transform.localPosition = buttonInstance.transform.localPosition + new Vector3(step.hand_offset_x, step.hand_offset_y);
				}
				#endregion Clone
			}
		}
		else
		{
			// With no button path, the balloon's collider is disabled, while the back_alpha
			// collider keeps its state.
			tutorialBalloon.GetComponent<Collider>().enabled = false;
		}
		#endregion Tutorial Balloon Setting

		yield return null;
	}

	public void ShowTutorialBalloon(string strText, TutorialStep step)
	{
		StartCoroutine(ShowTutorialBalloonCoroutine(strText, step));
	}

	/// <summary>
	/// Nothing is cloned here. Instead, the button and hand widgets follow step.button on screen
	/// through UIFollowTarget, mapping from the camera named "1.  MainCamera" to the "UI
	/// Root/Camera" camera.
	/// </summary>
	private IEnumerator ShowTutorialBalloonObjectCoroutine(string strText, TutorialStep step)
	{
		float delay = step.delay;
		string srcButtonObjPath = step.button;

		GameObject handObj = tutorialBalloonObject.GetComponent<SceneCommonTutorialBalloonObject>().handObj;
		GameObject buttonObj = tutorialBalloonObject.GetComponent<SceneCommonTutorialBalloonObject>().buttonObj;
		
		tutorialBalloonObject.SetActive(true);
		
		// These alphas are zeroed here and not restored in this method.
		tutorialBalloonObject.transform.FindChild("back_alpha").GetComponent<UISprite>().alpha = 0f;
		tutorialBalloonObject.transform.FindChild("back").GetComponent<UISprite>().alpha = 0f;
		tutorialBalloonObject.transform.FindChild("text").GetComponent<UILabel>().alpha = 0f;		
		
		handObj.SetActive(false);
		buttonObj.SetActive(false);

		if( delay>0f )
		{
			yield return new WaitForSeconds(delay);
		}
		else
		{
			yield return new WaitForEndOfFrame();
		}

		tutorialBalloonObject.SetActive(true);
		
		tutorialBalloonObject.transform.FindChild("text").GetComponent<UILabel>().text = strText;
		
		GameObject srcButtonObj = GameObject.Find(step.button);
		UnityEngine.Camera srcUICamera = UnityEngine.GameObject.Find("1.  MainCamera").GetComponent<UnityEngine.Camera>();
		
		// Forwards the whole step to SceneMain as "ShowTutorialBuilding".
		SceneManager.SendMessage<SceneMain>("ShowTutorialBuilding", step );
		
		buttonObj.SetActive(true);

		buttonObj.GetComponent<UIFollowTarget>().uiCamera = UnityEngine.GameObject.Find("UI Root/Camera").GetComponent<Camera>();
		buttonObj.GetComponent<UIFollowTarget>().gameCamera = srcUICamera;
		buttonObj.GetComponent<UIFollowTarget>().target = srcButtonObj.transform;
		buttonObj.GetComponent<UIFollowTarget>().Offset = new Vector3(step.circle_offset_x, step.circle_offset_y);
		
		handObj.SetActive(true);
		handObj.GetComponent<UIFollowTarget>().uiCamera = UnityEngine.GameObject.Find("UI Root/Camera").GetComponent<Camera>();
		handObj.GetComponent<UIFollowTarget>().gameCamera = srcUICamera;
		handObj.GetComponent<UIFollowTarget>().target = srcButtonObj.transform;
		// The hand sits at the circle offset plus (100,-85) plus the hand offsets. A circle offset
		// of (0,20) with a hand offset of (10,5) gives (110,-60).
		handObj.GetComponent<UIFollowTarget>().Offset = new Vector3(step.circle_offset_x + 100 + step.hand_offset_x, step.circle_offset_y - 85 + step.hand_offset_y);

		// Records the followed object on the balloon component.
		tutorialBalloonObject.GetComponent<SceneCommonTutorialBalloonObject>().parentObj = srcButtonObj;

		yield return null;
	}

	public void ShowTutorialBalloonObject(string strText, TutorialStep step)
	{
		StartCoroutine(ShowTutorialBalloonObjectCoroutine(strText, step));
	}

	public void SetTutorialScreen(bool bSet)
	{
		tutorialScreen.SetActive(bSet);
	}
}
