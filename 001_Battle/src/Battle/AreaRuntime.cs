namespace Battle
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using VALMEBEX.Core.NMath;
    using VALMEBEX.GameLogic.Data;

    // Area skills: the shape values of each kind of area data at the skill's level, and the
    // position and direction sources of the areas built from them.

    public partial class AreaSkill
    {
        private void InitCommon(AreaSkillData data, ShapeTypes shape)
        {
            this.Shape = shape;
            this.Duration = data.Duration;
            this.PositionSource = data.PositionSource;
            this.HitFrames = new List<int>(data.HitFrames);
            this.HitIntervalProperty = data.HitIntervalProperty;
            this.CollisionProperty = data.TransformProperty;
        }

        private void InitCircle(CircleAreaSkillData data, int level)
        {
            this.InitCommon(data, ShapeTypes.Circle);
            this.Width = SkillTypeCatalog.GetValueOrDefaultByClamp(data.RadiusByLevel, level);
        }

        private void InitObb(ObbAreaSkillData data, int level)
        {
            this.InitCommon(data, ShapeTypes.Rectangle);
            this.Width = SkillTypeCatalog.GetValueOrDefaultByClamp(data.WidthByLevel, level);
            this.Height = SkillTypeCatalog.GetValueOrDefaultByClamp(data.HeightByLevel, level);
        }

        private void InitFan(FanAreaSkillData data, int level)
        {
            this.InitCommon(data, ShapeTypes.Fan);
            this.Width = SkillTypeCatalog.GetValueOrDefaultByClamp(data.RadiusByLevel, level);
            this.FanAngle = SkillTypeCatalog.GetValueOrDefaultByClamp(data.AngleByLevel, level);
        }

        private void InitEntire(EntireAreaSkillData data, int level)
        {
            this.InitCommon(data, ShapeTypes.EntireMap);
        }
    }

    public abstract partial class SkillArea
    {
        /// <summary>
        /// One frame of the area: on its hit frames (HitIntervalProperty: Count hits, Interval
        /// frames apart after StartDelay; else the HitFrames listed; else the first frame) the
        /// skill's OnHit effects land on every enemy the shape touches; it expires after Duration.
        /// </summary>
        internal void Tick(BattleBase battle)
        {
            this.Elapsed++;
            if (this.IsHitFrame(this.Elapsed))
            {
                IContainable shape = this.Shape2;
                SkillEffect2 effects;
                if (this.SkillData.EffectTable.TryGetValue(SkillEventTypes.OnHit, out effects))
                {
                    foreach (Hero2 hero in battle.GetOpponent(this.Invoker.Side).ActiveMembers.Where(h => shape == null || shape.Intersects(h.BodyCircle)).ToList())
                    {
                        this.affectedHeroes.Add(hero);
                        foreach (SkillEffect effect in effects.LogicEffects)
                        {
                            battle.LogicEffectProcessor.Enqueue(effect.CloneFor(this.Invoker, hero, this.SkillId));
                        }
                    }
                }
            }
            if (this.Elapsed >= this.Duration)
            {
                this.IsExpired = true;
                if (this.expiredHandler != null)
                {
                    this.expiredHandler(this, EventArgs.Empty);
                }
            }
        }

        private bool IsHitFrame(int frame)
        {
            if (this.SkillData.HitIntervalProperty.HasValue)
            {
                AreaHitIntervalProperty interval = this.SkillData.HitIntervalProperty.Value;
                int since = frame - 1 - interval.StartDelay;
                return since >= 0 && since % Math.Max(1, interval.Interval) == 0 && since / Math.Max(1, interval.Interval) < interval.Count;
            }
            if (this.SkillData.HitFrames != null && this.SkillData.HitFrames.Count > 0)
            {
                return this.SkillData.HitFrames.Contains(frame);
            }
            return frame == 1;
        }

        /// <summary>
        /// Starts the area's life: nothing hit yet, no time passed.
        /// </summary>
        protected void Initialize()
        {
            this.affectedHeroes = new HashSet<Hero2>();
            this.Elapsed = this.StartElapsed;
        }

        protected Vector2 GetOriginPosition()
        {
            return this.Origin;
        }

        protected Vector2 GetSourceUnitPosition()
        {
            return this.PositionSourceUnit.Position;
        }
    }

    public partial class CircleAreaObject
    {
        /// <summary>
        /// A circle area fixed where the skill lands.
        /// </summary>
        internal static CircleAreaObject Create(AreaSkill skill, Hero2 invoker, Vector2 position)
        {
            return new CircleAreaObject(skill, invoker, position);
        }

        private void UpdateBoundingShape()
        {
            this._boundingShape.Center = this.Position;
        }
    }

    internal partial class MovingBoxShape
    {
        private Vector2 GetFixedDirection()
        {
            return this.direction;
        }

        private Vector2 GetTrackedDirection()
        {
            return this.PositionSourceUnit.Direction;
        }

        private void BuildPath()
        {
            this.waypoints = new List<Vector2>();
        }

        /// <summary>
        /// The box travels from its spawn point along its direction, its own length a step.
        /// </summary>
        private void SetPath(Vector2 center, Vector2 direction)
        {
            this.waypoints.Clear();
            this.waypoints.Add(center);
            this.waypoints.Add(center + this.box.Height * direction.normalized);
        }
    }

    internal partial class FanSkillArea
    {
        private Vector2 GetFixedDirection()
        {
            return this.fixedDirection;
        }

        private Vector2 GetTrackedDirection()
        {
            return this.PositionSourceUnit.Direction;
        }

        /// <summary>
        /// Rebuilds the fan where the area now is and faces.
        /// </summary>
        private void UpdateFanShape()
        {
            this.fanArea = new Fan(this.Position, this.SkillData.Width, this.Direction, MathHelper.DegreeToRadian(this.SkillData.FanAngle));
        }
    }
}
