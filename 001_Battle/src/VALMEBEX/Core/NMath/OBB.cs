/*
 * Models an oriented rectangle in 2D as a center, half extents and an angle, with two cached unit
 * axes derived from that angle. Both constructors and the Angle setter go through SetAngle, which
 * wraps the angle and then rebuilds the axes in SetAxis. The box-to-box overlap test reads those
 * axes. The point and circle tests instead map the query center into the box's local frame using
 * Direction, shift it by the half extents, and compare it against the edges with epsilon
 * tolerance. Equality compares center, half extents and angle with MathHelper's epsilon checks.
 */
using System;
using Battle;
using UnityEngine;

namespace VALMEBEX.Core.NMath
{
    /// <summary />
    public struct OBB : IContainable, IEquatable<OBB>
    {
        /// <summary>
        /// Turns the direction into an angle with AngleConverter.ToAngle and defers to the
        /// angle-based constructor, so the axes are built the same way for both.
        /// </summary>
        public OBB(Vector2 center, Vector2 direction, float width, float height) : this(center, AngleConverter.ToAngle(direction),
            width, height)
        {
        }

        public OBB(Vector2 center, float angleInRadians, float width, float height)
        {
            // The axis field must be assigned before SetAngle is called. SetAxis allocates a fresh
            // array on every angle change, so an angle change on one copy of an OBB leaves the
            // axes of other copies untouched.
            _axis = new Vector2[2];

            this.center = center;
            // Only half extents are stored; for example, width 4 and height 2 give (2, 1).
            halfWidths = new Vector2(0.5f*width, 0.5f*height);
            // A struct constructor must assign every field before calling an instance method, so
            // the angle is zeroed here before SetAngle overwrites it.
            this.angleInRadians = 0;
            SetAngle(angleInRadians);
        }

        /// <summary>
        /// A box with zero center and zero size, built through the direction constructor.
        /// </summary>
        public static readonly OBB Empty = new OBB(Vector2.zero, Vector2.zero, 0, 0f);

        #region Properties

        private Vector2 center;

        public Vector2 Center
        {
            get
            {
                return center;
            }
            set
            {
                center = value;
            }
        }


        public float Width
        {
            get
            {
                return halfWidths.x*2;
            }
        }

        public float Height
        {
            get
            {
                return halfWidths.y*2;
            }
        }

        private Vector2 halfWidths;

        public Vector2 HalfWidths
        {
            get
            {
                return halfWidths;
            }
        }

        private float angleInRadians;

        public float Angle
        {
            get
            {
                return angleInRadians;
            }
            set
            {
                SetAngle(value);
            }
        }


        /// <summary>
        /// A unit vector along the current angle, with each component passed through
        /// MathHelper.Round; it is used as the orientation for the local-space conversions in
        /// Contains and Intersects(Circle).
        /// </summary>
        public Vector2 Direction
        {
            get
            {
                return new Vector2((float) MathHelper.Round(System.Math.Cos(angleInRadians)),
                    (float) MathHelper.Round(System.Math.Sin(angleInRadians)));
            }
        }

        /// <summary>
        /// Index 0 points along the angle and index 1 is a quarter turn from it; only the
        /// box-to-box test reads them.
        /// </summary>
        private Vector2[] _axis;

        private Vector2[] Axis
        {
            get
            {
                return _axis;
            }
        }

        #endregion

        private void SetAngle(float angle)
        {
            // Only angles beyond one full turn are reduced. For example, 7.0 becomes 7.0 %
            // 6.283185 = 0.716815. C# % keeps the sign, so -7.0 becomes -0.716815, while angles
            // within a turn, including negatives, are kept as they are.
            if (MathHelper.EpsilonGreater(System.Math.Abs(angle), 6.283185f))
            {
                angleInRadians = angle%6.283185f;
            }
            else
            {
                angleInRadians = angle;
            }
            SetAxis();
        }

        private void SetAxis()
        {
            _axis = new Vector2[2];
            _axis[0].x = (float) System.Math.Cos(angleInRadians);
            _axis[0].y = (float) System.Math.Sin(angleInRadians);

            // Adding 1.570796 (a quarter turn) makes axis 1 perpendicular to axis 0; at angle 0
            // the axes are close to (1,0) and (0,1).
            _axis[1].x = (float) System.Math.Cos(angleInRadians + 1.570796f);
            _axis[1].y = (float) System.Math.Sin(angleInRadians + 1.570796f);
        }


        #region Collision Detection

        /// <summary>
        ///     Checks to see if the specified point falls within this OBB
        /// </summary>
        /// <param name="pos">The point to test against the OBB</param>
        /// <returns></returns>
        public bool Contains(Vector2 pos)
        {
            //convert the position to this OBB's local space (oriented to this OBB)
            var point = MathHelper.PointToLocalSpace(pos, Direction, center);

            //offset the point by half widths to simulate AABB math
            point += halfWidths;

            // After the shift, the local point must lie in [0, Width] by [0, Height]. For example,
            // with half extents (2,1), a local point (1.5, 0.5) becomes (3.5, 1.5), which is
            // inside 0..4 by 0..2.
            return MathHelper.EpsilonGreaterOrEqual(point.x, 0) &&
                   MathHelper.EpsilonGreaterOrEqual(point.y, 0) &&
                   MathHelper.EpsilonGreaterOrEqual(Width, point.x) &&
                   MathHelper.EpsilonGreaterOrEqual(Height, point.y);
        }

