using System.Collections.Generic;

/// <summary>
/// The cutscene shown after an equipment enchant: it holds the screen for a moment, and a touch ends it; the enchant popup
/// then shows the item's new level (and the fully enchanted popup at +25).
/// </summary>
public class EnchantCutscene : CutsceneBase
{
	public void ShowEnchantCutscene(int itemIndex, int prevEnchantCount, int prevEnchantXP, List<int> enchantMaterialIds, int resultTypeId, int limitBreak)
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
		MessagingSystem.Instance.TriggerMessage(new CheckFullEnchantMessage());
	}
}
