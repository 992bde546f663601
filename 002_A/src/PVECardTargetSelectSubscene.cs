/*
 * Drives the PvE step where a chosen strategy card waits for its target while game time is
 * stopped. Enter reads the selected card. If the card has a target side, it either locks onto the
 * only candidate on that side or turns on arrows, the info panel, portrait click messages and a
 * camera move. A card with no target only shows its info panel for 4 seconds. Advance then plays
 * the card, either at once, on a click that hits a living HeroActor, or through a portrait
 * message, and sets the battle state to InBattle. Leave undoes whichever setup Enter made and
 * restores time scale 1.
 */
using System;
using System.Linq;
using VALMEBEX.GameLogic.Logic;
using UnityEngine;

internal class PVECardTargetSelectSubscene : SubScene
{
	private SceneBattle parent;
	private int cardId;
	private TargetSide targetSide;
	/// <summary>
	/// Holds the only candidate's id, or EntityId.Invalid. Enter, Advance and Leave all branch on
	/// it, so it must keep its Enter value until Leave.
	/// </summary>
	private EntityId onlyOneTarget;
	/// <summary>
	/// Set once a targeting card is played; Leave passes it to the card tween and only then resets
	/// the activated card.
	/// </summary>
	private bool targetSettingCardPlayed = false;
	
	public PVECardTargetSelectSubscene(SceneBattle parentScene)
	{
		parent = parentScene;
		targetSide = TargetSide.None;
		onlyOneTarget = EntityId.Invalid;
	}
	
	public override SceneBattle MainScene {
		get {
			return parent;
		}
	}
	
	public override void Enter ()
	{
		// pause time
		TimeManager.Instance.TimeScale = 0f;
		// Reset on each Enter so values from an earlier card do not carry into this selection.
		targetSettingCardPlayed = false;
		targetSide = TargetSide.None;
		onlyOneTarget = EntityId.Invalid;
		cardId = MainScene.UIComponent.SelectedCardId;	
		parent.CameraComponent.CameraController.MainCameraHolder.shakeComponent.Stop();
		
		if (StrategyCardHelper.IsCardTargetSetting(cardId)) {
			targetSide = StrategyCardHelper.GetTargetSide(cardId);
			// card target settings
			if (targetSide != TargetSide.None) {
				SetActiveCardTargetIfThereIsOnlyOne(targetSide);
				// Portrait listening, arrows and the camera move are set up only when the player
				// must choose; Leave checks the same condition to tear them down.
				if(onlyOneTarget == EntityId.Invalid)
				{			
					// process portrait arrows.
					MessagingSystem.Instance.AttachListener(typeof(HeroPortraitClickedMessage), new MessageHandlerDelegate(HandleHeroPortraitClickedMessage));
					parent.UIComponent.ShowCardInfoPanel(MainScene.UIComponent.SelectedCardId,0f);
					parent.UIComponent.ShowSelectedCardTween(true, false);
					// show arrow on target
					MainScene.ActorComponent.ShowHUDArrows(true,targetSide);
					MainScene.UIComponent.ShowPortraitArrows(true,targetSide);
					parent.CameraComponent.CameraController.MainCameraHolder.ResetForCardSelection();
					
					CameraEffectData data = new CameraEffectData();
					data.Action = CameraEffectData.Actions.Move;
					data.CameraId = 200;
					data.CameraPriority = 200;
					data.IgnoreTimeScale = true;
					data.EaseInFrame = 8;
					data.KeepFrame = 0; // keep follow hero
					// These later assignments replace the CameraId 200 and CameraPriority 200 set
					// above, so the effect is added with 100 for both.
					data.CameraPriority = 100;
					data.CameraId = 100;
					data.LowerPriority = 1;
					// Ally cards follow the source and other cards the target; source and target
					// are both the first actor in ActorComponent.Actors.
					data.FollowType = targetSide == TargetSide.Ally ? CameraEffectData.FollowTypes.Source : CameraEffectData.FollowTypes.Target;
					HeroActor hero = parent.ActorComponent.Actors.First();
					parent.EffectComponent.AddEffect(data, new EffectSource(hero), new EffectTarget(hero), new BehaviorEffectOption(0,1f,1*TimeManager.Instance.PlaybackSpeed));
				}
			}
		} else {			
			parent.UIComponent.ShowCardInfoPanel (cardId, 4f);
		}	
	}
	
