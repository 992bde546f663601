using UnityEngine;

/// <summary>
/// The battle scene's ending UI: the result direction objects, found by name under it, and the
/// touch UI that is shown once the result poses play.
/// </summary>
public class SceneEndingUIRoot : MonoBehaviour
{
	[SerializeField]
	GameObject TouchUI;

	public void ActivateTouchUI ()
	{
		TouchUI.SetActive(true);
	}

	/// <summary>
	/// A touch on the touch UI moves the battle from its prepared ending (or, after a lost chase's continue was given up,
	/// from its question) to the ending.
	/// </summary>
	public void OnClickTouchUI ()
	{
		SceneBattle scene = GetComponentInParent<SceneBattle>();
		if (scene == null || (scene.BattleState != BattleState.PrepareEnding && scene.BattleState != BattleState.AskContinue))
			return;
		TouchUI.SetActive(false);
		scene.BattleState = BattleState.ShowEnding;
	}
}
