/*
 * Keeps visual effects for logic projectiles in step with the battle entities that own them.
 * CreateLogicProjectiles starts a fireProjectile effect on the scene's EffectComponent for each
 * logic projectile of a skill and records the returned effect id against the entity in
 * effectEntityTable. ProcessProjectileHit then moves every effect of a hit entity into its easeOut
 * phase. Entries leave the table when a ProjectileActorRemoveMessage with their effect id arrives,
 * and Clear removes all tracked effects at battle cleanup. The table is created in Start, so calls
 * made before Start find it null.
 */
using UnityEngine;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Projectileが破壊されるメッセージ。
/// ProjectileActorはメッセージシステムを使った破棄のほうをメインで使う。
/// </summary>
internal class ProjectileActorRemoveMessage : BaseMessage
{
    /// <summary>
    /// Carries the effect id that HandleProjectileActorRemoveMessage drops from the table.
    /// </summary>
    public ProjectileActorRemoveMessage(int id)
    {
        EffectId = id;
    }

    public int EffectId { get; private set; }
}

public class ProjectileActorComponent : MonoBehaviour
{
	private EffectComponent effectComponent;
	private Dictionary<int,EntityId> effectEntityTable;

    /// <summary>
    /// Finds the EffectComponent in the scene on first use and caches it. While none exists it
    /// stays null and is searched for again on the next access.
    /// </summary>
    private EffectComponent TempEffect
    {
        get {
            if (effectComponent == null) {
                effectComponent = FindObjectOfType<EffectComponent>();
            }
            return effectComponent;
        }
    }

    // Use this for initialization
	private void Start()
	{
		effectEntityTable = new Dictionary<int,EntityId>();
		MessagingSystem.Instance.AttachListener(typeof(ProjectileActorRemoveMessage), HandleProjectileActorRemoveMessage);
    }
    
    /// <summary>
    /// Detaches only while MessagingSystem.IsAlive is true, so the messaging instance is not
    /// touched once it reports itself gone.
    /// </summary>
    private void OnDestroy()
    {
        if (MessagingSystem.IsAlive) {
			MessagingSystem.Instance.DetachListener(typeof(ProjectileActorRemoveMessage), HandleProjectileActorRemoveMessage);	
        }
        effectEntityTable.Clear();
    }

	//--------------------------------------------------------------------------------
	// メッセージ
	//--------------------------------------------------------------------------------
	private bool HandleProjectileActorRemoveMessage(BaseMessage msg)
	{
		// Returns true for any ProjectileActorRemoveMessage, whether or not its id was in the
		// table, and false for other message types.
		var message = msg as ProjectileActorRemoveMessage;
		if (message != null) {
			RemoveProjectile(message.EffectId);
			return true;
		}
		return false;
	}


	/// <summary>
	/// スキルより論理Projectileを作成する
	/// </summary>
	public void CreateLogicProjectiles(EntityId entityId, Battle.ProjectileSkill2 skill, HeroActor source, HeroActor target)
	{

		// Projectileは1スキルに1つだけのはずなのでとりあえず先頭要素だけ参ると
		// 複数あるようならここのコードを追加する必要がある。
		var comboEffectList = source.FindSkillVisualDataList(skill.SkillId);
		SkillVisualData comboEffect = null;
		if (comboEffectList != null && comboEffectList.Count > 0) {
			comboEffect = comboEffectList[0];
		}

		//+ProjectileComponentの生成サブルーチン
		// 論理Projectileクラスの生成
		// エフェクト再生処理を呼び出し
		if (comboEffect != null) {
			// Only fireProjectile entries are used. Of those, only entries whose projectile visual
			// data is marked as a logic projectile start a tracked effect; the rest start nothing
			// here.
			var effectList = comboEffect.FindAll((e) => e.EffectType == EffectTypes.fireProjectile);
			foreach (var effectData in effectList) {
				var fireProjectileData = effectData as FireProjectileEffectData;
				if (fireProjectileData != null) {
					var projectileVisualData = source.EffectRepository.GetProjecitle(fireProjectileData.ProjectileName);
					if (projectileVisualData.ProjectileBaseEffectData.IsLogicProjectile) {
						// With no target, the effect aims at the world origin with zero height.
						float height = 0;
						if (target != null) {
							height = target.Height;
						}
						Vector3 pos = Vector3.zero;
						if (target != null) {
							pos = target.Position;
						}
						int effectId = TempEffect.AddEffect(fireProjectileData, new EffectSource(source, skill.SkillId), new EffectTarget(target, pos, height), CreateLogicProjectileOption(source, skill));
						// The indexer overwrites an existing entry, so a repeated effect id maps
						// to the newest entity.
						effectEntityTable[effectId] = entityId;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// 論理プロジェクタイル用のオプション生成
	/// </summary>
	private ProjectileEffectOption CreateLogicProjectileOption(HeroActor sourceActor, Battle.ProjectileSkill2 skill)
	{
		// 表示ロジックで余分な処理は入らない前提なので渡すものだけ
		ProjectileEffectOption option = new ProjectileEffectOption(0, -1);
		// Boomerang skills also pass their return speed and end wait frame. Other skills leave
		// those option values as the constructor set them.
		option.ForwardSpeed = skill.Speed;
		var returnCaller = skill as Battle.BoomerangProjectileSkill;
		if (returnCaller != null) {
			option.ReturnSpeed = returnCaller.ReturnSpeed;
			option.WaitFrameIn30FPS = returnCaller.EndWaitFrame;
		}

		option.TimeScale = sourceActor.LocalTimeScale;
		return option;
	}
	
   /// <summary>
	/// 論理プロジェクタイルの衝突完了時の処理
	/// </summary>
	public void ProcessProjectileHit(EntityId entityId)
	{
		// Scans every entry because the table is keyed by effect id. Entries stay in the table
		// here and leave only when their remove message is handled.
		foreach (var e in effectEntityTable) {
			if (e.Value == entityId) {
				TempEffect.ChangeEffectPhase(e.Key, EffectPhases.easeOut);
			}
		}
	}
	/// <summary>
	/// 削除
	/// </summary>
	private bool RemoveProjectile(int effectId)
	{
		return effectEntityTable.Remove(effectId);
	}
	
	
	//--------------------------------------------------------------------------------
	// バトル掃除用
	//--------------------------------------------------------------------------------
	public void Clear()
	{
		// Calls RemoveEffect for each tracked id when an EffectComponent exists, then empties the
		// table even if none was found.
		foreach (var e in effectEntityTable) {
			if (TempEffect != null) {
				TempEffect.RemoveEffect(e.Key);
			}
		}
		effectEntityTable.Clear();
	}
}
