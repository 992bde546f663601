using System.Collections.Generic;

/// <summary>
/// The cutscene shown after an equipment enchant: it holds the screen until it is touched.
/// </summary>
public class EnchantCutscene : CutsceneBase
{
	public void ShowEnchantCutscene(int itemIndex, int prevEnchantCount, int prevEnchantXP, List<int> enchantMaterialIds, int resultTypeId, int limitBreak)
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