	public override void Advance ()
	{
		if (StrategyCardHelper.IsCardTargetSetting(cardId)) {
			// check if there is only one target
			if (onlyOneTarget != EntityId.Invalid) {
				// With a single candidate the card is played on the first Advance, without waiting
				// for input.
				targetSettingCardPlayed = ProcessTargetingCard(onlyOneTarget);
			} else {
				if (Input.GetMouseButtonDown (0)) {
					//check if cast to UIButton
					UICamera.Raycast (Input.mousePosition);
					GameObject hitObject = UICamera.GetRayHitObject ();	
					// Clicks that land on a HeroPortrait or UIEventTrigger are left to the UI;
					// portrait clicks reach HandleHeroPortraitClickedMessage instead.
					if (hitObject == null || (hitObject.GetComponent<HeroPortrait> () == null && 
							hitObject.GetComponent<UIEventTrigger> () == null)) {
						Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
						RaycastHit hitInfo;
						if (Physics.Raycast (ray, out hitInfo)) {
							HeroActor hero = hitInfo.collider.gameObject.GetComponent<HeroActor> ();
							// Dead heroes and colliders without a HeroActor are ignored, so the
							// click does nothing and selection goes on.
							if (hero != null && hero.IsAlive) {
								targetSettingCardPlayed = ProcessTargetingCard (hero.EntityId);
							}
						}
					}
				}
			}
	
		} else {
			ProcessNonTargetCard();
		}
	}

	/// <summary>
	/// Adds a 30-frame camera hold that ignores time scale, plays the card on id and returns the
	/// battle to InBattle. It returns true in every case.
	/// </summary>
	bool ProcessTargetingCard (EntityId id)
	{
		CameraEffectData data = new CameraEffectData();
		data.Action = CameraEffectData.Actions.None;
		data.CameraId = 99;
		data.CameraPriority = 99;
		data.IgnoreTimeScale = true;
		data.EaseInFrame = 0;
		data.KeepFrame = 30;
		data.LowerPriority = 1;
		data.FollowType = CameraEffectData.FollowTypes.Source;
		MainScene.EffectComponent.AddEffect (data, new EffectSource (), new EffectTarget (), new BehaviorEffectOption (0, 1f, 1 * TimeManager.Instance.PlaybackSpeed));
		MainScene.PlayCard (id);
		MainScene.BattleState = BattleState.InBattle;
		return true;
	}
	
	void ProcessNonTargetCard(){
		MainScene.PlayCard ();
		MainScene.BattleState = BattleState.InBattle;
	}
	
	public override void Leave ()
	{
		if (StrategyCardHelper.IsCardTargetSetting (cardId)) {
			// check if there is only one target
			if (onlyOneTarget == EntityId.Invalid) {
				MessagingSystem.Instance.DetachListener (typeof(HeroPortraitClickedMessage), new MessageHandlerDelegate (HandleHeroPortraitClickedMessage));
				MainScene.ActorComponent.ShowHUDArrows(false,targetSide);
				MainScene.UIComponent.ShowPortraitArrows(false,targetSide);
				MainScene.UIComponent.HideCardInfoPanel();
				MainScene.UIComponent.ShowSelectedCardTween(false,targetSettingCardPlayed);
				if (targetSettingCardPlayed) {
					MainScene.UIComponent.ResetActivatedCard();
				}
			} else {
				MainScene.UIComponent.ShowSelectedCardTween(false, true);
				MainScene.UIComponent.ResetActivatedCard();
			}
		}else{
			MainScene.UIComponent.ShowSelectedCardTween(false, true);
			MainScene.UIComponent.ResetActivatedCard();
		}
		// Restores the normal speed paused in Enter, whichever branch ran.
		TimeManager.Instance.TimeScale = 1f;
	}
	
	bool HandleHeroPortraitClickedMessage (BaseMessage msg)
	{
		HeroPortraitClickedMessage message = msg as HeroPortraitClickedMessage;
		if (message != null) {
			targetSettingCardPlayed = ProcessTargetingCard (message.EntityId);
			return true;
		}
		return false;
	}
	
	
	
	//check if hero cannot be target, and other side only have one hero
	private void SetActiveCardTargetIfThereIsOnlyOne(TargetSide side)
	{
		// Any side other than Enemy, including Ally, is looked up among ally ids. Example: two
		// enemies give Count 2, so the field ends as Invalid and the player must choose; a null
		// list has the same result.
		if(side == TargetSide.Enemy)
		{
			var ids = MainScene.LogicComponent.FindPvEEnemyIds();
			if (ids != null && ids.Count == 1) {
				onlyOneTarget = ids [0];
				return;
			}
		}else{
			var ids = MainScene.LogicComponent.FindPvEAllyIds();
			if (ids != null && ids.Count == 1) {
				onlyOneTarget = ids [0];
				return;
			}
		}
		onlyOneTarget = EntityId.Invalid;
	}
}
