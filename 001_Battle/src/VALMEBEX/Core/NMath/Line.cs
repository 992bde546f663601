using Newtonsoft.Json;
using System;
using UnityEngine;

namespace VALMEBEX.Core.NMath
{
    public partial struct Line : IEquatable<Line>
    {
        public Vector2 Origin;
        public Vector2 Dest;


        public Line(Vector2 origin, Vector2 dest)
        {
            this.Origin = origin;
            this.Dest = dest;
        }

        private static readonly Line invalid = new Line(Vector2.zero, Vector2.zero);
        public static Line Invalid { get { return invalid; } }

        [JsonIgnore]
        public Vector2 FromOriginToDest { get { return Dest - Origin; } }
        [JsonIgnore]
        public float Length { get { return MathHelper.RoundedMagnitude(FromOriginToDest); } }
        [JsonIgnore]
        public float LengthSquared { get { return MathHelper.RoundedSqrMagnitude(FromOriginToDest); } }

        public bool Intersects(Line value)
        {
            Vector2 intersectionPoint;
            return Intersects(value, out intersectionPoint);
        }

        /// <summary>
        /// Twice the signed area of the triangle formed by line.Dest, line.Origin and the point;
        /// its sign tells which side of the line the point is on, and zero means collinear.
        /// </summary>
        private float DirectionBetweenLineAndPoint(Line line, Vector2 point)
        {
            return (line.Dest.x - point.x) * (line.Origin.y - point.y) -
                   (line.Dest.y - point.y) * (line.Origin.x - point.x);
        }

        /// <summary>
        /// Bounding box test with tolerance; it only decides "on segment" for a point already known
        /// to be collinear.
        /// </summary>
        private bool IsSingularPointOnLine(Line line, Vector2 point)
        {
            var x1 = Math.Min(line.Origin.x, line.Dest.x);
            var x2 = Math.Max(line.Origin.x, line.Dest.x);
            var y1 = Math.Min(line.Origin.y, line.Dest.y);
            var y2 = Math.Max(line.Origin.y, line.Dest.y);

            return MathHelper.EpsilonGreaterOrEqual(point.x, x1) && MathHelper.EpsilonGreaterOrEqual(x2, point.x)
                && MathHelper.EpsilonGreaterOrEqual(point.y, y1) && MathHelper.EpsilonGreaterOrEqual(y2, point.y);
        }


        public bool Intersects(Circle circle)
        {
            return this.FindLineCircleIntersections(circle) != 0;
        }

        /// <summary>
        /// Solves |Origin + t·(Dest-Origin) - C|² = r² as A t² + B t + C = 0 and returns the root
        /// count of the infinite line, or 0 when the root interval does not overlap [0,1], so a
        /// circle off the ends of the segment on its extension does not count as intersecting.
        /// </summary>
        int FindLineCircleIntersections(Circle circle)
        {
            float dx, dy, A, B, C, det;

            dx = this.Dest.x - this.Origin.x;
            dy = this.Dest.y - this.Origin.y;

            A = dx * dx + dy * dy;
            B = 2f * (dx * (this.Origin.x - circle.Center.x) + dy * (this.Origin.y - circle.Center.y));
            C = (this.Origin.x - circle.Center.x) * (this.Origin.x - circle.Center.x) +
                (this.Origin.y - circle.Center.y) * (this.Origin.y - circle.Center.y) -
                circle.Radius * circle.Radius;

            det = B * B - 4 * A * C;

            // A near zero means a degenerate segment with no direction, which is reported as no
            // intersection; a negative discriminant means the line misses the circle.
            if (MathHelper.EpsilonGreaterOrEqual(1e-7, A) || MathHelper.EpsilonGreater(0, det))
            {
                return 0;
            }
            float sqrtDet = (float)Math.Sqrt(Math.Max(det, 0f));
            float t1 = (-B - sqrtDet) / (2f * A);
            float t2 = (-B + sqrtDet) / (2f * A);
            if (MathHelper.EpsilonGreater((double)t1, 1d) || MathHelper.EpsilonGreater(0d, (double)t2))
            {
                return 0;
            }
            if (MathHelper.EpsilonEqual(det, 0))
            {
                return 1;
            }
            else
            {   // Two intersections
                return 2;
            }
        }

        public float Distance(Vector2 position)
        {
            // A degenerate segment returns the distance from its origin to the point.
            if (!MathHelper.EpsilonGreater(this.LengthSquared, 0))    // Line.Origin == Line.Dest
                return MathHelper.Distance(position, this.Origin);

            // Consider the line extending the segment, parameterized as origin + t (dest - origin).
            // We find projection of point p onto the line. 
            // It falls where t = [(p-origin) . (dest-origin)] / |dest-origin|^2
            Vector2 pp = position - this.Origin;
            Vector2 lp = this.Dest - this.Origin;
            // For example, with origin (0,0), dest (2,0) and point (1,3): t = 2/4 = 0.5, the
            // closest point is (1,0) and the distance is 3.
            float t = Vector2.Dot(pp, lp) / this.LengthSquared;
            // Clamp to the endpoints so the result is the distance to the segment, not to the
            // infinite line.
            if (MathHelper.EpsilonGreater(0d, (double)t)) return MathHelper.Distance(position, this.Origin);       // Beyond the 'origin' end of the segment
            else if (MathHelper.EpsilonGreater((double)t, 1d)) return MathHelper.Distance(position, this.Dest);  // Beyond the 'dest' end of the segment
            else
            {
                Vector2 closest = this.Origin + (t * (this.Dest - this.Origin));
                return MathHelper.Distance(position, closest);
            }
        }

        #region Build In Methods

        public override int GetHashCode()
        {
            int hash = 0;
            unchecked
            {
                // Hash uses exact vectors while Equals uses a tolerance, so equal lines may hash
                // differently.
                hash = (hash * 397) ^ Origin.GetHashCode();
                hash = (hash * 397) ^ Dest.GetHashCode();
            }
            return hash;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Line)) return false;
            return Equals((Line)obj);
        }

        public bool Equals(Line other)
        {
            return MathHelper.EpsilonEqual(this.Origin, other.Origin) && MathHelper.EpsilonEqual(this.Dest, other.Dest);
        }

        #endregion Build In Methods

        #region operators

        public static bool operator ==(Line lhs, Line rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Line lhs, Line rhs)
        {
            return !lhs.Equals(rhs);
        }

        #endregion operators
    }
}
