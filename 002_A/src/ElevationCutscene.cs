/// <summary>
/// The cutscene shown after an equipment elevation: it holds the screen until it is touched.
/// </summary>
public class ElevationCutscene : CutsceneBase
{
	public void Init(int baseItemId, int resultItemId)
	{
		SetUIResolution();
		HandleCameraViewport();
		HandleMainCamera(true);
		// Blocks without a duration; OnCutsceneFinished cancels it.
		SceneManager.Instance.BlockUIInteraction();
	}

	public override void OnCutsceneFinished()
	{
		base.OnCutsceneFinished();
		SceneManager.Instance.CancelBlockUIInteraction();
		gameObject.SetActive(false);
	}
}
