using System;

namespace VALMEBEX.Core.NMath
{
    [Serializable]
    public struct Point : IEquatable<Point>
    {
        /// <summary>
        /// Both coordinates at int.MaxValue mark an invalid point. A real point at that position
        /// cannot be told apart from it.
        /// </summary>
        private static Point invalidPoint = new Point(int.MaxValue, int.MaxValue);
        public static Point Zero {
            get {
                return zeroPoint;
            }
        }

        public static Point Invalid
        {
            get { return invalidPoint; }
        }


        /// <summary>
        ///     Value of the X
        /// </summary>
        public int X;

        /// <summary>
        ///     Value of the Y
        /// </summary>
        public int Y;


        /// <summary>
        ///     Construcs a point based on supplied values
        /// </summary>
        /// <param name="x">X value of the point</param>
        /// <param name="y">Y value of the point</param>
        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The casts truncate toward zero, so (2.9f, -2.9f) gives (2, -2).
        /// </summary>
        public Point(float x, float y) : this((int) x, (int) y)
        {
        }

        private static Point zeroPoint = new Point(0, 0);

        #region Equality Members

        /// <summary>
        ///     Tests equality of two points
        /// </summary>
        /// <param name="other"></param>
        /// <returns><code>true</code>if the points are equal, <code>false</code>otherwise</returns>
        public bool Equals(Point other)
        {
            return X == other.X && Y == other.Y;
        }

        /// <summary>
        ///     Tests equality for any object to this
        /// </summary>
        /// <param name="obj"></param>
        /// <returns><code>true</code> if the supplied object contains the same point, <code>false</code> otherwise</returns>
        public override bool Equals(object obj)
        {
            return obj is Point && Equals((Point) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 0;
                // Int32 hashes to its own value, so (1, 2) hashes to (1*397) ^ 2 = 399. unchecked
                // lets large values wrap.
                hashCode = (hashCode*397) ^ X.GetHashCode();
                hashCode = (hashCode*397) ^ Y.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString()
        {
            // Doubled braces print literal braces, as in {X:1 Y:2}.
            return string.Format("{{X:{0} Y:{1}}}", X, Y);
        }

        public static bool operator ==(Point lhs, Point rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Point lhs, Point rhs)
        {
            return !lhs.Equals(rhs);
        }

        #endregion
    }
}
