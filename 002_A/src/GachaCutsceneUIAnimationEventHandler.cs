/*
 * Forwards the UI animation's finish event to the assigned GachaCutscene, which opens the first
 * result icon.
 */
using UnityEngine;

public class GachaCutsceneUIAnimationEventHandler : MonoBehaviour
{
	[SerializeField]
	private GachaCutscene GachaCutscene;

	private void Start ()
	{
	}

	private void Update ()
	{
	}

	public void OnOpenAnimationFinished ()
	{
		if (this.GachaCutscene) {
			this.GachaCutscene.OnOpenAnimationFinished();
		}
	}
}