        public bool Intersects(Circle circle)
        {
            // convert the position to this OBB's local space
            var point = MathHelper.PointToLocalSpace(circle.Center, Direction, center);

            //offset the point by half widths to simulate AABB math
            point += halfWidths;

            // Each bound is widened by the radius, so the circle's center is tested against the
            // box grown by Radius on every side of its local frame.
            return MathHelper.EpsilonGreaterOrEqual(point.x, -circle.Radius) &&
                   MathHelper.EpsilonGreaterOrEqual(point.y, -circle.Radius) &&
                   MathHelper.EpsilonGreaterOrEqual(Width + circle.Radius, point.x) &&
                   MathHelper.EpsilonGreaterOrEqual(Height + circle.Radius, point.y);
        }

        public bool Intersects(OBB otherOBB)
        {
            return Intersects(this, otherOBB);
        }

        /// <summary>
        ///     Checks if two <see cref="OBB" />s intersect
        /// </summary>
        /// <param name="first">First <see cref="OBB" />, to check intersection against <paramref name="second" /></param>
        /// <param name="second">Second <see cref="OBB" />, to check intersection against <paramref name="first" /></param>
        /// <returns>True if the two <paramref name="OBBs" /> intersect, otherwise false</returns>
        public static bool Intersects(OBB first, OBB second)
        {
            float radiusA, radiusB;
            // L holds dot products between first's axes (rows) and second's axes (columns); R
            // holds their absolute values plus 1e-05 slack.
            var L = new float[2, 2];
            var R = new float[2, 2];

            for (var i = 0; i < 2; i++)
            for (var j = 0; j < 2; j++)
            {
                L[i, j] = Vector2.Dot(first.Axis[i], second.Axis[j]);
                R[i, j] = System.Math.Abs(L[i, j]) + 1e-05f;
            }


            var t = second.Center - first.Center;

            // Expresses the center offset in first's axis frame, so each component is the offset
            // along one of first's axes.
            t = new Vector2(Vector2.Dot(t, first.Axis[0]), Vector2.Dot(t, first.Axis[1]));

            // Separating-axis test on first's two axes, comparing the offset against the sum of
            // the two boxes' projected half extents. For example, two axis-aligned boxes with half
            // extents 0.5 whose centers are 1.2 apart along x give 1.2 > 0.5 + 0.5 + about 1e-5,
            // so the method returns false.
            for (var i = 0; i < 2; i++)
            {
                radiusA = AngleConverter.GetComponent(first.HalfWidths, i);
                radiusB = second.HalfWidths.x*R[i, 0] + second.HalfWidths.y*R[i, 1];
                if (MathHelper.EpsilonGreater(System.Math.Abs(AngleConverter.GetComponent(t, i)), radiusA + radiusB))
                {
                    return false;
                }
            }

            // Same test on second's two axes: the columns of L and R project the offset and
            // first's extents onto second's axis i.
            for (var i = 0; i < 2; i++)
            {
                radiusA = AngleConverter.GetComponent(first.HalfWidths, 0)*R[0, i] + AngleConverter.GetComponent(first.HalfWidths, 1)*R[1, i];
                radiusB = AngleConverter.GetComponent(second.HalfWidths, i);
                if (MathHelper.EpsilonGreater(
                    System.Math.Abs(AngleConverter.GetComponent(t, 0)*L[0, i] + AngleConverter.GetComponent(t, 1)*L[1, i]), radiusA + radiusB))
                {
                    return false;
                }
            }

            // None of the four axes separated the boxes, so they overlap.
            return true;
        }

        #endregion

        public Rect GetDestinationRect()
        {
            // Each value is truncated toward zero, the rect's position is the box center, and the
            // angle is dropped. For example, center (3.7, 2.2) with size 4x2 gives Rect(3, 2, 4,
            // 2).
            return new Rect((int) Center.x, (int) Center.y, (int) (HalfWidths.x*2),
                (int) (HalfWidths.y*2));
        }

        #region Equality Members

        public override int GetHashCode()
        {
            unchecked
            {
                var result = 0;
                // Hashes are combined with multiplier 397; unchecked lets the product wrap on
                // overflow instead of throwing.
                result = (result*397) ^ Center.GetHashCode();
                result = (result*397) ^ HalfWidths.GetHashCode();
                result = (result*397) ^ Angle.GetHashCode();
                return result;
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is OBB)) return false;

            return Equals((OBB) obj);
        }

        public override string ToString()
        {
            return string.Format("Obb : Center:[{0}], Width,Height:[{1},{2}], Angle:[{3}]",
                new object[] {Center, Width, Height, angleInRadians});
        }

        #region IEquatable<OBB> Members

        public bool Equals(OBB other)
        {
            // Uses epsilon comparisons, so boxes whose values differ only by float noise compare
            // equal.
            return MathHelper.EpsilonEqual(Center, other.Center) &&
                   MathHelper.EpsilonEqual(HalfWidths, other.HalfWidths) && MathHelper.EpsilonEqual(Angle, other.Angle);
        }

        public static bool operator ==(OBB lhs, OBB rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(OBB lhs, OBB rhs)
        {
            return !lhs.Equals(rhs);
        }

        #endregion

        #endregion
    }
}
