/*
 * Models a circular sector from a center, a radius, a start angle and a sweep in radians, and
 * caches the two arc end points when it is built. Contains and Intersects both move the query into
 * a local frame where the center is the origin and the start edge lies along +x, then accept polar
 * angles in [0, sweep]. Intersects first rejects circles that miss the whole disc, then tries
 * arc-end and apex hits, and finally tests the nearer straight edge as a Line segment. Each
 * constructor sets center, radius and both angles before computing the arc points, because those
 * computations read them.
 */
using Battle;
using System;
using System.Linq;
using UnityEngine;

namespace VALMEBEX.Core.NMath
{
    public struct Fan : IEquatable<Fan>, IContainable
    {
        float radius;
        Vector2 center;
        float startAngle;
        float sweepAngle;

        /// <summary>
        /// Cached world positions of the two ends of the arc; they are set only in the
        /// constructors.
        /// </summary>
        Vector2 arcStart, arcEnd;

        /// <summary>
        /// All numeric arguments bind to the angle-based constructor, so this is a zero-radius
        /// sector at the origin with zero sweep, and both arc points sit at the origin.
        /// </summary>
        public static readonly Fan Empty = new Fan(Vector2.zero, 0, 0, 0);

        public Fan(Vector2 center, float radius, Vector2 direction, float angleInRadian)
        {
            this.center = center;
            this.radius = radius;
            this.sweepAngle = angleInRadian;
            // The given direction is the bisector: the sector spans half the sweep on each side of
            // the angle toAngle gives for it. This constructor does not wrap the start angle into
            // one turn.
            this.startAngle = direction.toAngle() - this.sweepAngle * 0.5f;

            // A struct constructor must assign every field before it may call instance methods, so
            // the arc points are zeroed first.
            this.arcEnd = Vector2.zero;
            this.arcStart = Vector2.zero;

            this.arcEnd = CalcArcEnd();
            this.arcStart = CalcArcStart();
        }
        public Fan(Vector2 center, float radius, float startAngle, float sweepAngle)
        {
            this.center = center;
            this.radius = radius;
            // 6.283185 is one full turn (2π). The C# remainder keeps the sign of the dividend, so
            // -π/2 stays -π/2 and is then shifted to 3π/2; a start of 7 becomes about 0.7168.
            var normedStartAngle = startAngle % 6.283185f;
            this.startAngle = !MathHelper.EpsilonGreater(0f, normedStartAngle) ? normedStartAngle : normedStartAngle + 6.283185f;
            this.sweepAngle = sweepAngle;

            this.arcEnd = Vector2.zero;
            this.arcStart = Vector2.zero;

            this.arcEnd = CalcArcEnd();
            this.arcStart = CalcArcStart();
        }

        public float Radius { get { return this.radius; } }
        public Vector2 Center { get { return this.center; } }
        public float StartAngleInRadian { get { return this.startAngle; } }
        public float AngleInRadian { get { return this.sweepAngle; } }
        public Vector2 ArcStart { get { return this.arcStart; } }
        public Vector2 ArcEnd { get { return this.arcEnd; } }

        /// <summary>
        /// Rotates the point (radius, 0) by the start angle, then moves it to the center; center
        /// (1,1), radius 2, start 0 gives (3,1).
        /// </summary>
        Vector2 CalcArcStart()
        {
            Matrix2 rotateStart = Matrix2.CreateRotate(this.startAngle);
            Matrix2 translate = Matrix2.CreateTranslate(this.Center);
            Vector2 oriArcStart = this.Radius * Vector2.right;

            Vector2 rotatedArcStart = rotateStart.Transform(oriArcStart);

            return translate.Transform(rotatedArcStart);
        }

        /// <summary>
        /// Same as the start point but rotated by start plus sweep, giving the far end of the arc.
        /// </summary>
        Vector2 CalcArcEnd()
        {
            Matrix2 rotateEnd = Matrix2.CreateRotate(this.startAngle + this.sweepAngle);
            Matrix2 translate = Matrix2.CreateTranslate(this.Center);
            Vector2 oriArcEnd = this.Radius * Vector2.right;

            Vector2 rotatedArcEnd = rotateEnd.Transform(oriArcEnd);

            return translate.Transform(rotatedArcEnd);
        }

        /// <summary>
        /// Unit vector at the middle angle of the sector.
        /// </summary>
        public Vector2 Direction
        {
            get
            {
                return new Vector2(
                    (float)Math.Cos(this.startAngle + this.sweepAngle * 0.5f),
                    (float)Math.Sin(this.startAngle + this.sweepAngle * 0.5f));
            }
        }

