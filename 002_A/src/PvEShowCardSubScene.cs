/*
 * Presents the strategy cards played on a battle frame one at a time while game time is stopped.
 * Enter scans forward to the first snapshot that carries card usages, queues them and plays the
 * first. Each CardPresentationFinishedMessage plays the next card, and after the last one the
 * battle state returns to InBattle. Leave applies the held snapshot to actors and UI, since the
 * in-battle scene skipped it. It then clears card info and restores time scale 1.
 */
using System.Collections.Generic;

internal partial class PvEShowCardSubScene : SubScene
{
	private SceneBattle parent;
	private Battle.FrameChanges snapshot;
	/// <summary>
	/// A FIFO queue, so cards are presented in snapshot order.
	/// </summary>
	private Queue<Battle.CardUsage> usedCardQueue;
	
	public PvEShowCardSubScene(SceneBattle parentScene){
		parent = parentScene;		
		snapshot = default(Battle.FrameChanges);
		usedCardQueue = new Queue<Battle.CardUsage>();
	}
	
	public override SceneBattle MainScene {
		get {
			return parent;
		}
	}
	
	public override void Enter ()
	{
		base.Enter ();
		snapshot = default(Battle.FrameChanges);
		usedCardQueue.Clear();
		//pause
		TimeManager.Instance.TimeScale = 0f;
		MessagingSystem.Instance.AttachListener(typeof(CardPresentationFinishedMessage), new MessageHandlerDelegate(HandleCardPresentationFinishedMessage));
		
		AdvanceToCardUsedSnapshot ();
		DebugTools.Log ("ShowCard SubScene Enter= " + CurrentFrame);
		// If no card snapshot is found up to the logic frame, snapshot stays null and nothing is
		// queued.
		if (snapshot != null) {
			MainScene.CameraComponent.CameraController.MainCameraHolder.shakeComponent.Stop();
			foreach(Battle.CardUsage m in snapshot.StrategyCardSnapshots)
			{
				usedCardQueue.Enqueue(m);
			}
			PlayCardAnimationAndEffect();
		}		
	}

	bool HandleCardPresentationFinishedMessage (BaseMessage msg)
	{
		CardPresentationFinishedMessage message = msg as CardPresentationFinishedMessage;
		if (message != null) {
			// Example: with three cards, Enter plays one, the first two messages play the other
			// two, and the third message sets InBattle.
			if (usedCardQueue.Count > 0) {
				PlayCardAnimationAndEffect();
			}else{
				MainScene.BattleState = BattleState.InBattle;
			}
			return true;
		}
		return false;
	}
	
	private void PlayCardAnimationAndEffect()
	{
		if (usedCardQueue.Count > 0) {
			Battle.CardUsage data = usedCardQueue.Dequeue();
				MainScene.PlayActivatedCardEffect (data,false);
		}
	}
	
	/// <summary>
	/// Steps frames up to the logic frame and stops on the first snapshot that holds strategy
	/// cards. A null snapshot is skipped and the frame still advances.
	/// </summary>
	private void AdvanceToCardUsedSnapshot ()
	{
		while (CurrentFrame <= SceneLogicFrame) {
			snapshot = MainScene.LogicComponent.GetSnapshot (CurrentFrame);
			if (snapshot == null) {
				base.Advance ();
				continue;
			}
			if(snapshot.StrategyCardSnapshots != null && snapshot.StrategyCardSnapshots.Count > 0)
			{
				// Breaks before base.Advance, so CurrentFrame stays on the card frame.
				break;
			}
			snapshot = default(Battle.FrameChanges);
			base.Advance ();
		}
	}
	
	public override void Advance ()
	{
		// don't have advancing effect
	}
	
	public override void Leave ()
	{
		MessagingSystem.Instance.DetachListener(typeof(CardPresentationFinishedMessage), new MessageHandlerDelegate(HandleCardPresentationFinishedMessage));
		if (snapshot != null) {
			MainScene.ActorComponent.ApplyLogicUpdate (snapshot);
			MainScene.UIComponent.ApplyLogicUpdate (snapshot);
		}
		MainScene.UIComponent.ClearActiveCardInfo();
		//resume
		TimeManager.Instance.TimeScale = 1f;
	}
}
