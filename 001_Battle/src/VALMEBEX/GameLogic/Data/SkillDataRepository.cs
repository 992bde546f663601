/*
 * Holds every skill definition, keyed by skill id, in one shared instance; the table is filled
 * from a JSON file by Load. Runtime code reads entries through TryGetValue or Find, and both first
 * call the base class's OnTheFly hook. Editor methods add, replace and remove entries. DumpToFile
 * then rewrites each non-empty skill, sets its SkillType and UniqueName from hero data, and saves
 * the set sorted by id. CheckValidity walks the whole table and only logs warnings: first the
 * common cooldown and range rules, then rules for the concrete skill subtype, then the effect
 * tables. The hero-based steps read HeroDataRepository.Instance, so hero data should be loaded
 * before DumpToFile or CheckValidity runs.
 */
namespace VALMEBEX.GameLogic.Data
{
	using System;
    using System.Linq;
    using System.Text;
    using System.Collections.Generic;

    using Newtonsoft.Json;

    using Battle;
    using VALMEBEX.Core.Diagnostics;
    using VALMEBEX.Core.IO;
	using VALMEBEX.GameLogic.Character;
	using VALMEBEX.GameLogic.Skills;
	using VALMEBEX.GameLogic.Logic;

    /// <summary>
    /// 스킬 데이터를 관리하는 클래스
    /// </summary>
	public sealed class SkillDataRepository : JSONSQLiteRepository<int, SkillDataJSON, SkillData>, IDataRepository
	{
        /// <summary>
        /// Private, so the only object of this class is the one created inside Nested and reached
        /// through Instance.
        /// </summary>
        private SkillDataRepository()
            : base()
        {
        }

        #region IDataRepository member
        /// <summary>
        /// Uses UTF-8 when the caller gives no encoding.
        /// </summary>
        public void Load(string filePath)
        {
            this.Load(filePath, Encoding.UTF8);
        }

        /// <summary>
        /// Replaces the whole table. Old entries are cleared, then the field is pointed at a
        /// freshly deserialized dictionary, so nothing from an earlier load survives.
        /// </summary>
        public void Load(string filePath, Encoding encoding)
        {
            if (this.dataTable != null)
                this.dataTable.Clear();

            string json = TextFileHelper.Load(filePath, encoding);
			// Uses the same JsonSettings.AutoTypeSettings that DumpToFile serializes with, so the
			// two sides match.
			this.dataTable = JsonConvert.DeserializeObject<Dictionary<int, SkillData>>(json, JsonSettings.AutoTypeSettings);

            // Set only after the new dictionary is assigned. SkinDataRepository.Load ends with the
            // same step.
            this.onTheFlyCompleted = true;
        }
        #endregion

        #region IRepository member
        /// <summary>
        /// 아이디에 해당되는 데이터를 검색한다.
        /// </summary>
        /// <param name="uniqueId">검색할 데이터 아이디</param>
        /// <returns>검색 성공 여부</returns>
        public bool TryGetValue(int uniqueId, out SkillData data)
        {
            // OnTheFly runs before the lookup so the base class can act for this id. The answer
            // then comes straight from dataTable.
            this.OnTheFly(uniqueId);
            return this.dataTable.TryGetValue(uniqueId, out data);
        }

		/// <summary>
		/// Returns null when the id is missing, because skillData starts as null and TryGetValue
		/// leaves it at its default on a miss.
		/// </summary>
		public SkillData Find(int id)
		{
			SkillData skillData = null;
			this.TryGetValue(id, out skillData);
			return skillData;
		}
		#endregion

        /// <summary>
        /// Always returns the single object held by Nested. Every caller, including NewId, works on
        /// that one shared table.
        /// </summary>
        public static SkillDataRepository Instance
        {
            get { return Nested.instance; }
        }

		/// <summary>
		/// A live view of the table's keys, not a copy. NewId copies it into a list before sorting.
		/// </summary>
		private IEnumerable<int> SkillIds
		{
			get { return this.dataTable.Keys; }
		}

