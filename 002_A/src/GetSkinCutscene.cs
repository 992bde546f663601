/*
 * Shows a newly obtained hero skin as name labels and a 3D actor. The actor goes under a big or
 * normal root depending on the hero's scale. Init restarts the close timer and the UI block, and
 * Initialize clears both roots before it spawns the actor at zero scale. The ShowHero coroutine
 * shows the actor, plays its appearance, then restores its scale and plays the voice. OnClickClose
 * ignores clicks for two seconds after startTime.
 */
using System.Collections;
using UnityEngine;

public class GetSkinCutscene : CutsceneBase
{
	[SerializeField]
	private UILabel[] SkinNameList = null;
	[SerializeField]
	private GameObject NormalSizeHeroRoot = null;
	[SerializeField]
	private GameObject BigSizeHeroRoot = null;

	[SerializeField]
	private Animator[] AnimatorList = null;

	/// <summary>
	/// Set in Awake and in Init; OnClickClose measures its guard from it.
	/// </summary>
	private float startTime;

	private void EnableAnimators(bool bEnable)
	{
		for (int i = 0; i < AnimatorList.Length; i++)
		{
			AnimatorList[i].enabled = bEnable;
		}
	}
	
	private void Awake()
	{
		SetUIResolution();
		HandleCameraViewport();

		startTime = Time.time;
		SceneManager.Instance.BlockUIInteraction(2.0f);
	}
	
	public void Init(int skinId)
	{
		startTime = Time.time;
		
		SceneManager.Instance.BlockUIInteraction(2.0f);
		Initialize(skinId);
	}	

	private void Initialize(int skinId)
	{
		HandleMainCamera(true);
		EnableAnimators(true);

		// Both roots are cleared because the earlier actor may sit under either one.
		NGUIService.DestroyAllChildUI(NormalSizeHeroRoot.transform);
		NGUIService.DestroyAllChildUI(BigSizeHeroRoot.transform);

		SkinClientCSV skinCSV = SkinClientRepository.Instance.Find(skinId);

		InitLabel(skinCSV);
		InitHeroActor(skinCSV);
	}

	void InitLabel(SkinClientCSV skinCsv)
	{
		// Skin name and local name joined by a space, written to every label.
		string text = string.Format("{0} {1}", skinCsv.skinname, skinCsv.localname);
		for (int i = 0; i < SkinNameList.Length; i++)
		{
			SkinNameList[i].text = text;
		}
	}

	void InitHeroActor(SkinClientCSV skinCSV)
	{
		string path = "Prefab_Hero/" + skinCSV.modelPrefabName;

		GameObject gameObject = null;
		gameObject = ResourceWrapper.Load(path) as GameObject;

		HeroActor heroActor = ActorFactory.CreateHeroActor(
			gameObject, skinCSV.HeroId, skinCSV.SkinId, gameObject.name, skinCSV.animationTag);

		HeroClientCSV heroCsv = HeroClientCSVRepository.Instance.Find(skinCSV.HeroId);

		// A hero scale of 1.5 picks BigSizeHeroRoot; exactly 1 or less picks NormalSizeHeroRoot.
		GameObject heroRoot = (heroCsv.scale > 1f) ? BigSizeHeroRoot : NormalSizeHeroRoot;

		heroActor.transform.parent = heroRoot.transform;

		// For 3D Scene positioning
		heroActor.transform.localPosition = Vector3.zero;
		heroActor.transform.localRotation = Quaternion.identity;

		// Custom scale... input as zero for hide when it is temp state.
		heroActor.transform.localScale = Vector3.zero;
		GameObjectService.SetLayerRecursively(heroActor.gameObject, heroRoot.layer);

		StartCoroutine(ShowHero(heroActor));
	}

	IEnumerator ShowHero(HeroActor heroActor)
	{
		// The actor waits one physics step, then starts its appearance while still at zero scale.
		yield return new WaitForFixedUpdate();

		heroActor.Show();
		heroActor.PlayEtcBehaviorNoEffect(EtcBehaviorTypes.appearance, true);

		yield return new WaitForEndOfFrame();
		heroActor.Appearance.PlayUVAni(true);

		// The real scale is set only after a frame has ended, so the actor becomes visible once
		// its appearance is running.
		if (heroActor.EffectRepository)
		{
			heroActor.transform.localScale = Vector3.one * heroActor.EffectRepository.DefaultScale;	
		}
		else
		{
			heroActor.transform.localScale = Vector3.one;
		}


		if (heroActor.EffectRepository)
		{
			string strHeroName = heroActor.EffectRepository.HeroName;
			// Unlike the hero cutscene, the full HeroName goes into the clip name.
			string soundName = string.Format("sfx_{0}_skin_get_voice", strHeroName);
			SoundEffectManager.Instance.PlayClipAtPoint(soundName, 0, 1, 1, false, true, false);
		}
		yield return null;
	}

	public void OnClickClose()
	{
		// Same two-second guard as in the hero cutscene.
		if (Time.time < startTime + 2.0f)
		{
			return;
		}

		HandleMainCamera(false);

		SceneManager.Instance.OnReceivedObjCutsceneFinished();
		Destroy(gameObject);
	}

	public override void OnCutsceneFinished()
	{
		SceneManager.Instance.CancelBlockUIInteraction();
	}
}