        public bool Contains(Vector2 pos)
        {
            // The apex counts as inside even when the radius is zero.
            if (MathHelper.EpsilonEqual(pos, this.Center)) return true;

            var relativePos = pos - this.Center;

            if (MathHelper.EpsilonGreaterOrEqual(this.Radius, relativePos))
            {
                Matrix2 translate = Matrix2.CreateTranslate(-this.Center);
                Matrix2 rotateStart = Matrix2.CreateRotate(-this.startAngle);

                Vector2 translatedPos = translate.Transform(pos);
                Vector2 rotatedPos = rotateStart.Transform(translatedPos);

                // In this frame a point on the start edge has angle 0 and one on the end edge has
                // angle equal to the sweep.
                var polarAngle = rotatedPos.toAngle();

                return MathHelper.EpsilonGreaterOrEqual(polarAngle, 0) && MathHelper.EpsilonGreaterOrEqual(this.sweepAngle, polarAngle);
            }

            return false;
        }

        public bool Intersects(Circle circle)
        {
            Circle fanCircle = new Circle(Center, Radius);

            // A circle that misses the full disc cannot touch any part of the sector.
            if (circle.Intersects(fanCircle))
            {
                Matrix2 translate = Matrix2.CreateTranslate(-this.Center);
                Matrix2 rotateStart = Matrix2.CreateRotate(-this.startAngle);

                Vector2 translatedPos = translate.Transform(circle.Center);
                Vector2 rotatedPos = rotateStart.Transform(translatedPos);

                var polarAngle = rotatedPos.toAngle();

                // The circle's center lies within the sector's angular range and the circle
                // touches the disc, so they overlap.
                if (MathHelper.EpsilonGreaterOrEqual(polarAngle, 0) && MathHelper.EpsilonGreaterOrEqual(this.sweepAngle, polarAngle))
                {
                    return true;
                }
                else if (circle.Contains(this.ArcStart)
                    || circle.Contains(this.ArcEnd)
                    || circle.Contains(this.Center))
                {
                    // Covering either arc end or the apex is enough for an overlap.
                    return true;
                }
                else
                {
                    Vector2 fromStartArcToCenter = this.ArcStart - this.Center;
                    Vector2 fromStartArcToCircleCenter = circle.Center - this.Center;
                    // Signed angle from the start edge to the circle's center, rounded; a negative
                    // value sends the test to the start edge and a value past the sweep to the end
                    // edge.
                    var angleBetweenArcAndCircle = MathHelper.Round(fromStartArcToCenter.angleBetween(fromStartArcToCircleCenter));

                    if (angleBetweenArcAndCircle < 0)
                    {
                        Line startToEndLine = new Line(this.Center, this.ArcStart);
                        // Line.Intersects(Circle) counts only hits within the segment, so a circle
                        // beyond the apex along the edge's extension is not counted.
                        return startToEndLine.Intersects(circle);
                    }
                    else if (angleBetweenArcAndCircle > this.sweepAngle)
                    {
                        Line startToEndLine = new Line(this.Center, this.ArcEnd);
                        return startToEndLine.Intersects(circle);
                    }
                    else
                    {
                        // Angles between the two edges are treated as an overlap.
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            int hash = 0;
            unchecked
            {
                hash = (hash * 397) ^ Center.GetHashCode();
                hash = (hash * 397) ^ Radius.GetHashCode();
                hash = (hash * 397) ^ startAngle.GetHashCode();
                hash = (hash * 397) ^ sweepAngle.GetHashCode();
            }
            return hash;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Fan)) return false;

            return this.Equals((Fan)obj);
        }

        public override string ToString()
        {
            // Formats with the current culture, so decimal separators follow the locale.
            return string.Format("Fan : Center [{0}], Radius [{1}], Angle [{2}], ArcStart [{3}], ArcEnd [{4}]",
                Center, Radius, AngleInRadian, ArcStart, ArcEnd);
        }

        public bool Equals(Fan other)
        {
            // Start angles are compared as stored, so two fans built from the angle-based
            // constructor with -π/2 and 3π/2 compare equal within epsilon.
            return MathHelper.EpsilonEqual(this.Center, other.Center)
                && MathHelper.EpsilonEqual(this.Radius, other.Radius)
                && MathHelper.EpsilonEqual(this.startAngle, other.startAngle)
                && MathHelper.EpsilonEqual(this.sweepAngle, other.sweepAngle);
        }

        #region operators

        public static bool operator ==(Fan lhs, Fan rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Fan lhs, Fan rhs)
        {
            return !lhs.Equals(rhs);
        }

        #endregion
    }
}