        #region Editor methods
        /// <summary>
        /// Only skills with at least one start cooldown, cooldown or effect entry are written.
        /// Empty skills stay in memory but are left out of the file. The Where filter is lazy and
        /// is evaluated again by the sorting loop. The first loop's edits do not touch the three
        /// collections it tests, so both passes see the same skills.
        /// </summary>
        public override void DumpToFile(string filePath)
        {
            // have valid values
            var saveData = this.dataTable.Where(pair => IsEmptySkillData(pair.Value) == false);

            // Each kept skill is changed in place before serializing, so these changes also remain
            // in the in-memory table after the dump.
            foreach (KeyValuePair<int, SkillData> pair in saveData)
            {
                // skill type은 skillData에 따라 결정된다.
                pair.Value.SkillType = SkillTypeCatalog.GetSkillType(pair.Value);

                // TransformProperty 또는 HitIntervalProperty를 하나라도 가졌다면 HitFrames는 무시된다.
                AreaSkillData areaData = pair.Value as AreaSkillData;
                if (areaData != null)
                {
                    if (areaData.TransformProperty.HasValue || areaData.HitIntervalProperty.HasValue)
                        areaData.HitFrames.Clear();
                }

                HeroData heroData;
                // Scans every hero's skill table for slots that reference this skill and names the
                // skill "Name_Slot". For example, a hero whose Name is "H" holding the skill in
                // NormalAttack gives "H_NormalAttack". When several heroes or slots use the skill,
                // the last match in enumeration order wins. A skill used by no hero keeps its
                // previous UniqueName.
                foreach (int heroId in HeroDataRepository.Instance.Ids)
                {
                    heroData = HeroDataRepository.Instance.Find(heroId);
                    foreach (KeyValuePair<SkillSlots, HeroSkillActionData> actionPair in heroData.SkillTable)
                    {
                        if (actionPair.Value.SkillId == pair.Value.SkillId)
                            pair.Value.UniqueName = string.Format("{0}_{1}", heroData.Name, actionPair.Key);
                    }
                }
            }

            // tree 구조로 정렬하기 위해 SortedDictionary를 사용한다.
			var sortedDataSet = new SortedDictionary<int, SkillData>();
			// Keys come from a dictionary, so Add never meets a duplicate here. The sorted map
			// emits entries in ascending id order.
			foreach (var pair in saveData)
			{
				sortedDataSet.Add(pair.Key, pair.Value);
			}

            // effect data의 경우 타입 정보가 별도로 저장되기 때문에 유니티 serialize 기능을 사용할 수 없다.
            // 타입 정보를 지원하는 Newtonsoft JSON 라이브러리를 사용한다.
			var json = JsonConvert.SerializeObject(sortedDataSet, Formatting.Indented, JsonSettings.AutoTypeSettings);
			// The file is written only after every kept entry has been updated and serialized as a
			// whole.
			TextFileHelper.Save(filePath, json);
        }

		/// <summary>
		/// Sets a public property, chosen by name through reflection, on the skill's runtime type.
		/// Nothing happens, and no error is reported, if the skill is absent, the property does not
		/// exist, or its type is not string.
		/// </summary>
		public void SetLocaleText(int skillId, string propName, string value)
		{
			if (this.dataTable.ContainsKey(skillId) &&
				this.dataTable[skillId].GetType().GetProperty(propName) != null &&
				this.dataTable[skillId].GetType().GetProperty(propName).PropertyType == typeof(string))
			{
				this.dataTable[skillId].GetType().GetProperty(propName).SetValue(this.dataTable[skillId], value, null);
			}
		}

