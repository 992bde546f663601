/*
 * Shows a newly obtained hero as a thumbnail, a grade star, a name label and a live 3D actor.
 * Awake hides every star and the animation root. Init then restarts the close timer and runs
 * Initialize, which clears any earlier actor and fills each part from the hero's CSV data. A
 * coroutine staggers the actor's appearance and voice. startTime is shared by Awake, Init and
 * OnClickClose, and it keeps close clicks from working for two seconds after the latest of those
 * calls.
 */
using System.Collections;
using VALMEBEX.GameLogic;
using UnityEngine;

public class GetHeroCutscene : CutsceneBase
{
	[SerializeField]
	private GameObject HeroThumbPos = null;

	/// <summary>
	/// The prefab is loaded and instantiated only once; the resulting component is cached in
	/// HeroThumb and reused by later Init calls.
	/// </summary>
	private string HeroThumbPath = "Prefab/UI/Scene/SceneCommonUnit/HeroThumbLarge";
	private HeroThumbLarge HeroThumb = null;

	[SerializeField]
	private UILabel HeroName = null;

	[SerializeField]
	private GameObject[] GradeStar = null;

	[SerializeField]
	private GameObject AnimationObject = null;

	[SerializeField]
	private GameObject HeroActorParent = null;

	[SerializeField]
	private Animator Anim = null;

	/// <summary>
	/// Set by both Awake and Init; OnClickClose measures the two-second guard from it.
	/// </summary>
	private float startTime;

	private void Awake()
	{
		SetUIResolution();
		HandleCameraViewport();
		
		startTime = Time.time;
		// All stars start hidden; InitGradeStar later turns on exactly one.
		foreach (GameObject star in GradeStar)
		{
			star.SetActive(false);
		}
		AnimationObject.SetActive(false);

		SceneManager.Instance.BlockUIInteraction(2.0f);
	}

	public void Init(int heroId)
	{
		startTime = Time.time;
		
		SceneManager.Instance.BlockUIInteraction(2.0f);
		Initialize(heroId);
	}

	void Initialize(int heroId)
	{
		HandleMainCamera(true);
		AnimationObject.SetActive(true);

		// Removes the actor spawned by a previous Initialize so that a reused cutscene holds only
		// the new hero.
		NGUIService.DestroyAllChildUI(HeroActorParent.transform);

		InitCameraByHeroSize(heroId);
		InitHeroThumb(heroId);
		InitGradeStar(heroId);
		InitLabel(heroId);
		InitHeroActor(heroId);
	}

	void InitHeroThumb(int heroId)
	{
		// The thumbnail is created on the first call only; later calls just re-initialise the
		// cached one.
		if (this.HeroThumb == null)
		{
			GameObject original = ResourceWrapper.Load<GameObject>(HeroThumbPath);

			GameObject heroThumbObj = NGUITools.AddChild(HeroThumbPos, original);

			this.HeroThumb = heroThumbObj.GetComponent<HeroThumbLarge>();
		}
		
		if (this.HeroThumb != null)
		{
			this.HeroThumb.InitWithDefaultSkin(heroId, false);
			// Expects a TweenAlpha on the parent of HeroThumbPos; rewinding it replays the fade
			// for each hero.
			TweenAlpha ta = this.HeroThumbPos.transform.parent.GetComponent<TweenAlpha>();
			ta.ResetToBeginning();
		}
	}

	void InitHeroActor(int heroId)
	{
		HeroClientCSV heroCSV = HeroClientCSVRepository.Instance.Find(heroId);
		SkinClientCSV skinCSV = SkinClientRepository.Instance.FindDefaultByHeroId(heroId);

		string path = "Prefab_Hero/" + skinCSV.modelPrefabName;

		GameObject gameObject = null;
		gameObject = ResourceWrapper.Load(path) as GameObject;

		HeroActor heroActor = ActorFactory.CreateHeroActor(gameObject, heroId, gameObject.name, skinCSV.animationTag);

		HeroActorParent.SetActive(true);
		heroActor.transform.parent = HeroActorParent.transform;
		heroActor.transform.localPosition = Vector3.zero;
		heroActor.transform.localRotation = Quaternion.identity;

		// Unity object truthiness: with a repository, a DefaultScale of 1.2 gives a uniform scale
		// of (1.2, 1.2, 1.2); without one the scale stays at 1.
		if (heroActor.EffectRepository)
		{
			heroActor.transform.localScale = Vector3.one * heroActor.EffectRepository.DefaultScale;	
		}
		else
		{
			heroActor.transform.localScale = Vector3.one;	
		}

		// Puts the whole actor hierarchy on the parent's layer so it is drawn with the rest of the
		// cutscene.
		GameObjectService.SetLayerRecursively(heroActor.gameObject, HeroActorParent.layer);

		StartCoroutine(ShowHero(heroActor));
	}

	IEnumerator ShowHero(HeroActor heroActor)
	{
		heroActor.Show();
		heroActor.PlayAnimation("idle");
		// Waits one physics step after showing the actor and starting idle before the UV animation
		// begins.
		yield return new WaitForFixedUpdate();

		heroActor.Appearance.PlayUVAni(true);
		yield return new WaitForSeconds(1.5f);

		heroActor.PlayEtcBehaviorNoEffect(EtcBehaviorTypes.appearance, true);
		if (heroActor.EffectRepository)
		{
			string strHeroName = heroActor.EffectRepository.HeroName;
			// Drops the last three characters of HeroName; an 8-character name keeps its first 5
			// to build the voice clip name.
			strHeroName = strHeroName.Substring(0, strHeroName.Length - 3);
			string soundName = string.Format("sfx_{0}_get_voice", strHeroName);
			SoundEffectManager.Instance.PlayClipAtPoint(soundName, 0, 1, 1, false, true, false);
		}
		yield return null;
	}

	void InitLabel(int heroId)
	{
		HeroClientCSV heroCSV = HeroClientCSVRepository.Instance.Find(heroId);
		HeroName.text = heroCSV.localname;
	}

	void InitGradeStar(int heroId)
	{
		HeroClientCSV heroCSV = HeroClientCSVRepository.Instance.Find(heroId);
		// Expects default_grade to be in 1..GradeStar.Length; grade 3 activates GradeStar[2].
		GradeStar[heroCSV.default_grade - 1].SetActive(true);
	}

	void InitCameraByHeroSize(int heroId)
	{
		HeroClientCSV heroCSV = HeroClientCSVRepository.Instance.Find(heroId);

		// A shadowSize of 3 or more plays "3D_large"; smaller sizes and a missing CSV record both
		// play "3D_small".
		if (heroCSV != null && heroCSV.shadowSize >= 3)
		{
			Anim.Play("3D_large");
		}
		else
		{
			Anim.Play("3D_small");
		}
	}

	public void OnClickClose()
	{
		// With startTime 10.0, a click at 11.5 is ignored and a click at 12.0 closes the cutscene.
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
