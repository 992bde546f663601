/*
 * Drives the battle screen's overlay from the logic side. Initialize binds it to its SceneBattle
 * parent, builds one HUD object per hero actor, subscribes to each actor's ultimate-skill event,
 * and seeds the clock and both team HP bars. ApplyLogicUpdate takes one frame's changes and pushes
 * the clock, team HP ratios, kill notices, portrait kill counts and card cool-downs to the
 * widgets. Strategy cards are kept as ActiveCardInfo entries in per-side lists filled by
 * InitCards; activeCardInfo names the card CardAction last chose, and the select, play and reset
 * methods act on it. Timed notices (combat start, kills, ultimates, card play effects) run as
 * coroutines that create a panel, wait, then remove it, and the on-screen left or right side
 * follows GamePlayer.Instance.TeamSwapped rather than the logic team.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VALMEBEX.Core;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Cards;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Replay;
using VALMEBEX.GameLogic.Services;
using VALMEBEX.GameLogic.Teams;

using Assets.GameClient.Script.Base;

using System.Globalization;

/// <summary>
/// Serialized fields are wired in the Unity inspector; the clock label, HP sliders, panel arrays
/// and camera buttons are null-checked, so a scene may leave them unset.
/// </summary>
public class BattleUIComponent : MonoBehaviour {

	//---UI-------
	// top UIs
	[SerializeField]
	private GameObject UI_HUDRoot;
	
	/// <summary>
	/// Instantiated once per hero actor by CreateHUDForActor; the copy must carry a HeroHUD
	/// component to be wired to its actor.
	/// </summary>
	[SerializeField]
	private GameObject Prefab_HeroHUD;
	
	/// <summary>
	/// Shows elapsed battle time as minutes and seconds, refreshed by UpdateTopPanel.
	/// </summary>
	[SerializeField]
	private UILabel UI_GameTime;
	
	/// <summary>
	/// Bar for the side shown as the player's; it reads the right logic team when
	/// GamePlayer.Instance.TeamSwapped is set.
	/// </summary>
	[SerializeField]
	private UISlider MyTeamHP;
	
	[SerializeField]
	private GameObject MyTeamHPFlag;

	/// <summary>
	/// Bar for the opposing side; it reads the left logic team when GamePlayer.Instance.TeamSwapped
	/// is set.
	/// </summary>
	[SerializeField]
	private UISlider EnemyTeamHP;
	
	[SerializeField]
	private GameObject EnemyTeamHPFlag;

	// bg
	[SerializeField]
	private GameObject[] Panel_FirstAnims;

	/// <summary>
	/// Each element needs a UITweener; forward play shows the panel and reverse play hides it,
	/// through ShowMainUI and HideMainUI.
	/// </summary>
	[SerializeField]
	private GameObject[] Panel_Tops;
	
	[SerializeField]
	private GameObject[] Panel_Bottoms;

	// strategy cards
	[SerializeField]
	protected GameObject[] StrategyCardButton;

	/// <summary>
	/// Right-side counterpart of StrategyCardButton. InitCards fills slot i with card i on either
	/// side, so each array must be at least as long as the card id list passed for that side.
	/// </summary>
	[SerializeField]
	protected GameObject[] StrategyCardButton_Enemy;

	/// <summary>
	/// Card entries in InitCards order. Initialize recreates both lists empty, so it must run
	/// before InitCards.
	/// </summary>
	protected List<ActiveCardInfo> leftCardInfoList;
	protected List<ActiveCardInfo> rightCardInfoList;
	/// <summary>
	/// The card last picked by CardAction; ShowSelectedCardTween and ResetActivatedCard act on it
	/// and do nothing while it is null.
	/// </summary>
	protected ActiveCardInfo activeCardInfo = null;
	/// <summary>
	/// True for the one second ShowCardPlayEffectCoroutine holds it; while set,
	/// UpdateCardRemainFrame hides the countdown labels and skips refreshing them.
	/// </summary>
	protected bool bCardPlayEffectPlaying = false;

	/// <summary>
	/// Index 0 plays cards for the on-screen left side and index 1 for the right; stays null until
	/// InitCardAnimator loads its prefab.
	/// </summary>
	private PopupTactics[] cardAnimationPlayer;

	// card effects
	[SerializeField]
	protected GameObject[] CardSelectEffects;

	/// <summary>
	/// Both effect arrays are indexed by ActiveCardInfo.colorIndex: 0 for red, 1 for blue, 2 for
	/// green.
	/// </summary>
	[SerializeField]
	protected GameObject[] CardPlayEffects;
	
	// Kill notification panel
	[SerializeField]
	public GameObject[] KillNotifyPanels;

	/// <summary>
	/// Resource path loaded in Awake, so it must be set before the component wakes.
	/// </summary>
	[SerializeField]
	public string CombatStartUIPanelPath;

	/// <summary>
	/// Holds the loaded prefab, not an instance; each ShowCombatStart adds a new child made from
	/// it.
	/// </summary>
	private GameObject CombatStartUIPanel;

	[SerializeField]
	public GameObject BossWarningUIPanel;

	// Ultimate notification panel
	[SerializeField]
	public GameObject UltimateSkillNotifyPanel;

	/// <summary>
	/// When unset, ultimates of right-team actors show no notice panel.
	/// </summary>
	[SerializeField]
	public GameObject UltimateSkillNotifyPanelEnemy;

	/// <summary>
	/// Backdrop animated with the "UIFX_Ultimate" state whenever an ultimate notice is shown, and
	/// hidden when a notice expires.
	/// </summary>
	[SerializeField]
	public GameObject Panel_Ultimate_Back;

	// Buttons
	public GameObject Button_Pause;

	// Camera zoom control
	[SerializeField]
	private UISlider CameraSlider;

	[SerializeField]
	private GameObject CameraZoomButton;

	/// <summary>
	/// UpdateCameraZoomLabel shows exactly one of the zoom and zoom-off buttons: zoom-off while
	/// camera profile 1 is active, zoom otherwise.
	/// </summary>
	[SerializeField]
	private GameObject CameraZoomOffButton;

	//---HUD-------
	private Dictionary<EntityId, GameObject> HudObjectDictionary = new Dictionary<EntityId, GameObject>(new Battle.EntityIdComparer());

	//Kill Panel Depth
	private int KillPanelDepth = 30;
	/// <summary>
	/// Kill notices currently on screen, oldest first. A notice's index is added to KillPanelDepth,
	/// so later notices get larger depths.
	/// </summary>
	private List<KillNotifyPanel> killPanelList = new List<KillNotifyPanel>();
	/// <summary>
	/// Big ultimate panels on screen, newest at index 0.
	/// </summary>
	private List<GameObject> bigPanelList = new List<GameObject>();

    //---Parent---
    public SceneBattle Parent
    {
        get;
        set;
    }

    /// <summary>
    /// Null until Initialize sets Parent, so ReleaseUIExceptCamera can be called before then
    /// without effect.
    /// </summary>
    protected Transform trUIRoot
    {
        get
        {
            if (Parent != null)
            {
                return Parent.trUIRoot;
            }
            return null;
        }
    }

	//---Methods----
	protected virtual void Awake ()	{
        // Loading in Awake makes the combat start prefab available before Initialize or
        // ShowCombatStart run.
        LoadUIPrefabs();
	}

	protected virtual void OnDestroy ()	{
		// Undoes the subscriptions made in Initialize so actors no longer call this component's
		// handler.
		foreach (HeroActor actor in Parent.ActorComponent.Actors) {
			actor.UltimateSkillUsed -= actor_UltimateSkillUsed;
		}
	}
	
    private void LoadUIPrefabs()
    {
        // The as-cast yields null when the path holds no GameObject; ShowCombatStartUIPanel then
        // shows nothing.
        CombatStartUIPanel = ResourceWrapper.Load(CombatStartUIPanelPath) as GameObject;
    }

	/// <summary>
	/// Must be called before the HUD, card and per-frame methods, since they read Parent and the
	/// card lists created here.
	/// </summary>
	public virtual void Initialize(SceneBattle _parent, MatchSetting setting) {
        this.Parent = _parent;

		InitializeHUD ();

		foreach (HeroActor actor in Parent.ActorComponent.Actors) {
			// Each actor's ultimate skill starts a notice coroutine through
			// actor_UltimateSkillUsed.
			actor.UltimateSkillUsed += actor_UltimateSkillUsed;
		}

		// Initialize Top
		if (UI_GameTime != null) {
			UI_GameTime.text = "00 : 00";
		}

		MersenneTwister rnd = new MersenneTwister();
		// The bar starts at the team's starting HP over its max HP taken from the battle summary,
		// e.g. 800 of 1000 gives 0.8.
		if (MyTeamHP != null) {
			TeamSetting teamSetting;
			if (GamePlayer.Instance.TeamSwapped)
				teamSetting = setting.RightTeam;
			else
				teamSetting = setting.LeftTeam;
			// Comparing with setting.LeftTeam decides which side of the battle summary to read.
			Battle.TeamBattleStats teamStat = teamSetting == setting.LeftTeam ? Parent.LogicComponent.Summary.LeftTeam : Parent.LogicComponent.Summary.RightTeam;
			long maxHitPoint = teamStat.TeamMaxHP;
			long curHitPoint = teamStat.TeamStartingHP;
			MyTeamHP.value = (float)curHitPoint/(float)maxHitPoint;
			MyTeamHP.animationTime = 1.0f;
		}

		if (EnemyTeamHP != null) {
			TeamSetting teamSetting;
			if (GamePlayer.Instance.TeamSwapped)
				teamSetting = setting.LeftTeam;
			else
				teamSetting = setting.RightTeam;
			Battle.TeamBattleStats teamStat = teamSetting == setting.LeftTeam ? Parent.LogicComponent.Summary.LeftTeam : Parent.LogicComponent.Summary.RightTeam;
			long maxHitPoint = teamStat.TeamMaxHP;
			long curHitPoint = teamStat.TeamStartingHP;
			EnemyTeamHP.value = (float)curHitPoint/(float)maxHitPoint;
			EnemyTeamHP.animationTime = 1.0f;
		}
		

		// Top and bottom panels are rewound without playing so ShowMainUI can bring them in later;
		// the first-anim panels play at once.
		if (Panel_Tops != null) {
            for (int nCtr = 0; nCtr < Panel_Tops.Length; nCtr++)
                Panel_Tops[nCtr].GetComponent<UITweener>().ResetToBeginning();
		}

		if (Panel_Bottoms != null) {
            for (int nCtr = 0; nCtr < Panel_Bottoms.Length; nCtr++)
                Panel_Bottoms[nCtr].GetComponent<UITweener>().ResetToBeginning();
		}

		if (Panel_FirstAnims != null)
		{
			for (int nCtr = 0; nCtr < Panel_FirstAnims.Length; nCtr++)
			{
				Panel_FirstAnims[nCtr].GetComponent<UITweener>().ResetToBeginning();
				Panel_FirstAnims[nCtr].GetComponent<UITweener>().PlayForward();
			}
		}
		// With false, the camera profile is left as it is and only the visible zoom button is
		// chosen.
		UpdateCameraZoomLabel(false);

		// The HUD starts inactive; ShowAllHud in Default mode turns it on.
		IsHUDActive = false;
		leftCardInfoList = new List<ActiveCardInfo>();
		rightCardInfoList = new List<ActiveCardInfo>();
		bCardPlayEffectPlaying = false;

		// Resets the base depth that ShowKillNotifyPanel stacks kill notices above.
		KillPanelDepth = 30;
	}

	internal void HideAll () {
		// After turning anchors back on, hides cards, card info, pause and camera buttons, every
		// HUD in Default mode (which also clears IsHUDActive) and the top, bottom and first-anim
		// panels.
		EnableUIAnchor ();

		// Hide Buttons
		HideStrategyCardButton ();
		HideCardInfoPanel ();
		HidePauseButton ();
		HideCameraButtons ();

		// Hide HUD
		HideAllHud (HudMode.Default);

		// Hide Main UI
		HideMainUI ();
	}

	/// <summary>
	/// Sets runOnlyOnce on each anchor under the UI root; only active anchors are found, since
	/// GetComponentsInChildren is called without includeInactive.
	/// </summary>
	public void DisableUIAnchor () {
		UIAnchor[] anchors = Parent.trUIRoot.gameObject.GetComponentsInChildren<UIAnchor>();
		foreach (UIAnchor a in anchors) {
			a.runOnlyOnce = true;
		}
	}

	/// <summary>
	/// Turns each active anchor back on and clears runOnlyOnce so it keeps following its target.
	/// </summary>
	public void EnableUIAnchor () {
		UIAnchor[] anchors = Parent.trUIRoot.gameObject.GetComponentsInChildren<UIAnchor>();
		foreach (UIAnchor a in anchors) {
			a.enabled = true;
			a.runOnlyOnce = false;
		}
	}

	/// <summary>
	/// Destroys every direct child of the UI root that has no Camera on itself. Reading childCount
	/// once and indexing works because Destroy takes effect at the end of the frame, so the
	/// children keep their indices during the loop.
	/// </summary>
	public void ReleaseUIExceptCamera () {
		if (trUIRoot == null)
			return;

		int childCnt = trUIRoot.childCount;
		for (int cnt = 0; cnt < childCnt; ++cnt) {
			Transform child = trUIRoot.GetChild(cnt);
			if (child.GetComponent<Camera>() == null)
				Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Maps a logic team to the on-screen side. Left shows on the left unless teams are swapped,
	/// e.g. logic Right with TeamSwapped true returns true.
	/// </summary>
	private bool IsPresentationalLeftTeam(TeamSide snapshotTeamSide) {
		var leftTeam = snapshotTeamSide == TeamSide.Left;
		if (GamePlayer.Instance.TeamSwapped) {
			leftTeam = !leftTeam;
		}
		return leftTeam;
	}
	
	/// <summary>
	/// Set by ShowAllHud and cleared only by Default-mode hides, so an Instant hide remembers that
	/// the HUD was on.
	/// </summary>
	public bool IsHUDActive {
		get ;
		private set ;
	}

	#region HUD control

	private void InitializeHUD () {
		// Clears HUDs left from an earlier Initialize, so HudObjectDictionary.Add below does not
		// meet an existing key.
		RemoveAllHUD ();

		foreach (HeroActor actor in Parent.ActorComponent.Actors) {
			CreateHUDForActor(actor);
		}

		// Hide all HUD
		HideAllHud (HudMode.Default);
	}

	/// <summary>
	/// Registers a new HUD by entity id, then wires its HeroHUD to the actor's HUD target, the game
	/// and UI cameras, the team colour and the actor's hide-HP-bar flag.
	/// </summary>
	private void CreateHUDForActor (HeroActor actor) {
		GameObject hud = Instantiate (Prefab_HeroHUD) as GameObject;
		if (hud != null) {
			// Add throws on a duplicate key, so each actor may get a HUD only once between
			// RemoveAllHUD calls.
			HudObjectDictionary.Add(actor.EntityId, hud);
			HeroHUD heroHUD = hud.GetComponent<HeroHUD>();
			if (heroHUD != null) {
                actor.UpdateScale(actor.ScaleLayer.localScale);
                heroHUD.Initialize(UI_HUDRoot.transform, actor.HUDTarget.transform, Parent.CameraComponent.GameCamera, Parent.CameraComponent.UICamera, actor);
                heroHUD.SetColorByTeam(actor.Team);
                heroHUD.HideHPBarAlways = actor.EffectRepository.HideHpBarAlways;
                actor.AddHUDObject (heroHUD);
                // Only a damaged actor gets an initial ratio, e.g. 300 of 400 hit points sets
                // 0.75; a full actor keeps the HUD's own starting value.
                if(actor.CurrentHitPoint != actor.MaxHitPoint)
                {
                    actor.HeroHud.InitializeHitPoint((float)actor.CurrentHitPoint / (float)actor.MaxHitPoint);
                }
			}
		}
	}

	/// <summary>
	/// Destroys the HUD of that id and clears the actor's reference to it; an unknown id does
	/// nothing. The actor is searched by id because only the id is given.
	/// </summary>
	private void RemoveHUDForActor (EntityId actorId) {
		GameObject hud;
		if (HudObjectDictionary.TryGetValue (actorId, out hud)) {
			DestroyObject (hud);
			HudObjectDictionary.Remove (actorId);

			HeroActor actor = Parent.ActorComponent.Actors.FirstOrDefault(a => EntityId.Equals(a.EntityId, actorId));
			if (actor != null) {
				actor.ClearHudObject ();
			}
		}
	}

    /// <summary>
    /// Default hides also clear IsHUDActive; Instant hides leave it set, and ShowAllHud in Instant
    /// mode acts only while the HUD is active.
    /// </summary>
    public enum HudMode
    {
		Default,
		Instant 
	}

	private void RemoveAllHUD () {
		// Objects are destroyed inside the loop, but the dictionary is cleared only afterwards,
		// because removing entries while enumerating it would throw.
		foreach (var pair in HudObjectDictionary) {
			DestroyObject(pair.Value);
			HeroActor actor = Parent.ActorComponent.Actors.FirstOrDefault(a => EntityId.Equals(a.EntityId, pair.Key));
			if (actor != null) {
				actor.ClearHudObject();
			}
		}
		HudObjectDictionary.Clear ();
	}

    public void ShowAllHud(HudMode mode)
    {
        // Default mode always shows the HUD. Instant mode restores it only if it was active, so an
        // Instant hide followed by an Instant show puts back a HUD that was on and leaves a hidden
        // one hidden. Dead actors are skipped.
        if ((IsHUDActive == true) || (mode == HudMode.Default))
        {
			foreach (HeroActor a in Parent.ActorComponent.Actors) {
				if (a.HeroHud != null && (a.IsAlive)) {
					a.HeroHud.ShowHUD (true, false);
				}
			}
	
			IsHUDActive = true;
		}
	}

    public void HideAllHud(HudMode mode)
    {
		// Hides every actor's HUD, whether or not the actor is alive.
		foreach (HeroActor a in Parent.ActorComponent.Actors) {
			if (a.HeroHud != null) {
				a.HeroHud.ShowHUD (false, true);
			}
		}

		if (mode == HudMode.Default)
			IsHUDActive = false;
	}
	
	#endregion User Input

	#region Main UI show/hide

	/// <summary>
	/// Plays the top and bottom tweens forward; the first-anim panels played in Initialize and are
	/// not replayed here.
	/// </summary>
	public void ShowMainUI () {
		if (Panel_Tops != null) {
            for (int nCtr = 0; nCtr < Panel_Tops.Length; nCtr++)
                Panel_Tops[nCtr].GetComponent<UITweener>().PlayForward();			
		}

		if (Panel_Bottoms != null) {
            for (int nCtr = 0; nCtr < Panel_Bottoms.Length; nCtr++)
                Panel_Bottoms[nCtr].GetComponent<UITweener>().PlayForward();
		}		
	}

	/// <summary>
	/// Reverses all three panel groups, including the first-anim panels that ShowMainUI leaves
	/// alone.
	/// </summary>
	private void HideMainUI () {
		if (Panel_Tops != null) {
            for (int nCtr = 0; nCtr < Panel_Tops.Length; nCtr++)
                Panel_Tops[nCtr].GetComponent<UITweener>().PlayReverse();			
		}

		if (Panel_Bottoms != null) {
            for (int nCtr = 0; nCtr < Panel_Bottoms.Length; nCtr++)
                Panel_Bottoms[nCtr].GetComponent<UITweener>().PlayReverse();
		}

		if (Panel_FirstAnims != null) {
			for (int nCtr = 0; nCtr < Panel_FirstAnims.Length; nCtr++)
				Panel_FirstAnims [nCtr].GetComponent<UITweener> ().PlayReverse ();
		}
	}

	public virtual void UpdateTopPanel (int currentFrame) {
		// Converts the logic frame to elapsed time through TimeService. Only minutes and seconds
		// are shown, and TimeSpan.Minutes runs from 0 to 59, so hours do not appear.
		TimeSpan ts = TimeService.LogicFrameToTimeSpan(currentFrame);
		if (UI_GameTime != null) {
			string tts = String.Format(CultureInfo.InvariantCulture, "{0:D2}:{1:D2}", ts.Minutes, ts.Seconds.ToString("D2")); 
			UI_GameTime.text = tts;
		}
	}

	#endregion

	/// <summary>
	/// One logic frame's changes on the HUD: the clock, kill notices and kill counts, card cool-downs.
	/// </summary>
	public virtual void ApplyLogicUpdate(Battle.FrameChanges fullSnapshot) {
		UpdateTopPanel(fullSnapshot.Frame);
		// Team bars are recomputed from live actor hit points on each call, not from the snapshot.
		UpdateTeamHP(MyTeamHP, GamePlayer.Instance.TeamSwapped ? TeamSide.Right : TeamSide.Left);
		UpdateTeamHP(EnemyTeamHP, GamePlayer.Instance.TeamSwapped ? TeamSide.Left : TeamSide.Right);
		ProcessKillUI(fullSnapshot.KillSnapshots);
		ApplyKillInfoToPortrait(fullSnapshot.KillSnapshots);
		UpdateCardRemainFrame();
	}

	// A team bar: the hit points the side's actors have left over the team's full hit points.
	private void UpdateTeamHP(UISlider teamHP, TeamSide side) {
		if (teamHP == null)
			return;
		Battle.TeamBattleStats teamStat = side == TeamSide.Left ? Parent.LogicComponent.Summary.LeftTeam : Parent.LogicComponent.Summary.RightTeam;
		teamHP.value = (float)Parent.ActorComponent.Actors.Where(a => a.Team == side).Sum(a => a.CurrentHitPoint) / (float)teamStat.TeamMaxHP;
	}

	/// <summary>
	/// The base returns null, which callers treat as no portrait; subclasses that show portraits
	/// override both finders.
	/// </summary>
	internal virtual HeroPortrait FindPortrait(EntityId id) { return null; }

	internal virtual HeroPortrait FindPortraitFromHeroId(TeamSide side, int heroId) { return null; }

	/// <summary>
	/// Credits one kill per snapshot to the killer's portrait; a killer without a portrait is
	/// skipped, and a null sequence does nothing.
	/// </summary>
	private void ApplyKillInfoToPortrait(IEnumerable<Battle.KillInfo> killSnapshots){
		if (killSnapshots == null)
			return;
		foreach (Battle.KillInfo kill in killSnapshots) {
			var killer = FindPortrait(kill.KillerId);
			if (killer != null)
				killer.IncreaseKillCount();
		}
	}

	#region Arrow for Wide Screen

	// Wide용 Portrait의 Arrow 표시 갱신
	public virtual void ShowPortraitArrows(bool bEnable, TargetSide side) {

	}

	#endregion
	
	#region Strategy Card
	/// <summary>
	/// Empty here; subclasses can rebuild card state from a replay frame.
	/// </summary>
	public virtual void SetCardUIForReplay(Battle.FrameChanges snapshot) {

    }

	/// <summary>
	/// Hides every slot of the side first, then builds one entry per id in order, so slots past the
	/// id count stay hidden. bHidden is applied to each card's Hidden child. Entries are appended
	/// to the side's list, which only Initialize empties.
	/// </summary>
	public void InitCards (IList<int> cardIds, TeamSide side = TeamSide.Left, bool bHidden = false) {
		GameObject[] cardButtons;
		if (side == TeamSide.Left)
			cardButtons = StrategyCardButton;
		else
			cardButtons = StrategyCardButton_Enemy;
		//카드 버튼 초기화
		if (cardButtons == null || cardButtons.Length == 0)
			return;

		for (int i = 0 ; i < cardButtons.Length ; ++i) 
			cardButtons[i].SetActive(false);


		if (cardIds == null || cardIds.Count == 0)
			return;

		int cardId = 0;
		
		for (int i = 0 ; i < cardIds.Count ; ++i) {
			cardId = cardIds [i];
			ActiveCardInfo cardInfo = CreateCardInfo(cardIds[i], bHidden, (side == TeamSide.Left), cardButtons[i]);
			if (side == TeamSide.Left)
				leftCardInfoList.Add(cardInfo);
			else
				rightCardInfoList.Add(cardInfo);
		}
	}

	public void ClearActiveCardInfo() {
		activeCardInfo = null;
	}

	/// <summary>
	/// Fills the entry from the card's CSV row and its CardData. If either lookup fails, the slot
	/// is hidden and the entry keeps only its id, side and object.
	/// </summary>
	private ActiveCardInfo CreateCardInfo(int cardId, bool isHidden, bool _isLeft, GameObject gameObj) {
		ActiveCardInfo cardInfo = new ActiveCardInfo() {
			CardId = cardId,
			Activated = false,
			GameObj = gameObj,
			texture = null,
			name = null,
			remain = null,
			screen = null,
			hidden = null,
			isLeft = _isLeft,
		};

		StrategyCardInfoCSV strategyCardCSV = A.CS_StrategyCardInfoCsvRepositories.instance.Find(cardId);
		CardData cardData = CardDataRepository.Instance.Find(cardId);

		if(strategyCardCSV != null && cardData != null) {
			//card visible 
			cardInfo.GameObj.SetActive(cardId != 45003);
			if(cardId != 45003)
				NGUIService.SetUISprite("BattleUI", GameDataUtility.GetCardColorSpriteName(cardData.Color, false, "Battle_Base"), cardInfo.GameObj.GetComponent<UISprite>(), false);
			//set icon
			if(cardInfo.GameObj.transform.FindChild("Texture") != null) {
				cardInfo.texture = cardInfo.GameObj.transform.FindChild("Texture").GetComponent<UITexture>();
				cardInfo.texture.mainTexture = ResourceWrapper.Load(strategyCardCSV.ResDir, typeof(Texture)) as Texture;
			}
			//set name of card
			if(cardInfo.GameObj.transform.FindChild("name") != null) {
				cardInfo.name = cardInfo.GameObj.transform.FindChild("name").GetComponent<UILabel>();
				cardInfo.name.text = strategyCardCSV.Name;
			}
			if(cardInfo.GameObj.transform.FindChild("Remain") != null) {
				cardInfo.remain = cardInfo.GameObj.transform.FindChild("Remain").GetComponent<UILabel>();
				cardInfo.remain.text = string.Empty;
			}
			//set gauge image
			if(cardInfo.GameObj.transform.FindChild("Screen") != null) {
				cardInfo.screen = cardInfo.GameObj.transform.FindChild("Screen").GetComponent<UISprite>();
			}
			//set hidden object when enemy's card
			if(cardInfo.GameObj.transform.FindChild("Hidden") != null) {
				cardInfo.hidden = cardInfo.GameObj.transform.FindChild("Hidden").gameObject;
				cardInfo.hidden.SetActive(isHidden);
			}
			// colorIndex picks the matching CardSelectEffects and CardPlayEffects entry; -1 for
			// any other colour makes ShowCardEffectCoroutine show no select effect.
			switch(cardData.Color) {
				case CardColor.Red:
					cardInfo.colorIndex = 0;
                    break;
				case CardColor.Blue:
					cardInfo.colorIndex = 1;
                    break;
				case CardColor.Green:
					cardInfo.colorIndex = 2;
                    break;
				default:
					cardInfo.colorIndex = -1;
                    break;
			}
		}else {
			cardInfo.GameObj.SetActive(false);
        }

		return cardInfo;
	}

	/// <summary>
	/// Marks the first entry with this id as activated and clears its countdown label and fill; an
	/// unknown id does nothing.
	/// </summary>
	public void SetCardAvailable(int cardId, TeamSide side = TeamSide.Left) {
		ActiveCardInfo cardInfo = null;
		List<ActiveCardInfo> srcList;
		if (side == TeamSide.Left)
			srcList = leftCardInfoList;
		else
			srcList = rightCardInfoList;

        foreach (ActiveCardInfo info in srcList) {
			if(info.CardId == cardId) {
				cardInfo = info;
                break;
            }
        }

		if(cardInfo != null) {
			cardInfo.Activated = true;
			if(cardInfo.remain != null)
				cardInfo.remain.alpha = 0.0f;
			if(cardInfo.screen != null)
				cardInfo.screen.fillAmount = 0.0f;
		}
	}

	/// <summary>
	/// Only left-side cards show countdowns. For a card with a reuse cool time, the remaining
	/// frames come from the logic component and are shown as whole seconds rounded up, e.g. 45
	/// frames gives 2; the Screen fill is remaining over total, e.g. 45 of 90 gives 0.5.
	/// </summary>
	public void UpdateCardRemainFrame() {

		if(leftCardInfoList == null)
			return;
		
		foreach(ActiveCardInfo card in leftCardInfoList) {
			if(card.remain == null)
				continue;

			//hide label when card animation played
			if(bCardPlayEffectPlaying && card.remain.gameObject.activeSelf)
				card.remain.gameObject.SetActive(false);
			else if(!bCardPlayEffectPlaying && !card.remain.gameObject.activeSelf)
				card.remain.gameObject.SetActive(true);

			CardData cardData = CardDataRepository.Instance.Find(card.CardId);
			if(cardData != null && cardData.ReuseCoolTime > 0 && !bCardPlayEffectPlaying) {
				int remainFrame = Parent.LogicComponent.GetWaitTimeInLogicFrame(card.CardId);
				// Thirty logic frames count as one second here.
				int remainSec = (int)Math.Ceiling(remainFrame / 30.0f);
				
				if(card.remain != null)
					card.remain.text = remainSec.ToString();

				if(card.screen != null) {
					float ratio = (float)remainFrame / (float)cardData.ReuseCoolTime;
					card.screen.fillAmount = ratio;
				}
			}
		}
	}

	/// <summary>
	/// Set together with activeCardInfo by CardAction; ClearActiveCardInfo leaves it unchanged.
	/// </summary>
	public int SelectedCardId { get; protected set; }

	/// <summary>
	/// Runs over every UITweener on the active card. With bActive, the tween plays forward and the
	/// select effect appears once the tween's duration has passed; with bPlayed, the play effect
	/// replaces it at the tween's end position and the tween rewinds after one second; with
	/// neither, the select effect is hidden and the tween reversed.
	/// </summary>
	public void ShowSelectedCardTween(bool bActive, bool bPlayed) {
		if(activeCardInfo != null && activeCardInfo.CardId != 45003) { // 45003 is camerazoom card
			UITweener[] tweens = activeCardInfo.GameObj.GetComponents<UITweener>();

			foreach(UITweener tw in tweens) {
				if(bActive) {
					tw.PlayForward();
					StartCoroutine(ShowCardEffectCoroutine(tw.duration));;
				}
			    else if(bPlayed) {
					// Indexes the effect arrays with colorIndex directly, so the active card must
					// be red, blue or green on this path.
					CardSelectEffects[activeCardInfo.colorIndex].SetActive(false);
			        CardPlayEffects[activeCardInfo.colorIndex].SetActive(true);

					//set same position with card which has been selected
					TweenPosition pos = activeCardInfo.GameObj.GetComponent<TweenPosition>();
					if(pos != null)
						CardPlayEffects[activeCardInfo.colorIndex].transform.localPosition = pos.to;

					StartCoroutine(ShowCardPlayEffectCoroutine(tw));
			    }
				else
				{
					StopCoroutine(ShowCardEffectCoroutine(0.0f));
					CardSelectEffects[activeCardInfo.colorIndex].SetActive(false);
					tw.PlayReverse();
				}
			}
		}
	}

	/// <summary>
	/// After the delay, shows only the select effect whose index equals the active card's
	/// colorIndex and moves each select effect to the card tween's end position; nothing happens if
	/// the card was cleared meanwhile or has no colour.
	/// </summary>
	private IEnumerator ShowCardEffectCoroutine(float delay) {
		yield return new WaitForSeconds(delay);
		CardData cardData = activeCardInfo != null ? CardDataRepository.Instance.Find(activeCardInfo.CardId) : null;

		if(activeCardInfo != null && CardSelectEffects != null && activeCardInfo.colorIndex >= 0) {
			for(int i = 0 ; i < CardSelectEffects.Length ; ++i)  {
				bool bActive = (i == activeCardInfo.colorIndex);
				CardSelectEffects[i].SetActive(bActive);

				//set same position with card which has been selected
				TweenPosition pos = activeCardInfo.GameObj.GetComponent<TweenPosition>();
				if(pos != null)
					CardSelectEffects[i].transform.localPosition = pos.to;
			}
		}
	}

	/// <summary>
	/// Holds bCardPlayEffectPlaying for one second of scaled time, then plays the card tween
	/// backwards.
	/// </summary>
	private IEnumerator ShowCardPlayEffectCoroutine(UITweener tween) {
		bCardPlayEffectPlaying = true;

		yield return new WaitForSeconds(1.0f);
		bCardPlayEffectPlaying = false;
		tween.PlayReverse();
	}

	/// <summary>
	/// Selects the left card at index, which must be in range, and returns whether SetCardAvailable
	/// has marked it available.
	/// </summary>
	public bool CardAction(int index) {
		SelectedCardId = leftCardInfoList[index].CardId;
		activeCardInfo = leftCardInfoList[index];

		return activeCardInfo.Activated;
	}

	/// <summary>
	/// Marks the chosen card as used. A card with a cool time shows its countdown again, while one
	/// without is hidden; nothing changes on screen if the card's object is inactive.
	/// </summary>
	public void ResetActivatedCard() {
		if(activeCardInfo == null)
			return;

		activeCardInfo.Activated = false;

		//check cooltime
		if(activeCardInfo.GameObj.activeInHierarchy) {
			CardData cardData = CardDataRepository.Instance.Find(activeCardInfo.CardId);
			if(cardData != null && cardData.ReuseCoolTime > 0) {
				if(activeCardInfo.remain != null)
					activeCardInfo.remain.alpha = 1.0f ;
			}else {
				activeCardInfo.GameObj.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Empty here; subclasses show card details and may hide them after autoHideTime.
	/// </summary>
	public virtual void ShowCardInfoPanel(int cardId, float autoHideTime = 0.0f) {
	}

	public virtual void HideCardInfoPanel() {

	}

	/// <summary>
	/// Hides the objects of both lists' entries; slots that have no entry are left as they are.
	/// </summary>
	private void HideStrategyCardButton() {
        foreach(ActiveCardInfo card in leftCardInfoList) {
			if(card.GameObj.activeInHierarchy)
				card.GameObj.SetActive(false);
        }
        foreach(ActiveCardInfo card in rightCardInfoList) {
			if(card.GameObj.activeInHierarchy)
				card.GameObj.SetActive(false);
        }
	}
		
	/// <summary>
	/// Loads the tactics popup group once and keeps its two popups hidden until a card plays; later
	/// calls do nothing. If the prefab cannot be loaded, the player stays null and the card
	/// animation methods do nothing.
	/// </summary>
	public void InitCardAnimator(SceneBattle _parent)
	{
		if (cardAnimationPlayer == null) 
		{
			// Card animation player
			var popupTacticsPrefab = ResourceWrapper.Load("Prefab/UI/Scene/SceneCombat/TacticsPopup_Group") as GameObject;
			if(popupTacticsPrefab != null) {
				var group = NGUITools.AddChild(_parent.trUIRoot.gameObject, popupTacticsPrefab);

				cardAnimationPlayer = new PopupTactics[2];
				cardAnimationPlayer[0] = group.transform.FindChild("Panel_TacticsPopup").GetComponent<PopupTactics>();
				cardAnimationPlayer[1] = group.transform.FindChild("Panel_TacticsPopup_e").GetComponent<PopupTactics>();

				cardAnimationPlayer[0].gameObject.SetActive(false);
				cardAnimationPlayer[1].gameObject.SetActive(false);
			}
		}
	}

	public void ShowCardAnimation(Battle.CardUsage cardSnapshot) {
		// Before the popup plays, a crosshair is shown on the portrait of each primary target of
		// this card.
		if (cardSnapshot.StrategyCardId == 45003) { // 45003 is camerazoom card
		    foreach (var id in cardSnapshot.PrimaryEntityIds) {
		        var portrait = FindPortrait(id);
		        if (portrait != null)
		            portrait.ShowCrossHair(Parent.LogicComponent.Battle.Frame, 90);
		    }
		}

		// The popup chosen and the side passed to it both follow the on-screen side, not the logic
		// team.
		bool bLeftTeam = IsPresentationalLeftTeam(cardSnapshot.UsedTeam);

		var animator = GetCardAnimator(cardSnapshot.UsedTeam);
		if (animator == null)
			return;

		if(!animator.gameObject.activeInHierarchy)
			animator.gameObject.SetActive(true);

		animator.PlayAnimation(cardSnapshot, bLeftTeam ? TeamSide.Left : TeamSide.Right);
	}


	public void ShowCounteredCardAnimation(Battle.CardUsage cancelledCard, Battle.CardUsage counterCard)
	{
		// Plays on the counter card's on-screen side and passes both usages to the popup.
		bool bLeftTeam = IsPresentationalLeftTeam(counterCard.UsedTeam);
		var animator = GetCardAnimator(counterCard.UsedTeam);
		if (animator != null)
		{
			if (!animator.gameObject.activeInHierarchy)
				animator.gameObject.SetActive(true);

			animator.PlayCounterAnimation(cancelledCard, counterCard, bLeftTeam ? TeamSide.Left : TeamSide.Right);
		}
	}

	public void PlayCardEndAnimation(Battle.CardUsage cardSnapshot)
	{
		// Ends the animation on the popup for the card's on-screen side; nothing happens before
		// InitCardAnimator.
		var animator = GetCardAnimator(cardSnapshot.UsedTeam);
		if (animator != null)
			animator.PlayEndAnimation();
	}

	private PopupTactics GetCardAnimator(TeamSide usedTeam) {
		if (cardAnimationPlayer == null)
			return null;

		bool bLeftTeam = IsPresentationalLeftTeam(usedTeam);
		PopupTactics animator = null;
		
		if(bLeftTeam)
			animator = cardAnimationPlayer[0];
		else
			animator = cardAnimationPlayer[1];

		return animator;
	}

	#endregion

	#region Combat Start UI

	public void ShowCombatStart()
	{
		// Each call adds a new instance of the combat start prefab under the UI root.
		StartCoroutine(ShowCombatStartUIPanel());
	}

	public virtual void ShowBossWarning()
	{
	}

	IEnumerator ShowCombatStartUIPanel()
	{
		if (CombatStartUIPanel != null)
		{
			GameObject uiPanel = NGUITools.AddChild(Parent.trUIRoot.gameObject, CombatStartUIPanel);
			uiPanel.SetActive(true);
			yield return new WaitForSeconds(3.0f);
		}

		yield return null;
	}

	#endregion

	#region KillNotify
	/// <summary>
	/// Starts a two-second notice for each kill whose killer and victim are both known actors,
	/// passing the killer's logic team and both portraits.
	/// </summary>
	public virtual void ProcessKillUI(IEnumerable<Battle.KillInfo> killSnapshots) {
		foreach (Battle.KillInfo snapshot in killSnapshots) {
			HeroActor killerActor = Parent.ActorComponent.GetActor(snapshot.KillerId);
			HeroActor killedActor = Parent.ActorComponent.GetActor(snapshot.TargetId);
			if (killerActor != null && killedActor != null){
				StartCoroutine (ShowKillNotifyPanel (killerActor.Team, killerActor.PortraitTexture, killedActor.PortraitTexture));
			}
		}
	}

	IEnumerator ShowKillNotifyPanel (TeamSide teamSide, Texture killerTexture, Texture killedTexture)
	{
		// Notices are made from the first KillNotifyPanels prefab under the UI root's "Panel"
		// child.
		Transform panelRoot = Parent.trUIRoot.Find ("Panel");

		KillNotifyPanel newPanel = KillNotifyPanel.Create(KillNotifyPanels[0]);
		GameObjectService.AddChildInstance(panelRoot.gameObject, newPanel.gameObject);
		
		killPanelList.Add (newPanel);
		// Restacks every live notice, e.g. with two already showing, they get depths 30 and 31 and
		// the new one gets 32.
		for (int i = 0; i < killPanelList.Count; i++) {
			killPanelList [i].SetDepth(KillPanelDepth + i);
		}

		newPanel.Init(Parent.LogicComponent.Battle.MatchType, teamSide, killerTexture, killedTexture);

		yield return new WaitForSeconds(2f);
		
		// Removing before release keeps later restacks from touching a released panel.
		killPanelList.Remove(newPanel);
		if (newPanel != null){
			KillNotifyPanel.Release(newPanel.gameObject);
		}
		yield return null;
	}
	#endregion

	#region UltimateSkillNotify
	IEnumerator ShowUltimateSkillNotifyPanel (HeroActor actor, int idSkill)
	{
		//생성조건
		bool showPanel = (!(this is BattleSkillUIComponent) &&
		                  (actor.Team == TeamSide.Left || (UltimateSkillNotifyPanelEnemy != null)));
		GameObject ultimatePanel = null;
		bool bBigPanel = (actor.Team == TeamSide.Left && (Parent is SceneBattlePvE || Parent is SceneBattleRaid || Parent is SceneBattleChase));
		if (showPanel) {
			Transform panelRoot = Parent.trUIRoot.Find("Panel_Ultimate");
			if(!bBigPanel)
			{
				ultimatePanel = UltimateSmallPanel.Create(actor.Team == TeamSide.Left ? UltimateSkillNotifyPanel : UltimateSkillNotifyPanelEnemy);
				GameObjectService.AddChildInstance(panelRoot.gameObject, ultimatePanel);
				UltimateSmallPanel ultimateSmallPanel = ultimatePanel.GetComponent<UltimateSmallPanel>();
				ultimateSmallPanel.Init(idSkill);
				HeroPortrait portrait = FindPortrait(actor.EntityId);
				if(portrait != null)
					ultimatePanel.transform.position = portrait.transform.position;
			}
			else
			{
				// Before the insert, existing big panels tween to i*100, so the previous newest
				// goes to 0 and the one before it to 100; the new panel then takes index 0.
				for(int i = 0; i < bigPanelList.Count; ++i)
				{
					var panel = bigPanelList[i].GetComponent<UltimateBigPanel>();
					if(panel != null)
					{
						panel.TweenPosition(i*100);
					}
				}

				// 빅화면 생성
				ultimatePanel = UltimateBigPanel.Create(UltimateSkillNotifyPanel);
				GameObjectService.AddChildInstance(panelRoot.gameObject, ultimatePanel);
				UltimateBigPanel ultimateBigPanel = ultimatePanel.GetComponent<UltimateBigPanel>();
				ultimateBigPanel.Init(actor.SkinId, idSkill);
				bigPanelList.Insert(0, ultimatePanel);

			}
			ultimatePanel.SetActive(true);

			Panel_Ultimate_Back.SetActive(true);
			Animator animator = Panel_Ultimate_Back.GetComponent<Animator>();
			animator.Play("UIFX_Ultimate");
		}

		// For actors flagged to pause on ultimates, this stops the camera shake, sets the ultimate
		// time scale, runs the actor at UltimateSkillTimeScale times PlaybackSpeed for
		// GetUltimateWaitingTime seconds, then restores the time scale.
		if (actor.EffectRepository.StopWhenUltimateSkill) {
			Parent.CameraComponent.CameraController.MainCameraHolder.shakeComponent.Stop();
			TimeManager.Instance.SetUltimateTimeScale();
			actor.LocalTimeScale = ((float)actor.EffectRepository.UltimateSkillTimeScale) * TimeManager.Instance.PlaybackSpeed;
			yield return new WaitForSeconds(GetUltimateWaitingTime(actor));
			TimeManager.Instance.UnsetUltimateTimeScale();
		}

		// Ultimate panel delete
		yield return new WaitForSeconds(3f);
		if (showPanel)
		{
			if(Panel_Ultimate_Back != null)
				Panel_Ultimate_Back.SetActive(false);

			// Small panels are not in bigPanelList, so Remove just returns false for them.
			bigPanelList.Remove(ultimatePanel);
			if (ultimatePanel != null){
				PrefabPoolingSingletonComponent.Instance.Despawn(ultimatePanel);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Converts UltimateSkillFrame at 30 frames per second into wait time scaled by playback speed
	/// and the skill's time scale, e.g. 60 frames at speed 1 and scale 0.5 gives 60 / 15 = 4
	/// seconds.
	/// </summary>
	private float GetUltimateWaitingTime(HeroActor actor) {
		float waitingTime = ((float)actor.EffectRepository.UltimateSkillFrame) / (30f * TimeManager.Instance.PlaybackSpeed * ((float)actor.EffectRepository.UltimateSkillTimeScale));
		return waitingTime;
	}

	protected virtual void actor_UltimateSkillUsed (object sender, Battle.SkillEventArgs e) {
		// Senders that are not a HeroActor are ignored.
		HeroActor actor = sender as HeroActor;
		if (actor != null) {
			StartCoroutine (ShowUltimateSkillNotifyPanel (actor, e.SkillId));
		}
	}
	#endregion

	#region Game Pause
	private void HidePauseButton() {
        if (Button_Pause)
            Button_Pause.SetActive(false);
	}

	public virtual void ShowResultPopup() {
	}

	/// <summary>
	/// Does nothing while a tutorial id above zero is current. Otherwise it shows an OK/Cancel
	/// popup whose two callbacks call the parent's ResumeGame and GoToPrevScene by name.
	/// </summary>
	public virtual void ShowGamePausedPopup() {
		if (TutorialManager.Instance.GetCurrentTutorialId() > 0) {
            return;
		}

		SceneManager.Instance.ShowOkCancelPopup(10221, 
		                                        new EventDelegate(Parent, "ResumeGame"),
		                                        new EventDelegate(Parent, "GoToPrevScene"));
		// The popup is searched for only after it has been shown, so that it exists; its OK button
		// is then made the default.
		var commonMsgPopup = UnityEngine.Object.FindObjectOfType<SceneCommonMsgPopup>();
		if (commonMsgPopup != null) {
			commonMsgPopup.bDefaultIsOkButton = true;
		}
	}

	public virtual void ShowAskContinuePopup(){

	}

	public virtual void CloseAskContinuePopup(){
		
	}
	#endregion

	#region Camera zoom control functions

	private void HideCameraButtons() {
		if(CameraZoomButton) {
			CameraZoomButton.SetActive(false);
		}
		if(CameraZoomOffButton) {
			CameraZoomOffButton.SetActive(false);
		}
		if (CameraSlider) {
            CameraSlider.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// With change set, switches the camera profile and stores in PlayerPrefs "CameraZoomOutMode"
	/// whether profile 1 is now active. Otherwise PvE scenes use profile 1 if that pref is 1, else
	/// the controller's BattleProfileId, and other scenes use 0. Nothing happens without
	/// DirectionData.
	/// </summary>
	private void UpdateCameraZoomLabel(bool change)
	{
		var directionData = Parent.CameraComponent.CameraController.DirectionData;
		if(directionData != null)
		{
			int cameraProfile = 0;
			if(change)
			{
				cameraProfile = Parent.CameraComponent.CameraController.ChangeProfile();
				PlayerPrefs.SetInt("CameraZoomOutMode", cameraProfile == 1 ? 1 : 0);
			}
			else
			{
				if(Parent is SceneBattlePvE)
				{
					bool zoomOut = PlayerPrefs.GetInt("CameraZoomOutMode", 0) == 1;
					cameraProfile = zoomOut ? 1 : Parent.CameraComponent.CameraController.BattleProfileId;
				}
				else
				{
					cameraProfile = 0;
				}	
			}

			// Profile 1 shows the zoom-off button; any other profile shows the zoom button.
			if(cameraProfile == 1)
			{
				if(CameraZoomButton)
				{
					CameraZoomButton.SetActive(false);
				}
				if(CameraZoomOffButton)
				{
					CameraZoomOffButton.SetActive(true);
				}
			}
			else
			{
				if(CameraZoomButton)
				{
					CameraZoomButton.SetActive(true);
				}
				if(CameraZoomOffButton)
				{
					CameraZoomOffButton.SetActive(false);
				}
			}
		}
	}

	public void OnCameraZoomButtonPressed()
	{
		UpdateCameraZoomLabel(true);
	}

	public void OnCameraSliderValueChanged() {
	}
	#endregion

	/// <summary>
	/// Must be set before the direction methods run, since they look up children under it.
	/// </summary>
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

		// Win and Defeat parts are set opposite to each other; a missing part is skipped.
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