		/// <summary>
		/// parameter로 들어온 id를 사용할 수 있다면 해당 id를 반환하고 그렇지 못한다면 새로운 id를 할당받아 반환한다.
		/// </summary>
		public int NewId(int id)
		{
			// The requested id is kept only if it lies strictly between 30000 and 40000 and is
			// unused, so 30000 and 40000 themselves are never kept.
			if (id > 30000 && id < 40000 && !this.dataTable.ContainsKey(id))
				return id;
			
			// Otherwise the result is the largest existing id plus one: with ids 30001, 30002 and
			// 30010, a request for 30002 returns 30011. This result is not limited to the range;
			// if 39999 is the largest id, it returns 40000. With an empty table, Last() throws
			// InvalidOperationException.
			var skillIds = new List<int>(Instance.SkillIds);
			skillIds.Sort();

			return skillIds.Last() + 1;
		}

		/// <summary>
		/// Removing first turns Add into insert-or-replace, so an existing id does not make Add
		/// throw.
		/// </summary>
		public void SetValue(int uniqueId, SkillData data)
		{
			this.Remove(uniqueId);
			
			this.dataTable.Add(uniqueId, data);
		}

		/// <summary>
		/// An id that is not in the table is ignored.
		/// </summary>
		public void Remove(int skillId)
		{
			if (this.dataTable.ContainsKey(skillId))
				this.dataTable.Remove(skillId);
		}
        #endregion

        /// <summary>
        /// A skill counts as empty only when all three collections are empty. DumpToFile leaves
        /// such skills out of the file.
        /// </summary>
        private static bool IsEmptySkillData(SkillData skillData)
        {
            return skillData.StartCoolTimeByLevel.Count == 0 && skillData.CoolTimeByLevel.Count == 0 && skillData.EffectTable.Count == 0;
        }

        /// <summary>
        /// Only logs warnings through FMLogger. It neither throws nor changes data, so every skill
        /// is checked even after problems are found. For each entry the three checks run in this
        /// order.
        /// </summary>
        public override void CheckValidity()
        {
            foreach (KeyValuePair<int, SkillData> pair in this.dataTable)
            {
                CheckCommonSkillDataProperty(pair.Value);
                CheckSpecificSkillDataProperty(pair.Value);
                CheckEffectData(pair.Value);
            }
        }

        // effect data 외에 skill type에 상관없이 일반적인 skill에서 공통으로 검사할 항목
        private void CheckCommonSkillDataProperty(SkillData data)
        {
            // cooltime, strat cooltime이 잘못된 값인지
            if (InternalMarker.IsValueIncreaseByLevel(data.StartCoolTimeByLevel))
                FMLogger.Warning("[SkillDataRepository] invalid cooltime. skill [{0}] StartCooltime increasing", data.SkillId);

            if (InternalMarker.IsValueIncreaseByLevel(data.CoolTimeByLevel))
                FMLogger.Warning("[SkillDataRepository] invalid cooltime. skill [{0}] Cooltime increasing", data.SkillId);

			// normal attack을 제외하고 cool time이 설정되지 않았다면
			if (InternalMarker.IsValidOnDemandData(data.CoolTimeByLevel) == false && InternalMarker.IsValidOnDemandData(data.StartCoolTimeByLevel) == false)
			{
				// A skill with no usable cooldown passes only if some hero holds it in the
				// NormalAttack or MetamorphNormalAttack slot, or if it runs passively.
				bool isNormalAttack = false;

				// 일반 공격 스킬 인지 체크
				foreach (var heroId in HeroDataRepository.Instance.Ids)
				{
					HeroData hero = HeroDataRepository.Instance.Find(heroId);
					HeroSkillActionData skillData;

					if (hero.SkillTable.TryGetValue(SkillSlots.NormalAttack, out skillData) && skillData.SkillId == data.SkillId)
					{
						isNormalAttack = true;
						break;
					}

					if (hero.SkillTable.TryGetValue(SkillSlots.MetamorphNormalAttack, out skillData) && skillData.SkillId == data.SkillId)
					{
						isNormalAttack = true;
						break;
					}
				}

				if (!isNormalAttack && !data.PassiveExecution)
					FMLogger.Warning("[SkillDataRepository] invalid cooltime. skill [{0}] has no cooltime", data.SkillId);
			}

            // targetable range가 잘못된 값인지
            if (InternalMarker.IsValueDecreaseByLevel(data.TargetableRangeByLevel))
                FMLogger.Warning("[SkillDataRepository] invalid cooltime. skill [{0}] TargetableRangeByLevel decreasing", data.SkillId);

			// A missing targetable range is accepted only for skills that target Self or run
			// passively.
			if (InternalMarker.IsValidOnDemandData(data.TargetableRangeByLevel) == false && data.TargetSide != TargetSide.Self && data.PassiveExecution == false)
				FMLogger.Warning("[SkillDataRepository] invalid TargetableRange. skill [{0}] has no valid TargetableRange", data.SkillId);
        }

