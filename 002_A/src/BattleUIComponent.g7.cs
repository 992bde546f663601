using UnityEngine;

public partial class BattleUIComponent {

	[SerializeField]
	public SceneEndingUIRoot SceneEndingUIRoot;

	/// <summary>
	/// Shows or hides the direction object of that name under the ending UI root; an unknown name
	/// does nothing.
	/// </summary>
	public void SetDirectionActive (string directionName, bool active) {
		Transform direction = SceneEndingUIRoot.transform.Find(directionName);
		if (direction != null)
			direction.gameObject.SetActive(active);
	}

	/// <summary>
	/// Shows the battle result direction with its win or defeat part.
	/// </summary>
	public void ShowDirectionBattleResultEnter (bool win) {
		SetDirectionActive("BattleResult", true);

		Transform result = SceneEndingUIRoot.transform.Find("BattleResult");
		if (result == null)
			return;

		Transform winPart = result.Find("Win");
		if (winPart != null)
			winPart.gameObject.SetActive(win);
		Transform defeatPart = result.Find("Defeat");
		if (defeatPart != null)
			defeatPart.gameObject.SetActive(!win);
	}
}
