/*
 * Draws lightning links between successive heroes reported by ChainLightningHitMessage while one
 * caster keeps the behaviour it had at Initialize. Each new target is appended; whenever two are
 * held, an effect is placed midway between them facing the second, and the oldest is dropped so
 * the next hit links from the latest target. When the caster's behaviour changes, a one second
 * delay clears the targets, destroys the spawned effects and unsubscribes from the caster. Message
 * listening follows Awake and OnDestroy, not Initialize.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChainLightningActor : ActorBase 
{
    HeroActor caster;
    VALMEBEX.GameLogic.Character.BehaviorTypes chainBehavior;
    /// <summary>
    /// Holds at most two heroes between messages: the last linked target and, briefly, the new one.
    /// </summary>
    List<HeroActor> targets = new List<HeroActor>(); 
    
    List<GameObject> chainEffectList = new List<GameObject>();

    void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(ChainLightningHitMessage), new MessageHandlerDelegate(this.HandleChainLigtningHitMessage));
    }

    void OnDestroy()
    {
        MessagingSystem.Instance.DetachListener(typeof(ChainLightningHitMessage), new MessageHandlerDelegate(this.HandleChainLigtningHitMessage));
    }    
    
    public void Initialize(HeroActor caster)
    {
        this.caster = caster;

        if (this.caster != null)
        {
            // The chain lasts as long as the caster stays in the behaviour that cast it.
            this.chainBehavior = this.caster.CurrentBehavior;
            this.caster.BehaviorChanged += Caster_BehaviorChanged;
        }

    }

    private void Caster_BehaviorChanged(object sender, Battle.BehaviorEventArgs e)
    {
        // Only a change away from the casting behaviour schedules the cleanup.
        if (e.Behavior != this.chainBehavior)
        {
            StartCoroutine(DelayedClear());
        }
    }

    IEnumerator DelayedClear()
    {
        // Effects stay visible for one second after the behaviour change before they are
        // destroyed.
        yield return new WaitForSeconds(1f);
        targets.Clear();
        for( int i = 0; i < chainEffectList.Count; ++i)
        {
            Destroy(chainEffectList[i]);
        }
        chainEffectList.Clear();

        if (caster != null)
        {
			this.caster.BehaviorChanged -= Caster_BehaviorChanged;
        }
    }


    
    bool HandleChainLigtningHitMessage(BaseMessage msg)
    {
        var hitMsg = msg as ChainLightningHitMessage;

        if( hitMsg != null)
        {
			// A repeat hit on a hero already held is not added again, so no link is drawn to
			// itself.
			if( !targets.Contains( hitMsg.Target))
			{
				targets.Add( hitMsg.Target);
			}
			
            // Example: hits A, B, C give [A], then [A,B], which draws A to B and leaves [B], then
            // [B,C], which draws B to C.
            if (targets.Count == 2)
            {
                CreateEffect(targets[0], targets[1]);

                targets.RemoveAt(0);
            }
            // Returns true for every ChainLightningHitMessage, duplicates included, and false for
            // other message types.
            return true;
        }
        return false;
    }

    void CreateEffect( HeroActor from, HeroActor to)
    {
        if( from == null || to == null)
        {
            return ;
        }

        string effKey = "Effect/Character/Nicolatesla/EF_Skill01_Thunder";
        Object effContents = ResourceWrapper.Load(effKey);
        GameObject eff = Object.Instantiate(effContents) as GameObject;

        if (eff != null)
        {
            // Midpoint of the two positions, e.g. (0,0,0) and (4,0,2) give (2,0,1); LookAt then
            // turns the effect toward the second hero.
            eff.transform.localPosition = (from.Position + to.Position) / 2.0f;
         
            eff.transform.LookAt( to.transform);
            chainEffectList.Add(eff);
        }

    }
}