        /// <summary>
        /// Dispatches on the runtime type through a chain of as-casts. The first cast that matches
        /// runs its checks and returns, so a skill reaches at most one type-specific block. A type
        /// that matches none of them gets only the passive-flag check.
        /// </summary>
        private void CheckSpecificSkillDataProperty(SkillData data)
        {
            PassiveSkillData ps = data as PassiveSkillData;

            // The PassiveExecution flag must match the class: PassiveSkillData needs it set, and
            // every other type must have it cleared.
            if (ps != null)
            {
                if (data.PassiveExecution == false)
                {
                    FMLogger.Warning("[SkillDataRepository] invalid PassiveExecution flag. skill [{0}] is passive, but not marked as passive", data.SkillId);
                }
                return;
            }

            // passive스킬이 아닐 때
            if (data.PassiveExecution == true)
            {
                FMLogger.Warning("[SkillDataRepository] invalid PassiveExecution flag. skill [{0}] is active, but marked as passive", data.SkillId);
            }

            AreaSkillData areaData = data as AreaSkillData;

            if (areaData != null)
            {
                // hit frames, hit interval property, transform property 중 하나는 존재해야한다.
                if (areaData.HitFrames.Count > 0)
                {
                    // frame 데이터 정합성
                    foreach (int frame in areaData.HitFrames)
                    {
                        if (frame < 0)
                        {
                            FMLogger.Warning("[SkillDataRepository] invalid HitFrames. skill [{0}] has negative hitFrame [{1}]", data.SkillId, frame);
                        }
                        // Valid frames run from 0 to Duration - 1. With Duration 30, frame 30
                        // warns and frame 29 passes.
                        if (frame >= areaData.Duration)
                        {
                            FMLogger.Warning("[SkillDataRepository] invalid HitFrames. skill [{0}] has hitFrame [{1}] >= Duration [{2}]", data.SkillId, frame, areaData.Duration);
                        }
                    }
                }
                else if (areaData.HitIntervalProperty != null)
                {
                    // 공격 시작까지 딜레이 + ( 효과를 발동할 간격 * 횟수 )가 최대 지속시간보다 길어서는 안된다.
                    var hitInterval = areaData.HitIntervalProperty.Value;
                    // With StartDelay 5, Interval 10 and Count 3 the total is 35, so Duration must
                    // be at least 36 to pass. This test runs only when HitFrames is empty, because
                    // HitFrames takes precedence.
                    if (hitInterval.Interval * hitInterval.Count + hitInterval.StartDelay >= areaData.Duration)
                        FMLogger.Warning("[SkillDataRepository] invalid HitIntervalProperty. skill [{0}] startDelay [{1}] + interval [{2}] * count [{3}]  >= Duration [{4}]", data.SkillId, hitInterval.StartDelay, hitInterval.Interval, hitInterval.Count, areaData.Duration);
                }
                else if (areaData.TransformProperty == null)
                {
                    // Reached only with no hit frames and no interval property. A
                    // TransformProperty on its own is accepted without further checks.
                    FMLogger.Warning("[SkillDataRepository] skill [{0}] has no HitFrames no HitIntervalProperty, no TransformProperty", data.SkillId);
                }

                return;
            }

            ProjectileSkillData projectileData = data as ProjectileSkillData;

            // A projectile needs speed and maximum distance defined, and neither may shrink as the
            // level rises.
            if (projectileData != null)
            {
                // 속도를 검사한다.
                if (InternalMarker.IsValidOnDemandData(projectileData.SpeedByLevel) == false)
                {
                    FMLogger.Warning("[SkillDataRepository] invalid projectile Speed. skill [{0}] has no Speed", data.SkillId);
                }

                if (InternalMarker.IsValueDecreaseByLevel(projectileData.SpeedByLevel))
                {
                    FMLogger.Warning("[SkillDataRepository] invalid projectile Speed. skill [{0}] projectileSpeed decreasing", data.SkillId);
                }

                // 사정거리를 검사한다.
                if (InternalMarker.IsValidOnDemandData(projectileData.MaxDistanceByLevel) == false)
                {
                    FMLogger.Warning("[SkillDataRepository] invalid projectile MaxDistance. skill [{0}] has no MaxDistance", data.SkillId);
                }

                if (InternalMarker.IsValueDecreaseByLevel(projectileData.MaxDistanceByLevel))
                {
                    FMLogger.Warning("[SkillDataRepository] invalid projectile MaxDistance. skill [{0}] MaxDistance decreasing", data.SkillId);
                }

                // 모양에 따른 크기 검사
                switch (projectileData.Shape)
                {
                    // Circle needs a width, Rectangle needs width and height, and EntireMap needs
                    // nothing. None and Fan warn, and any other Shape value passes without a
                    // warning.
                    case ShapeTypes.Circle:
                        if (InternalMarker.IsValidOnDemandData(projectileData.WidthByLevel) == false) FMLogger.Warning("[SkillDataRepository] invalid projectile size. skill [{0}] has no width", data.SkillId);
                        break;
                    case ShapeTypes.Rectangle:
                        if (InternalMarker.IsValidOnDemandData(projectileData.WidthByLevel) == false) FMLogger.Warning("[SkillDataRepository] invalid projectile size. skill [{0}] has no width", data.SkillId);
                        if (InternalMarker.IsValidOnDemandData(projectileData.HeightByLevel) == false) FMLogger.Warning("[SkillDataRepository] invalid projectile size. skill [{0}] has no height", data.SkillId);
                        break;
                    case ShapeTypes.EntireMap:
                        break;
                    case ShapeTypes.None:
                    case ShapeTypes.Fan:
                        FMLogger.Warning("[SkillDataRepository] invalid projectile Shape. skill [{0}] has Shape [{1}]", data.SkillId, projectileData.Shape);
                        break;
                }

                return;
            }

            BoomerangProjectileSkillData boomerangProjectileData = data as BoomerangProjectileSkillData;
            if (boomerangProjectileData != null)
            {
                if (InternalMarker.IsValidOnDemandData(boomerangProjectileData.ReturnSpeedByLevel) == false)
                {
                    FMLogger.Warning("[SkillDataRepository] invalid ReturnSpeed. skill [{0}] has no ReturnSpeed", data.SkillId);
                }
                return;
            }

            ChargeSkillData chargeData = data as ChargeSkillData;
            if (chargeData != null)
            {
                if (InternalMarker.IsValidOnDemandData(chargeData.ChargeSpeedByLevel) == false)
                    FMLogger.Warning("[SkillDataRepository] invalid ChargeSpeed. skill [{0}] has no ChargeSpeed", data.SkillId);
                return;
            }

            TeleportSkillData teleportData = data as TeleportSkillData;
            // Teleport skills have no extra rules, but the early return still keeps them from
            // reaching the later casts.
            if (teleportData != null)
            {
                return;
            }

            DamagingChargeSkillData damagingChargeSkillData = data as DamagingChargeSkillData;
            if (damagingChargeSkillData != null)
            {
                // Only a negative radius warns; zero passes.
                if (damagingChargeSkillData.EffectRadius < 0)
                    FMLogger.Warning("[SkillDataRepository] invalid EffectRadius. skill [{0}] has no EffectRadius", data.SkillId);

                if (InternalMarker.IsValidOnDemandData(damagingChargeSkillData.ChargeDistanceByLevel) == false)
                    FMLogger.Warning("[SkillDataRepository] invalid ChargeDistance. skill [{0}] has no ChargeDistance", data.SkillId);
                return;
            }

            TrapSkillData trapSkillData = data as TrapSkillData;
            if (trapSkillData != null)
            {
                // As with EffectRadius, only a negative value warns.
                if (trapSkillData.TriggerRadius < 0)
                    FMLogger.Warning("[SkillDataRepository] invalid TriggerRadius. skill [{0}] has no TriggerRadius", data.SkillId);
                return;
            }

			ChainSkillData chainSkillData = data as ChainSkillData;
			if (chainSkillData != null)
			{
				// ChainTarget is rejected when it equals SearchGoal.None or holds the underlying
				// value 0.
				if (chainSkillData.ChainTarget == SearchGoal.None || chainSkillData.ChainTarget == 0)
                    FMLogger.Warning("[SkillDataRepository] invalid ChainTarget. skill [{0}] has ChainTarget [{1}]", data.SkillId, chainSkillData.ChainTarget);
				if (!InternalMarker.IsValidOnDemandData(chainSkillData.ChainDelayByLevel))
                    FMLogger.Warning("[SkillDataRepository] invalid ChainDelay. skill [{0}] should be positive", data.SkillId);
				// Chain delay must not grow with level, while the effect rate, count limit and
				// distance limit must not shrink.
				if (InternalMarker.IsValueIncreaseByLevel(chainSkillData.ChainDelayByLevel))
                    FMLogger.Warning("[SkillDataRepository] invalid ChainDelay. skill [{0}] ChainDelay incresing", data.SkillId);
				if (!InternalMarker.IsValidOnDemandData(chainSkillData.ChainEffectAmountRateByLevel))
                    FMLogger.Warning("[SkillDataRepository] invalid ChainEffectAmountRate. skill [{0}] should be positive", data.SkillId);
				if (InternalMarker.IsValueDecreaseByLevel(chainSkillData.ChainEffectAmountRateByLevel))
                    FMLogger.Warning("[SkillDataRepository] invalid ChainEffectAmountRate. skill [{0}] ChainEffectAmountRate decreasing", data.SkillId);
				if (!InternalMarker.IsValidOnDemandData(chainSkillData.ChainCountLimitByLevel))
                    FMLogger.Warning("[SkillDataRepository] invalid ChainCountLimit. skill [{0}] should be positive", data.SkillId);
				if (InternalMarker.IsValueDecreaseByLevel(chainSkillData.ChainCountLimitByLevel))
                    FMLogger.Warning("[SkillDataRepository] invalid ChainCountLimit. skill [{0}] ChainCountLimit decreasing", data.SkillId);
				if (!InternalMarker.IsValidOnDemandData(chainSkillData.ChainDistaceLimitByLevel))
                    FMLogger.Warning("[SkillDataRepository] invalid ChainDistaceLimit. skill [{0}] should be positive", data.SkillId);
				if (InternalMarker.IsValueDecreaseByLevel(chainSkillData.ChainDistaceLimitByLevel))
                    FMLogger.Warning("[SkillDataRepository] invalid ChainDistaceLimit. skill [{0}] ChainDistaceLimit decreasing", data.SkillId);
				return;
			}

			// 무사시 궁 스킬 체크
			var musashiUltimateData = data as MusashiUltimateSkillData;
			if (musashiUltimateData != null)
			{
				// Only a negative search range warns. HitCount must be defined and must not
				// decrease by level.
				if (musashiUltimateData.NextTargetSearchRange < 0)
					FMLogger.Warning("[SkillDataRepository] invalid NextTargetSearchRange. skill [{0}] has no NextTargetSearchRange.", data.SkillId);
				if (!InternalMarker.IsValidOnDemandData(musashiUltimateData.HitCountByLevel))
					FMLogger.Warning("[SkillDataRepository] invalid HitCount. skill [{0}] has no HitCount.", data.SkillId);
				if (InternalMarker.IsValueDecreaseByLevel(musashiUltimateData.HitCountByLevel))
					FMLogger.Warning("[SkillDataRepository] invalid HitCount. skill [{0}] HitCount decreasing", data.SkillId);
				return;
			}
		}

