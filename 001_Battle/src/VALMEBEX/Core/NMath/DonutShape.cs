/*
 * Models a ring between two circles that share a center, stored as an inner and an outer Circle,
 * and answers point and circle tests by combining the two circles' own tests. Center and MinRadius
 * are read from the inner circle and MaxRadius from the outer, so both circles must keep the same
 * center. Equality compares center and both radii with MathHelper's epsilon comparisons.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace VALMEBEX.Core.NMath
{
    public struct DonutShape : IEquatable<DonutShape>, IContainable
    {
        /// <summary>
        /// Both circles are built from the same center in the constructor, which is what lets
        /// Center read only the inner one.
        /// </summary>
        Circle innerCircle, outerCircle;
        public DonutShape(Vector2 center, float minRadius, float maxRadius)
        {
            this.innerCircle = new Circle(center, minRadius);
            this.outerCircle = new Circle(center, maxRadius);
        }

        public Vector2 Center { get { return this.innerCircle.Center; } }
        public float MinRadius { get { return this.innerCircle.Radius; } }
        public float MaxRadius { get { return this.outerCircle.Radius; } }

        public bool Contains(Vector2 pos)
        {
            // A point counts when it is inside the outer circle but not inside the inner one; with
            // radii 2 and 5 at the origin, (3,0) is accepted and (1,0) falls in the hole. Boundary
            // points follow Circle.Contains.
            return !this.innerCircle.Contains(pos) && this.outerCircle.Contains(pos);
        }


        public bool Intersects(Circle circle)
        {
            // A circle counts when it meets the outer circle and is not held by the inner circle
            // as Circle.Contains(Circle) judges it, so a small circle sitting in the hole is
            // rejected.
            return this.outerCircle.Intersects(circle)
                && !this.innerCircle.Contains(circle);
        }

        #region Build In Methods
        public override int GetHashCode()
        {
            int hash = 0;
            unchecked
            {
                // Multiply-and-XOR over each component; unchecked lets the multiplication wrap on
                // overflow instead of throwing.
                hash = (hash * 397) ^ Center.GetHashCode();
                hash = (hash * 397) ^ MinRadius.GetHashCode();
                hash = (hash * 397) ^ MaxRadius.GetHashCode();
            }
            return hash;
        }
        public override bool Equals(object obj)
        {
            if (!(obj is DonutShape)) return false;
            return this.Equals((DonutShape)obj);
        }
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                @"Donut : Center [{0}], Radius [{1}~{2}]",
                Center, MinRadius, MaxRadius);
        }
        public bool Equals(DonutShape other)
        {
            return  MathHelper.EpsilonEqual(this.Center, other.Center)
                    && MathHelper.EpsilonEqual(this.MinRadius, other.MinRadius)
                    && MathHelper.EpsilonEqual(this.MaxRadius, other.MaxRadius);
        }
        #endregion

        #region operators
        public static bool operator ==(DonutShape lhs, DonutShape rhs)
        {
            return lhs.Equals(rhs);
        }
        public static bool operator !=(DonutShape lhs, DonutShape rhs)
        {
            return !lhs.Equals(rhs);
        }
        #endregion
    }
}
