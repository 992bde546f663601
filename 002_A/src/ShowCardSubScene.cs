/*
 * Pauses the battle while the strategy cards used in one logic frame are presented, then hands
 * control back to the battle. Enter freezes time, listens for presentation-finished and
 * effect-start messages, and steps frames forward until it finds a snapshot that holds strategy
 * cards. Those cards are queued and played one at a time, and each finished message starts the
 * next until the queue is empty and the scene returns to InBattle. Leave detaches the listeners,
 * applies the found snapshot to actors and UI, and restores time scale 1.
 */
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Cards;
using System.Collections.Generic;
#region Show Card SubScene

class ShowCardSubScene : SubScene
{
    private SceneBattle parent;
    /// <summary>
    /// Null means no card frame was found; Leave relies on this before applying anything.
    /// </summary>
    private Battle.FrameChanges snapshot;
    private Queue<Battle.CardUsage> usedCardQueue;

    public ShowCardSubScene(SceneBattle parentScene)
    {
        parent = (SceneBattle)parentScene;
        snapshot = null;
        usedCardQueue = new Queue<Battle.CardUsage>();
    }

    public override SceneBattle MainScene { get { return parent; } }

    public override void Enter()
    {
        base.Enter();
        
		// Reset on every Enter so that cards or a snapshot from an earlier pass are not replayed.
		usedCardQueue.Clear();
		snapshot = null;

        TimeManager.Instance.TimeScale = 0;
        MessagingSystem.Instance.AttachListener(typeof(CardPresentationFinishedMessage), HandleCardAnimationFinishedMessage);
        MessagingSystem.Instance.AttachListener(typeof(CardEffectStartMessage), HandleCardEffectStartMessage);
        // Listeners are attached first because playing the first card can lead to the finished
        // message that drives the queue.
        AdvanceToCardUsedSnapshot();
        DebugTools.Log("ShowCard SubScene Enter= " + CurrentFrame);
        if (snapshot != null)
        {            
            MainScene.CameraComponent.CameraController.MainCameraHolder.shakeComponent.Stop();
            foreach (Battle.CardUsage card in snapshot.StrategyCardSnapshots)
            {
                usedCardQueue.Enqueue(card);
            }
            PlayCardAnimationAndEffect();
        }
        else
        {
            MainScene.BattleState = BattleState.InBattle;
        }
    }

    public override void Advance()
    {
    }

    public override void Leave()
    {
        MessagingSystem.Instance.DetachListener(typeof(CardPresentationFinishedMessage), HandleCardAnimationFinishedMessage);
        MessagingSystem.Instance.DetachListener(typeof(CardEffectStartMessage), HandleCardEffectStartMessage);

        if (snapshot != null)
        {
            // Actors and UI catch up to the card frame only after the presentation has ended.
            MainScene.ActorComponent.ApplyLogicUpdate(snapshot);
            MainScene.UIComponent.ApplyLogicUpdate(snapshot);
            MainScene.UIComponent.SetCardUIForReplay(snapshot);
        }

        MainScene.UIComponent.ClearActiveCardInfo();

        TimeManager.Instance.TimeScale = 1f;
    }

    private void PlayCardAnimationAndEffect()
    {
        if (usedCardQueue.Count > 0)
        {
            // In raids, cards used by the right team skip the card animation and only play their
            // effect.
            if (MainScene is SceneBattleRaid)
            {
                var card = usedCardQueue.Dequeue();
                if (card != null && card.UsedTeam == TeamSide.Right)
                {
                    MainScene.PlayActivatedCardEffect(card, false);
                }
                else
                {
                    MainScene.UIComponent.ShowCardAnimation(card);
                }
            }
            else
            {
                var card = usedCardQueue.Dequeue();
                // A cancelled card takes two queue entries, itself and the entry right after it.
                // For example, with a queue of [cancelled A, B], both are dequeued here and shown
                // together as one countered animation.
                if (card.CardStatus == CardStatus.Cancelled)
                {
                    var limitedCardSnapshot = usedCardQueue.Dequeue(); //블록 당한 카드 스냅샷
                    MainScene.UIComponent.ShowCounteredCardAnimation(card, limitedCardSnapshot);
                }
                else
                {
                    MainScene.UIComponent.ShowCardAnimation(card);
                }
            }
        }
    }

    private void AdvanceToCardUsedSnapshot()
    {
        // Stops at the first frame whose snapshot has strategy cards, or at a frame with no
        // snapshot. Otherwise base.Advance moves to the next frame, up to SceneLogicFrame.
        while (CurrentFrame <= SceneLogicFrame)
        {
            snapshot = MainScene.LogicComponent.GetSnapshot(CurrentFrame);
			
            if (snapshot == null)
			{
				break;
			}
		
            if (snapshot.StrategyCardSnapshots != null && snapshot.StrategyCardSnapshots.Count > 0)
            {
                break;
            }
            // Cleared so that a frame without cards is never kept as the found snapshot.
            snapshot = null;
            base.Advance();
        }
    }

    private bool HandleCardAnimationFinishedMessage(BaseMessage msg)
    {
        var castedMsg = msg as CardPresentationFinishedMessage;
        if (castedMsg != null)
        {
            if (usedCardQueue.Count > 0)
            {
                PlayCardAnimationAndEffect();
            }
            else
            {
                // The last card has finished, so control goes back to the battle.
                MainScene.BattleState = BattleState.InBattle;
            }
            // True marks the message as handled; other message types return false.
            return true;
        }
        return false;
    }

    private bool HandleCardEffectStartMessage(BaseMessage msg)
    {
        var castedMsg = msg as CardEffectStartMessage;
        if (castedMsg != null)
        {
            MainScene.PlayActivatedCardEffect(castedMsg.Snapshot, castedMsg.UseAnimation);
            return true;
        }
        return false;
    }
}
#endregion
