/*
 * Circle geometry on 2D points: containment of a point or of another circle, overlap between
 * circles, and equality that tolerates small float differences.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace VALMEBEX.Core.NMath
{
    /// <summary>
    /// Circle by center and radius; the boundary counts as inside.
    /// </summary>
    public struct Circle : IEquatable<Circle>, IContainable
    {
        private Vector2 center;
        private float radius;

        public Circle(Vector2 center, float radius)
        {
            this.center = center;
            this.radius = radius;
        }

        public Vector2 Center { get { return this.center; } set { this.center = value; } }
        public float Radius { get { return this.radius; } set { this.radius = value; } }

        public bool Contains(Vector2 pos)
        {
            // Comparing squared distances avoids a square root, and a point exactly on the edge
            // counts: with center (0,0), radius 2 and point (2,0), 4 <= 4 is true.
            return (pos - this.center).sqrMagnitude <= this.radius * this.radius;
        }

        /// <summary>
        /// Internally tangent circles count as contained: a radius 5 circle at the origin contains
        /// a radius 2 circle at (3,0), because 3 + 2 = 5.
        /// </summary>
        public bool Contains(Circle circle)
        {
            // The other circle lies wholly inside: its far edge is within this radius.
            return (circle.center - this.center).magnitude + circle.radius <= this.radius;
        }

        public bool Intersects(Circle circle)
        {
            // Circles overlap when the distance between centers is at most the sum of the radii,
            // so circles that only touch also count as intersecting.
            float r = this.radius + circle.radius;
            return (circle.center - this.center).sqrMagnitude <= r * r;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiply wrap on overflow instead of throwing.
                return (this.center.GetHashCode() * 397) ^ this.radius.GetHashCode();
            }
        }

        public override bool Equals(object obj)
        {
            return obj is Circle && this.Equals((Circle)obj);
        }

        public bool Equals(Circle other)
        {
            // Centers and radii are compared with MathHelper.EpsilonEqual, so circles that differ
            // only by tiny float error are Equal.
            return MathHelper.EpsilonEqual(this.center, other.center) && MathHelper.EpsilonEqual(this.radius, other.radius);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Circle : Center [{0}], Radius [{1}]", this.center, this.radius);
        }
    }
}
