namespace Battle
{
    using System;
    using System.Collections.Generic;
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
        private Vector2 cwr()
        {
            return this.Origin;
        }

        private Vector2 cxe()
        {
            return this.fixedDirection;
        }

        private Vector2 cws()
        {
            return this.PositionSourceUnit.Position;
        }

        private Vector2 cxf()
        {
            return this.PositionSourceUnit.Direction;
        }

        private void cwo()
        {
            this.Initialize();
        }

        /// <summary>
        /// Rebuilds the fan where the area now is and faces.
        /// </summary>
        private void cxb()
        {
            this.fanArea = new Fan(this.Position, this.SkillData.Width, this.Direction, MathHelper.DegreeToRadian(this.SkillData.FanAngle));
        }
    }
}
