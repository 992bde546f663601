/*
 * Runs battle visual effects kept in two lists: EffectEntry objects and pooled EffectActorBase
 * GameObjects, both ticked each frame with Time.deltaTime. AddEffect picks the kind by data type,
 * initialises it, and keeps it only if it can start, returning its entryId or -1. Callers then
 * pass that id to GetEffectState, ChangeEffectPhase and RemoveEffect. Effects can also be removed
 * by posting EffectActorRemoveMessage or EffectEntryRemoveMessage to the listeners attached in
 * Start. The bulk closing methods only change phases and leave the lists as they are, while
 * Cleanup tears everything down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Effect component.
/// エフェクト処理するクラス。再生、制御をする。
/// </summary>
public class EffectComponent : MonoBehaviour
{
    // ゲーム速度に依存しないエフェクトコンポーネント
    private List<EffectEntry> timeScaledEntries;
	private List<EffectActorBase> timeScaledActors;
	
	/// <summary>
	/// Effects queued by ReserveEffect; Cleanup empties this list.
	/// </summary>
	private List<EffectReserveEntry> _effectReserveEntries;
	
	/// <summary>
	/// Effect RESERVE ENTRIES
	/// </summary>
	private class EffectReserveEntry
	{
		public EffectData   data;
		public EffectSource src;
		public EffectTarget tar;
		public EffectOption opt;
		public EffectReserveEntry(EffectData d, EffectSource s, EffectTarget t, EffectOption o)
		{
			data = d;
			src = s;
			tar = t;
			opt = o;
		}
	}

	// ステータス効果
	private StatusEffectManager _statusEffectManager;

	// 背景フェードマネージャ
	private BackgroundFadeManager _backgourndFadeManager;

	//--------------------------------------------------------------------------------
	// プロパティ管理
	//--------------------------------------------------------------------------------
	// ゲーム進行に依存しない敵対象リスト利用したいコンテキストが出てきたらこれも読んであげるようしてあげてもいい気がする。
	private IEnumerable<EffectEntry> EffectEntries {
		get { return timeScaledEntries; }
	}
	private IEnumerable<EffectActorBase> EffectActors {
		get { return timeScaledActors; }
	}
	public StatusEffectManager StatusEffectManager {
		get { return _statusEffectManager; }
	}
	public BackgroundFadeManager BackgroundFader {
		get { return _backgourndFadeManager; }
	}
	
	//--------------------------------------------------------------------------------
	// ライフサイクル
	// ゲームの流れとは分離する必要があるがそうなっていない点に注意
	//--------------------------------------------------------------------------------
    private void Awake()
	{	
		timeScaledActors  = new List<EffectActorBase>();
		timeScaledEntries = new List<EffectEntry>();
		_effectReserveEntries = new List<EffectReserveEntry>();
		// Created in Awake so they exist before any Start runs.
		_statusEffectManager = new StatusEffectManager (this);		
		_backgourndFadeManager = new BackgroundFadeManager ();
    }
    
	
    // Use this for initialization
    private void Start()
	{
		// Materials and message listeners are set up in Start; OnDestroy detaches the listeners
		// only while MessagingSystem is still alive.
		_backgourndFadeManager.InitializeMaterials ();
			
		MessagingSystem.Instance.AttachListener(typeof(EffectActorRemoveMessage), HandleEffectActorRemoveMessage);
		MessagingSystem.Instance.AttachListener(typeof(EffectEntryRemoveMessage), HandleEffectEntryRemoveMessage);
    }
    
	
	// Update is called once per frame
	private void Update()
	{
        try
        {
		    // Entries update before actors each frame.
		    UpdateEntries(Time.deltaTime);
		    UpdateActors(Time.deltaTime);
        }
        catch ( Exception )
        {
        }
    }
    
    
	private void OnDestroy ()
	{
        if (MessagingSystem.IsAlive) {
			MessagingSystem.Instance.DetachListener(typeof(EffectActorRemoveMessage), HandleEffectActorRemoveMessage);
			MessagingSystem.Instance.DetachListener(typeof(EffectEntryRemoveMessage), HandleEffectEntryRemoveMessage);
        }
	}
	
	//--------------------------------------------------------------------------------
	// 各種ライフサイクル
	//--------------------------------------------------------------------------------
	private void UpdateEntries(float deltaTime)
	{
		if (timeScaledEntries == null) return;
		
		// Count is read on each pass, so entries added during an update are also updated that
		// frame.
		for(int i = 0; i < timeScaledEntries.Count; ++i) {
			timeScaledEntries[i].UpdateFrame(deltaTime);
		}
	}
	
	/// <summary>
	/// エフェクトアクターを更新する。
	/// </summary>
	private void UpdateActors(float deltaTime)
	{
		if (timeScaledActors == null) return;
		
		for(int i = 0; i < timeScaledActors.Count; ++i) {
			if (ActorBase.IsNotNull(timeScaledActors[i])) {
				timeScaledActors[i].UpdateFrame(deltaTime);
			}
		}
	}


    //--------------------------------------------------------------------------------
    // メッセージハンドリング
    //--------------------------------------------------------------------------------
	private bool HandleEffectActorRemoveMessage(BaseMessage msg)
	{
		var message = msg as EffectActorRemoveMessage;
		if (message != null) {
			// Only an actor actually removed from the list returns to the pool, so a second
			// message for the same actor does not despawn it again. Either way the message counts
			// as handled.
			if (RemoveActor(message.EffectActor)) {
				if (ActorBase.IsNotNull(message.EffectActor)) {

					PrefabPoolingSingletonComponent.Instance.Despawn(message.EffectActor.gameObject);
				}
			}
			return true;
		}
		return false;
	}

	private bool HandleEffectEntryRemoveMessage(BaseMessage msg)
	{
		var message = msg as EffectEntryRemoveMessage;
		if (message != null) {
			return RemoveEntry(message.Entry);
		}
		return false;
	}
	
	
	
	//--------------------------------------------------------------------------------
	// IEffectController 系
	//--------------------------------------------------------------------------------
	public int  AddEffect(EffectData data, EffectSource src, EffectTarget tar, EffectOption opt)
	{
		// Null data, source, target or option, or disabled data, give -1 and create nothing.
		if (data == null) {
			return -1;
		}
		
		if (src == null || tar == null || opt == null) {
			return -1;
		}
		
		if (data.Disable) {
			return -1;
		}

		// ノーマルエフェクトかそうでないかで処理を分ける
		var normalData = data as NormalEffectData;
		if (normalData != null) {
			var normalActor = ActorFactory.CreateNormalEffectActor(normalData);
			if (ActorBase.IsNotNull(normalActor)) {
				normalActor.Init(normalData, src, tar, opt);
				if (normalActor.CanStart()) {
					normalActor.gameObject.SetActive(false);
					AddActor(normalActor);
					return normalActor.entryId;
				} else {
					PrefabPoolingSingletonComponent.Instance.Despawn(normalActor.gameObject);
					return -1;
				}
			} else {
				return -1;
			}
		}
		var targetData = data as TargetCommonEffectData;
		if (targetData != null) {
			var targetActor = ActorFactory.CreateTargetEffectActor(targetData);
			if (ActorBase.IsNotNull(targetActor)) {
				targetActor.Init(targetData, src, tar, opt);
				if (targetActor.CanStart()) {
					targetActor.gameObject.SetActive(false);
					AddActor(targetActor);
					return targetActor.entryId;
				} else {
					PrefabPoolingSingletonComponent.Instance.Despawn(targetActor.gameObject);
					return -1;
				}
			} else {
				return -1;
			}
		}
		
		var fireProjectileData = data as FireProjectileEffectData;
		if (fireProjectileData != null) {
			// Projectile actors are created with the source's actor.
			var projectileActor = ActorFactory.CreateProjectileMainActor(fireProjectileData, src.actor);
			if (projectileActor != null) {
				projectileActor.Init(fireProjectileData, src, tar, opt);
				if (projectileActor.CanStart() == true) {
					projectileActor.gameObject.SetActive(false);
					AddActor(projectileActor);
					return projectileActor.entryId;
				} else {
					PrefabPoolingSingletonComponent.Instance.Despawn(projectileActor.gameObject);
					return -1;
				}
			} else {
				return -1;
			}
		}

		// Any other data type becomes an EffectEntry; one that cannot start is disposed and -1
		// returned.
		var entry = data.CreateEffectEntry(src, tar, opt);
		
		entry.Init();
		
		if (entry.CanStart()) {
			AddEntry(entry);
		} else {
			entry.Dispose();
			entry = null;
			return -1;
        }
        
		return entry.entryId;
	}

	public bool RemoveEffect(int effectId)
	{
		// Actors are searched before entries. A removed actor returns to the pool, while a removed
		// entry is only dropped from the list.
		var actor = FindEffectActor(effectId);
		if (actor != null) {
			var removed = RemoveActor(actor);
			if (removed && ActorBase.IsNotNull(actor)) {
				PrefabPoolingSingletonComponent.Instance.Despawn(actor.gameObject);
			}
			return removed;
		}

		var entry = FindEffectEntry(effectId);
		if (entry != null) {
			return RemoveEntry(entry);
		}
		
		return false;
	}
	
	public void ReserveEffect(EffectData data, EffectSource src, EffectTarget tar, EffectOption opt)
	{
		_effectReserveEntries.Add(new EffectReserveEntry(data, src, tar, opt));
	}

	//--------------------------------------------------------------------------------
	// Effect操作用
	//--------------------------------------------------------------------------------
	/// <summary>
	/// FindEffectActor単一検索
	/// </summary>
	public EffectActorBase FindEffectActor(int effectId)
	{
		var dest = timeScaledActors.Find((e) => {return e.entryId == effectId;});
		return dest;
	}
	

	/// <summary>
	/// Find単一検索
	/// </summary>
	public EffectEntry FindEffectEntry(int effectId)
	{
		var dest = timeScaledEntries.Find((e) => {return e.entryId == effectId;});
		return dest;
	}
	

	public void EaseoutAllEffects(EffectClosingLevel closingLevel = EffectClosingLevel.Default)
	{
		// Actorだけ別で持っている。移行期間中なのでこの処置になっている。
		timeScaledActors.RemoveAll(actor => actor == null);
		timeScaledEntries.RemoveAll(entry => entry == null);
		
		foreach (var actor in EffectActors) {
			// Effects in none, start, easeIn or keep move to easeOut, and those already easing out
			// or done are left alone. Actors close at every level, entries only when WillClose
			// accepts closingLevel.
			if (actor.Phase == EffectPhases.none || actor.Phase == EffectPhases.start ||
				actor.Phase == EffectPhases.easeIn || actor.Phase == EffectPhases.keep) 
			{
				actor.Phase = EffectPhases.easeOut;
			}
		}
		
		foreach (var entry in EffectEntries) {
			if (!entry.WillClose(closingLevel)) continue;
			if (entry.Phase == EffectPhases.none || entry.Phase == EffectPhases.start ||
				entry.Phase == EffectPhases.easeIn || entry.Phase == EffectPhases.keep) 
			{
				entry.Phase = EffectPhases.easeOut;
			}
		}
	}
	
	
	// バトル掃除用
	public void Cleanup()
	{
		// Actors go back to the pool and entries are disposed before both lists and the reserve
		// queue are cleared; status effects, background fade and the shared EffectSetting are
		// reset too.
		foreach (EffectActorBase actor in timeScaledActors) {
			if (ActorBase.IsNotNull(actor)) {
				PrefabPoolingSingletonComponent.Instance.Despawn(actor.gameObject);
			}
		}
		timeScaledActors.Clear();
		foreach (EffectEntry entry in timeScaledEntries) {
			entry.Dispose();
		}
		timeScaledEntries.Clear();
		_effectReserveEntries.Clear();
		
		this.StatusEffectManager.Clear ();
		_backgourndFadeManager.Cleanup ();
		EffectSetting.Instance.Cleanup ();
	}
	//--------------------------------------------------------------------------------
	// バトル外利用時に必要と思われるプロパティ
	//--------------------------------------------------------------------------------
	/// <summary>
	/// エントリの追加、削除
	/// </summary>
	public void RemoveAll(Predicate<EffectEntry> match)
	{
		// Acts only on entries: actors are untouched, and matched entries are not disposed here.
		timeScaledEntries.RemoveAll(match);
	}
	private void AddEntry(EffectEntry entry)
	{
		timeScaledEntries.Add(entry);
	}
	private bool RemoveEntry(EffectEntry entry)
	{
		var result = timeScaledEntries.Remove(entry);
		return result;
	}


	// ActorをEntriyから分離
	private void AddActor(EffectActorBase actor)
	{
		timeScaledActors.Add(actor);
	}
	private bool RemoveActor(EffectActorBase actor)
	{
		var result = timeScaledActors.Remove(actor);
		return result;
	}
	

	/// <summary>
	/// Unknown ids report none, the same as an effect not yet started, so
	/// CameraController.UpdateDragState treats a finished or removed drag effect as not in keep.
	/// </summary>
	public EffectPhases GetEffectState(int effectId)
	{
		var actor = FindEffectActor(effectId);
		if (actor != null)  {
			return actor.Phase;
		}
		
		var entry = FindEffectEntry(effectId);
		if (entry != null) {
			return entry.Phase;
		}
		
		return EffectPhases.none;
	}

	public void CancelHeroActorEffects(HeroActor heroActor)
	{
		if (heroActor == null) {
			return;
		}
		
		foreach (var actor in EffectActors) {
			if (actor.IsTargetObject(heroActor.gameObject)) {
				// Looping actors go straight to done; others not already closing ease out.
				if (actor.IsLooping) {
					actor.Phase = EffectPhases.done;
				} else if (actor.Phase == EffectPhases.none || actor.Phase == EffectPhases.start ||
					actor.Phase == EffectPhases.easeIn || actor.Phase == EffectPhases.keep) {
					actor.Phase = EffectPhases.easeOut;
				}
			}
		}
		
		foreach (var entry in EffectEntries) {
			if (entry.IsTargetObject(heroActor.gameObject)) {
				if (entry.Phase == EffectPhases.none || entry.Phase == EffectPhases.start ||
					entry.Phase == EffectPhases.easeIn || entry.Phase == EffectPhases.keep) {
					entry.Phase = EffectPhases.easeOut;
				}
			}
		}
		
		// Status effects on the hero are dropped as well.
		_statusEffectManager.RemoveAll(heroActor);
	}

	/// <summary>
	/// キャンセルスキルエフェクト
	/// Cancels the skill effect.
	/// </summary>
	public void CancelSkillEffect(EntityId heroId, int skillId)
	{
		foreach (var actor in EffectActors) {
			if (actor.IsSourceActorAndSkill(heroId, skillId)) {
				if (actor.IsLooping) {
					actor.Phase = EffectPhases.done;
				} else if (actor.Phase == EffectPhases.none || actor.Phase == EffectPhases.start ||
					actor.Phase == EffectPhases.easeIn || actor.Phase == EffectPhases.keep) {
					actor.Phase = EffectPhases.easeOut;
				}
			}
		}
		
		foreach (var entry in EffectEntries) {
			if (entry.IsSourceActorAndSkill(heroId, skillId)) {
				// An entry that has not started is marked done outright, and the second check then
				// no longer matches it.
				if (entry.Phase == EffectPhases.none ) {
					entry.Phase = EffectPhases.done;
				}
				if (entry.Phase == EffectPhases.start || entry.Phase == EffectPhases.easeIn || entry.Phase == EffectPhases.keep) {
					entry.Phase = EffectPhases.easeOut;
				}
			}
		}
	}


	
	public void ChangeEffectPhase(int entryId, EffectPhases phase)
	{
		// Unlike RemoveEffect, this searches entries before actors, so an id found in both changes
		// only the entry.
		var entry = FindEffectEntry(entryId);
		if (entry != null)  {
			entry.Phase = phase;
		} else {
			var actor = FindEffectActor(entryId);
			if (actor != null) {
				actor.Phase = phase;
			}
		}
	}
	
	/// <summary>
	/// エフェクトエントリの例外時報告
	/// </summary>
	private static void ReportEffectEntryException(EffectEntry entry, Exception ex, string extraMessage = "")
	{
		// Builds one warning from the effect type, phase, extra text, exception and stack trace.
		DebugTools.LogWarning( "EffectEntryException:" + entry.EffectType + ":" + entry.Phase + ":" + extraMessage + ":\n"+ 
			ex.ToString() + "\n" +
			ex.StackTrace);
	}
}
