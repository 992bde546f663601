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
}
