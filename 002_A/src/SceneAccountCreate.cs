/*
 * Account creation scene. Its enable and disable hooks do nothing. InitScene shows the
 * account-creation cutscene before the base scene setup runs, then requests three Tapjoy
 * placements.
 */
using UnityEngine;

public class SceneAccountCreate : SceneBase
{
	protected override void OnEnable()
	{
	}
	protected override void OnDisable()
	{
	}

	protected override void InitScene ()
	{
		SceneManager.Instance.ShowAccountCreateCutscene();

		base.InitScene();

		TapjoyManager.Instance.RequestPlacement(new TapjoyManager.PlacementEnum[]
		{
			TapjoyManager.PlacementEnum.EnterCharacter1
			, TapjoyManager.PlacementEnum.EnterCharacter2
			, TapjoyManager.PlacementEnum.EnterCharacter3
			
		});
	}
}