        /// <summary>
        /// For passive skills, effects are checked through their AddPassiveEffectData wrappers. For
        /// active skills, each SkillAbilityData in EffectTable is checked directly.
        /// </summary>
        private void CheckEffectData(SkillData data)
        {
            // 패시브 스킬은 SkillAbilityData를 사용하지 않는다.
            // AddPassiveEffectData만 사용해야한다.
            if (data.PassiveExecution == true)
            {
                PassiveSkillData passiveData = data as PassiveSkillData;
                // A passive-flagged skill of any other class is skipped here, because
                // CheckSpecificSkillDataProperty has already warned about that mismatch.
                if (passiveData == null)
                    return;

                foreach (KeyValuePair<SkillEventTypes, SkillAbilityData> pair in passiveData.EffectTable)
                {
                    foreach (var logicEffectData in pair.Value.EffectData)
                    {
                        AddPassiveEffectData addPassiveEffect = logicEffectData as AddPassiveEffectData;

                        if (addPassiveEffect != null)
                        {
                            // 패시브 스킬은 적용할 이벤트 종류가 있어야 한다.                        
                            if (addPassiveEffect.ExecutionData.TriggerEvent == PassiveTriggerEvents.None)
                                FMLogger.Warning("[SkillDataRepository] invalid PassiveTriggerEvents. PassiveSkill [{0}] ExecutionData has no PassiveTriggerEvents", data.SkillId);

                            // 적용할 스킬 효과 또한 검사한다.
                            InternalMarker.CheckSynergyParams("SkillDataRepository", data.SkillId, pair.Value.TargetSide, addPassiveEffect.ExecutionData.EffectData);
                        }
                        else
                        {
                            FMLogger.Warning("[SkillDataRepository] invalid EffectTable. PassiveSkill [{0}] should has AddPassiveEffectData only", data.SkillId);
                        }
                    }
                }

                return;
            }

            // SkillAbilityData 검사
            foreach (KeyValuePair<SkillEventTypes, SkillAbilityData> pair in data.EffectTable)
            {
                // An unassigned apply type ends checking for that entry, so its effect parameters
                // are never passed to CheckSynergyParams.
                if (pair.Value.ApplyType == EffectApplyTypes.None)
                {
                    FMLogger.Warning("[SkillDataRepository] invalid EffectTable. skill [{0}] has EffectData EffectApplyTypes not assigned", data.SkillId);
                    continue;
                }

                // Damage over time needs at least two ticks and an interval of at least 1.
                if (pair.Value.ApplyType == EffectApplyTypes.DamageOverTime)
                {
                    if (pair.Value.DotCount < 2)
                        FMLogger.Warning("[SkillDataRepository] invalid DotCount. skill [{0}] DotCount should be greater than 1", data.SkillId);
                    if (pair.Value.DotInterval < 1)
                        FMLogger.Warning("[SkillDataRepository] invalid DotInterval. skill [{0}] DotCount should be greater than 0", data.SkillId);
                }

                InternalMarker.CheckSynergyParams("SkillDataRepository", data.SkillId, pair.Value.TargetSide, pair.Value.EffectData);
            }
        }

        #region Nested
        /// <summary>
        /// Holds the one instance in a static readonly field. The runtime creates it during type
        /// initialization, with no explicit locking.
        /// </summary>
        private class Nested
        {
            public static readonly SkillDataRepository instance = new SkillDataRepository();
        }
        #endregion
    }
}
