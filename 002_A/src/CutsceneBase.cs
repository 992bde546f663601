using UnityEngine;

/// <summary>
/// Base of the full-screen cutscenes (get hero, gacha, rank up…). A cutscene brings its own
/// camera and UI root; while it shows, the scene's main camera can be switched off. Touching
/// finishes the cutscene.
/// </summary>
public class CutsceneBase : MonoBehaviour
{
	[SerializeField]
	UIRoot uiRoot;

	[SerializeField]
	Camera cutsceneCamera;

	private Camera hiddenMainCamera;

	private Transform hiddenSceneUIRoot;

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
		// A cutscene that is hidden gives the main camera back.
		HandleMainCamera(false);
	}

	// the touch ends the cutscene: it is hidden (as the strategy card's, whose own code hides nothing)
	public virtual void OnTouchToFinish()
	{
		OnCutsceneFinished();
		gameObject.SetActive(false);
	}

	public virtual void OnCutsceneFinished()
	{
		HandleMainCamera(false);
	}

	/// <summary>Same rule as SceneBase: a screen taller than 720:1280 gets a taller UI root.</summary>
	protected void SetUIResolution()
	{
		if (uiRoot == null)
			uiRoot = GetComponentInChildren<UIRoot>();
		if (uiRoot == null)
			return;

		if ((float)720 * Screen.width / ((float)1280 * Screen.height) <= 1f)
		{
			float h = 1280 * Screen.height / Screen.width;
			uiRoot.manualHeight = (int)h;
			uiRoot.minimumHeight = (int)h;
			uiRoot.maximumHeight = (int)h;
		}
	}

	/// <summary>On a screen wider than 720:1280 the cutscene camera draws a centred 720:1280 strip.</summary>
	protected void HandleCameraViewport()
	{
		if (cutsceneCamera == null)
			cutsceneCamera = GetComponentInChildren<Camera>();
		if (cutsceneCamera == null || Screen.height == 0)
			return;

		float width = (720f / 1280f) * Screen.height / Screen.width;
		if (width < 1f)
			cutsceneCamera.rect = new Rect((1f - width) / 2f, 0f, width, 1f);
		else
			cutsceneCamera.rect = new Rect(0f, 0f, 1f, 1f);
	}

	/// <summary>true: the scene's main camera is switched off while the cutscene shows; false: it is switched on again.</summary>
	protected void HandleMainCamera(bool cutsceneShowing)
	{
		if (cutsceneShowing)
		{
			Camera main = Camera.main;
			if (main != null && main != cutsceneCamera)
			{
				main.enabled = false;
				hiddenMainCamera = main;
			}
		}
		else if (hiddenMainCamera != null)
		{
			hiddenMainCamera.enabled = true;
			hiddenMainCamera = null;
		}
	}

	/// <summary>true: the cutscene's UI root becomes the scene's, so the popups and talk panels it opens show in it
	/// (as GachaCutscene does); false: the scene's own root is given back.</summary>
	protected void HandleUIRoot(bool cutsceneShowing)
	{
		if (cutsceneShowing)
		{
			if (uiRoot == null)
				uiRoot = GetComponentInChildren<UIRoot>();
			hiddenSceneUIRoot = SceneManager.Instance.GetCurrentSceneUIRoot();
			SceneManager.Instance.SetCurrentSceneUIRoot(uiRoot != null ? uiRoot.transform : transform);
		}
		else if (hiddenSceneUIRoot != null)
		{
			SceneManager.Instance.SetCurrentSceneUIRoot(hiddenSceneUIRoot);
			hiddenSceneUIRoot = null;
		}
	}
}
