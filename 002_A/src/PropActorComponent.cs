/*
 * Owns the PropActor objects spawned for skills and cards and tracks them in one list, each tagged
 * with the entity it belongs to. CreateProp and CreateCardProp build a prop through ActorFactory
 * for each prop effect of the skill or card data, activate it and add it to the list. RemoveProps
 * only marks an entity's props expired. A PropActor leaves the list and is destroyed when a
 * PropActorRemoveMessage naming it is handled, and Cleanup destroys whatever remains, including on
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Data;


//--------------------------------------------------------------------------------
// メッセージシステム用のActor
//--------------------------------------------------------------------------------
internal class PropActorRemoveMessage : BaseMessage
{
	public PropActorRemoveMessage(PropActor actor)
	{
		Actor = actor;
	}
	public PropActor Actor { get; private set;}
}


/// <summary>
/// Prop actor component.
/// prop処理をクラス。再生、制御。
/// </summary>
public class PropActorComponent : MonoBehaviour 
{
	/// <summary>
	/// Holds the props created here that have not yet been destroyed through DestroyProp or
	/// Cleanup.
	/// </summary>
	private List<PropActor> props = new List<PropActor>();


	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(PropActorRemoveMessage), HandlePropActorRemoveMessage);
    }
    
    private void OnDestroy()
    {
        if (MessagingSystem.IsAlive) {
			MessagingSystem.Instance.DetachListener(typeof(PropActorRemoveMessage), HandlePropActorRemoveMessage);
        }
        Cleanup();
    }

    
	//--------------------------------------------------------------------------------
	// メッセージ処理
	//--------------------------------------------------------------------------------
	private bool HandlePropActorRemoveMessage(BaseMessage msg)
	{
		var message = msg as PropActorRemoveMessage;
		if (message != null) {
			DestroyProp(message.Actor);
			return true;
		}
		return false;
	}
	
	
	//--------------------------------------------------------------------------------
	// 作る、作られた後
	//--------------------------------------------------------------------------------
	/// <summary>
	/// スキルより生成する
	/// </summary>
	public void CreateProp(EntityId entityId, int skillId, HeroActor source, Vector3 targetPosition)
	{
		// A skill with no effect data gives null and creates nothing.
		var effectPropSkill = source.EffectRepository.GetSkillEffectData(skillId);


		if (effectPropSkill != null) {
			var effectList = effectPropSkill.FindAll((e) => e.EffectType == EffectTypes.prop);
			foreach (var effectData in effectList) {
				var activatePropEffectData = effectData as ActivatePropEffectData;
				if (activatePropEffectData != null ) {
					// Props here come from the source hero's own repository, while CreateCardProp
					// uses the shared common effect data and the card id.
					var propVisualData = source.EffectRepository.GetProp(activatePropEffectData.PropName);

					PropActor actor = null;
					actor = ActorFactory.CreatePropActor( propVisualData, source, targetPosition, skillId);
					// A null factory result is skipped and never tracked.
					if (actor != null) {
						actor.gameObject.SetActive(true);
						actor.EntityId = entityId;
						props.Add(actor);
					}
				}
			}
		}
	}

	public void CreateCardProp(EntityId entityId, CardCommonEffectData cardED, Vector3 targetPosition)
	{
		if (cardED != null) {
			var effectList = cardED.Holder.FindAll((e) => e.EffectType == EffectTypes.prop);
			foreach (var effectData in effectList) {
				var activatePropEffectData = effectData as ActivatePropEffectData;
				if (activatePropEffectData != null ) {
					var propVisualData = VisualDataManager.HeroCommonEffectData.GetProp(activatePropEffectData.PropName);
					PropActor actor = ActorFactory.CreatePropActor(propVisualData, targetPosition, cardED.CardId);
					if (actor != null) {
						actor.gameObject.SetActive(true);
						actor.EntityId = entityId;
						props.Add(actor);
					}
				}
			}
		}
	}
	
	public bool ContainsProp(EntityId entityId)
	{
		// True when at least one tracked prop carries the entity id; several props may share one
		// id.
		return props.Find(p => p.EntityId == entityId) != null;
	}
	
	public void RemoveProps(EntityId entityId)
	{
		// FindAll returns a new list, so the loop is unaffected if props changes while the props
		// expire. The expired props stay tracked until their remove message is handled.
		foreach (var p in props.FindAll(e => e.EntityId == entityId)) {
			p.SetExpired();
		}
	}
	
	/// <summary>
	/// 削除
	/// </summary>
	private bool DestroyProp(PropActor propActor)
	{
		// Destroys the object only if the actor was still in the list, so a second message for the
		// same actor returns false and does nothing.
		if (props.Remove(propActor)) {
			Destroy(propActor.gameObject);
			return true;
		}
		
		return false;
	}
	
	
	public void ShowAll()
	{
		props.ForEach((p) => { p.gameObject.SetActive(true); });
	}
	
	public void HideAll()
	{
		props.ForEach((p) => { p.gameObject.SetActive(false); });
	}
	
	public List<PropActor> FindPropsAll(Predicate<PropActor> match)
	{
		return props.FindAll(match);
	}
	
	public void Cleanup()
	{
		// IsNotNull skips entries whose object is already gone before Destroy is called. The list
		// is emptied either way.
		foreach (PropActor actor in props) {
			if (ActorBase.IsNotNull(actor)) {
				Destroy(actor.gameObject);
			}
		}
		props.Clear();
	}
}
