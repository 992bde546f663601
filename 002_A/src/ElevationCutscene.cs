/// <summary>
/// The cutscene shown after an equipment elevation: it holds the screen for a moment, and a touch ends it.
/// </summary>
public class ElevationCutscene : CutsceneBase
{
	public void Init(int baseItemId, int resultItemId)
	{
		SetUIResolution();
		HandleCameraViewport();
		HandleMainCamera(true);
		SceneManager.Instance.BlockUIInteraction(2.0f);
	}

	public override void OnCutsceneFinished()
	{
		base.OnCutsceneFinished();
		SceneManager.Instance.CancelBlockUIInteraction();
		gameObject.SetActive(false);
	}
}
