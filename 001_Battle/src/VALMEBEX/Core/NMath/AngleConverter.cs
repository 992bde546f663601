using System;
using UnityEngine;

namespace VALMEBEX.Core.NMath
{
    /// <summary>
    /// Angles of 2D directions, in radians counter-clockwise from +x.
    /// </summary>
    public static class AngleConverter
    {
        /// <summary>
        /// Polar angle in [0, 2π); the zero vector gives 0.
        /// </summary>
        public static float ToAngle(Vector2 direction)
        {
            float angle = (float)Math.Atan2(direction.y, direction.x);
            if (angle < 0)
            {
                angle += (float)(2 * Math.PI);
            }
            return angle;
        }

        public static float toAngle(this Vector2 direction)
        {
            return ToAngle(direction);
        }

        /// <summary>
        /// Signed angle from this vector to the other, in (-π, π]; positive is counter-clockwise.
        /// </summary>
        public static float angleBetween(this Vector2 from, Vector2 to)
        {
            float cross = from.x * to.y - from.y * to.x;
            return (float)Math.Atan2(cross, Vector2.Dot(from, to));
        }

        /// <summary>
        /// Component 0 is x, any other is y.
        /// </summary>
        public static float GetComponent(Vector2 v, int index)
        {
            return index == 0 ? v.x : v.y;
        }

        /// <summary>
        /// The vector turned a quarter turn counter-clockwise.
        /// </summary>
        public static Vector2 Perpendicular(Vector2 v)
        {
            return new Vector2(-v.y, v.x);
        }
    }

    /// <summary>
    /// A facing that turns toward each newly set direction by at most MaxRotateAnglePerSec degrees
    /// a second (one frame of it per set); 0 or less turns at once.
    /// </summary>
    public class DirectionBlender
    {
        private Vector2 direction;

        public DirectionBlender(int maxRotateAnglePerSec, int framePerSecond)
        {
            this.MaxRotateAnglePerSec = maxRotateAnglePerSec;
            this.FramePerSecond = framePerSecond;
            this.direction = Vector2.right;
        }

        public int MaxRotateAnglePerSec { get; set; }

        public int FramePerSecond { get; private set; }

        public Vector2 Direction
        {
            get { return this.direction; }
            set
            {
                Vector2 wanted = value.normalized;
                if (wanted == Vector2.zero)
                {
                    return;
                }
                float angle = this.direction.angleBetween(wanted);
                float maxStep = this.MaxRotateAnglePerSec * (float)(Math.PI / 180.0) / Math.Max(1, this.FramePerSecond);
                if (this.MaxRotateAnglePerSec <= 0 || Math.Abs(angle) <= maxStep)
                {
                    this.direction = wanted;
                    return;
                }
                float turn = angle > 0 ? maxStep : -maxStep;
                float cos = (float)Math.Cos(turn);
                float sin = (float)Math.Sin(turn);
                this.direction = new Vector2(this.direction.x * cos - this.direction.y * sin, this.direction.x * sin + this.direction.y * cos).normalized;
            }
        }
    }
}
