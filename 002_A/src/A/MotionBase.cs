using UnityEngine;
using VALMEBEX.Core.NMath;

namespace A
{
    // The steps the motions share: facing, moving toward a point, curve and arc offsets.
    public abstract partial class MotionBase
    {
        /// <summary>
        /// The start direction: from the start point toward the end point.
        /// </summary>
        private void SetStartDirection()
        {
            this.Face(this.To.Position - this.From.Position);
        }

        private void Face(Vector3 delta)
        {
            if (delta.sqrMagnitude > float.Epsilon)
            {
                this.Direction = delta.normalized;
            }
            Vector3 xz = new Vector3(delta.x, 0f, delta.z);
            if (xz.sqrMagnitude > float.Epsilon)
            {
                this.DirectionXZ = xz.normalized;
            }
        }

        protected void MoveTo(Vector3 position)
        {
            this.Face(position - this.CurrentPosition);
            this.CurrentPosition = position;
        }

        /// <summary>
        /// Moves toward the point by speed x time; true once it is there.
        /// </summary>
        protected bool StepToward(Vector3 target, float speed, float deltaTime)
        {
            Vector3 delta = target - this.CurrentPosition;
            float step = speed * deltaTime;
            if (delta.magnitude <= step)
            {
                this.MoveTo(target);
                return true;
            }
            this.MoveTo(this.CurrentPosition + delta.normalized * step);
            return false;
        }

        /// <summary>
        /// The curves' offset at progress t: x sideways, y up, z along the path, each scaled.
        /// </summary>
        protected static Vector3 CurveOffset(Vector3 side, AnimationCurve x, AnimationCurve y, AnimationCurve z, Vector3 scale, float t)
        {
            Vector3 forward = Vector3.Cross(Vector3.up, side);
            return side * (x != null ? x.Evaluate(t) * scale.x : 0f)
                + Vector3.up * (y != null ? y.Evaluate(t) * scale.y : 0f)
                + forward * (z != null ? z.Evaluate(t) * scale.z : 0f);
        }

        /// <summary>
        /// A point of an arc at progress t: over the ground from start to end, and up by the launch
        /// angle; firstAmount is a start height that falls to the ground, secondAmount a height kept.
        /// </summary>
        protected Vector3 ArcPoint(float t, float angleRad, float firstAmount, float secondAmount)
        {
            Vector2 from = this.From.PositionXZ;
            Vector2 ground = Vector2.Lerp(from, this.To.PositionXZ, t);
            float peak = MathHelper.Distance(this.To.PositionXZ, from) * Mathf.Tan(angleRad) / 4f;
            float height = (firstAmount != 0f ? Mathf.Lerp(firstAmount, 0f, t) : secondAmount) + 4f * peak * t * (1f - t);
            return new Vector3(ground.x, height, ground.y);
        }
    }
}
