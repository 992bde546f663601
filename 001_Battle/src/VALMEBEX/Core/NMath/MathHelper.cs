namespace VALMEBEX.Core.NMath
{
	using System;
	using Battle;
	using Diagnostics;
	using UnityEngine;
	
	/// <summary>
	/// Contains commonly used precalculated values and mathematical operations
	/// </summary>
	public static class MathHelper
	{
		#region Constants

		/// <summary>
		/// A value specifying the small amount that is to be used in calculations.
		/// </summary>
		public const float Epsilon = 0.00001f;

		/// <summary>
		/// The natural logarithm base (logarithmus naturalis) (<see langword="e" />).
		/// </summary>
		public const float E = 2.718282f;

		/// <summary>
		/// The base 10 logarithm of <see langword="e" />.
		/// </summary>
		public const float Log10E = 0.4342945f;

		/// <summary>
		/// The base 2 logarithm of <see langword="e" />.
		/// </summary>
		public const float Log2E = 1.442695f;

		/// <summary>
		/// Pi (π).
		/// </summary>
		public const float Pi = 3.141593f;

		/// <summary>
		/// Pi divided by two.
		/// </summary>
		public const float PiOver2 = 1.570796f;

		/// <summary>
		/// Pi divided by four.
		/// </summary>
		public const float PiOver4 = 0.7853982f;

		/// <summary>
		/// Pi multiplied by two.
		/// </summary>
		public const float TwoPi = 6.283185f;

		#endregion

		#region Public Methods

		/// <summary>
		/// Performs a Barycentric Interpolation between three <see cref="Single"/> values.
		/// </summary>
		/// <param name="value1">A first position in 2D space.</param>
		/// <param name="value2">A second position in 2D space.</param>
		/// <param name="value3">A third position in 2D space.</param>
		/// <param name="amount1">Weighting factor.</param>
		/// <param name="amount2">Weighting factor.</param>
		/// <returns>A <see cref="Single"/> containing a 2D Cartesian coordinate 
		/// of the interpolation result.</returns>
		public static float Barycentric(float value1, float value2, float value3, float amount1, float amount2)
		{
			// amount1 weights value2 and amount2 weights value3. With both at zero the result is
			// value1, and the weights are not checked to sum to at most one.
			return value1 + (value2 - value1) * amount1 + (value3 - value1) * amount2;
		}

		/// <summary>
		/// Performs a Catmull-Rom Interpolation using the specified positions.
		/// </summary>
		/// <param name="value1">The first position in the interpolation.</param>
		/// <param name="value2">The second position in the interpolation.</param>
		/// <param name="value3">The third position in the interpolation.</param>
		/// <param name="value4">The fourth position in the interpolation.</param>
		/// <param name="amount">Weighting factor.</param>
		/// <returns>A <see cref="Single"/> containing the result of the Catmull-Rom interpolation.</returns>
		public static float CatmullRom(float value1, float value2, float value3, float value4, float amount)
		{
			// Using the standard Catmull-Rom formula
			// Internally using doubles not to lose precission
			double amountSquared = amount*amount;
			double amountCubed = amountSquared*amount;
			
			// The curve passes through value2 at amount 0 and value3 at amount 1, while value1 and
			// value4 only shape the tangents. Amount is not clamped, so values outside 0..1
			// extrapolate.
			return (float)(0.5*(2.0*value2 + 
				(value3 - value1)*amount + 
				(2.0*value1 - 5.0*value2 + 4.0*value3 - value4)*amountSquared + 
				(3.0*value2 - value1 - 3.0*value3 + value4)*amountCubed));
		}

		/// <summary>
		/// Restricts a value to be within a specified range.
		/// </summary>
		/// <typeparam name="T">The type of the value to clamp. <typeparamref name="T"/> must implement <see cref="System.IComparable&lt;T&gt;"/>.</typeparam>
		/// <param name="value">The value to clamp.</param>
		/// <param name="min">The minimum allowable value.</param>
		/// <param name="max">The maximum allowable value.</param>
		/// <returns>The clamp result.</returns>
		public static T Clamp<T>(T value, T min, T max) where T : IComparable<T>
		{
			T result = value;
			// Both checks test the original value, so when min exceeds max the min check wins and
			// a value above max comes back as min.
			if (value.CompareTo(max) > 0)
				result = max;
			if (value.CompareTo(min) < 0)
				result = min;
			return result;
		}
		
		/// <summary>
		/// Restricts a value to be within a specified range.
		/// </summary>
		/// <param name="value">The value to clamp.</param>
		/// <param name="min">The minimum allowable value.</param>
		/// <param name="max">The maximum allowable value.</param>
		/// <returns>The clamp result.</returns>
		public static float Clamp(float value, float min, float max)
		{
			
			// NaN fails every comparison below and would pass through unchanged, so the midpoint
			// of the range is returned instead, after logging.
			if (float.IsNaN(value)) 
			{
				FMLogger.Error("cannot clamp {0} between {1}, {2}.", value, min, max);
				return (min + max)/2;
			}
			
			// The comparison is tolerant: a value above max by no more than Epsilon is kept, e.g.
			// max 1 and value 1.000005 returns 1.000005. Max is applied first, so min wins when
			// min exceeds max.
			value = EpsilonGreater(value, max) ? max : value;
			value = EpsilonGreater(min, value) ? min : value;
			
			return value;
			
		}
		
		/// <summary>
		/// Restricts a value to be within a specified range.
		/// </summary>
		/// <param name="value">The value to clamp.</param>
		/// <param name="min">The minimum allowable value.</param>
		/// <param name="max">The maximum allowable value.</param>
		/// <returns>The clamp result.</returns>
		public static int Clamp(int value, int min, int max)
		{
			// Max is applied before min, so when min exceeds max the result is min.
			value = (value <= max) ? value : max;
			value = (value >= min) ? value : min;
			return value;
		}
		
		/// <summary>
		/// Calculates the absolute distance between two <see cref="Single"/> values.
		/// </summary>
		/// <param name="value1">The first value.</param>
		/// <param name="value2">The second value.</param>
		/// <returns>The distance result.</returns>
		public static float Distance( float value1, float value2 )
		{
			return Math.Abs(value1 - value2);
		}

		/// <summary>
		/// Calculates the distance between two <see cref="Vector2"/> values.
		/// </summary>
		/// <param name="value1">The first value.</param>
		/// <param name="value2">The second value.</param>
		/// <returns>The distance result.</returns>
		public static float Distance( Vector2 value1, Vector2 value2 )
		{
			Vector2 v1 = value1 - value2;
			// The length is rounded to two decimals, e.g. (1, 1) gives 1.41421, returned as 1.41.
			return (float) RoundedMagnitude(v1);
		}

		/// <summary>
		/// Performs an Hermite spline interpolation between <see cref="Single"/> values.
		/// </summary>
		/// <param name="value1">The first value.</param>
		/// <param name="value2">The second value.</param>
		/// <param name="amount">Weighting factor.</param>
		/// <returns>The result of the Hermite spline interpolation.</returns>
		public static float SmoothStep(float value1, float value2, float amount)
		{
			// Amount is clamped here, unlike in Lerp and Hermite, so the result stays between
			// value1 and value2 with zero slope at both ends.
			float result = Clamp(amount, 0.0f, 1.0f);
			result = Hermite(value1, 0.0f, value2, 0.0f, result);
			return result;
		}
		
		/// <summary>
		/// Performs a cubic interpolation between <see cref="Single"/> values.
		/// </summary>
		/// <param name="value1">The first value.</param>
		/// <param name="tangent1">The first tangent.</param>
		/// <param name="value2">The second value.</param>
		/// <param name="tangent2">The second tangent.</param>
		/// <param name="amount">Weighting factor.</param>
		/// <returns>The result of the Hermite interpolation.</returns>
		public static float Hermite(float value1, float tangent1, 
			float value2, float tangent2, float amount)
		{
			double v1 = value1, v2 = value2, t1 = tangent1, t2 = tangent2, s = amount, result;
			double sCubed = s*s*s, sSquared = s*s;
			
			// Amounts within Epsilon of 0 or 1 return value1 or value2 exactly, with no cubic
			// round-off. Otherwise the arithmetic runs in double before the final cast.
			if (EpsilonEqual(amount, 0.0f))
				result = value1;
			else if (EpsilonEqual(amount, 1.0f))
				result = value2;
			else
				result = (2.0*v1 - 2.0*v2 + t2 + t1)*sCubed +
					(3.0*v2 - 3.0*v1 - 2.0*t1 - t2)*sSquared + t1*s + v1;
			return (float)result;
		}
		
		
		/// <summary>
		/// Checks whether the specified value is a power of two.
		/// </summary>
		/// <param name="value">The value to check</param>
		/// <returns>true if <paramref name="value"/> is a power of two; otherwise, false.</returns>
		public static bool IsPowerOfTwo(int value)
		{
			// The positive check excludes zero and negatives. int.MinValue would otherwise pass,
			// because MinValue & (MinValue - 1) is zero. E.g. 8 & 7 = 0 is a power of two, while 6
			// & 5 = 4 is not.
			return (value > 0) && ((value & (value - 1)) == 0);
		}

		/// <summary>
		/// Performs a linear interpolation between <see cref="Single"/> values.
		/// </summary>
		/// <param name="start">Start value.</param>
		/// <param name="end">End value.</param>
		/// <param name="amount">Weighting value.</param>
		/// <returns>The result of the linear interpolation.</returns>
		public static float Lerp( float start, float end, float amount )
		{
			// Amount is not clamped, so 2 extrapolates past end. Unlike the Vector2 overload, the
			// result is not rounded.
			float result = start + (end - start) * amount;
			return result;
		}
		
		/// <summary>
		/// Finds the maximum value between the two specified <see cref="Single"/> values.
		/// </summary>
		/// <param name="value1">The first value.</param>
		/// <param name="value2">The second value.</param>
		/// <returns>The maximum value.</returns>
		public static float Max( float value1, float value2 )
		{
			// Values within Epsilon of each other count as equal, and value2 is returned.
			return EpsilonGreater(value1, value2) ? value1 : value2;
		}

		/// <summary>
		/// Finds the maximum value between the two specified <see cref="Int32"/> values.
		/// </summary>
		/// <param name="value1">The first value.</param>
		/// <param name="value2">The second value.</param>
		/// <returns>The maximum value.</returns>
		public static int Max( int value1, int value2 )
		{
			return value1 > value2 ? value1 : value2;
		}

		/// <summary>
		/// Finds the minimum value between the two specified <see cref="Single"/> values.
		/// </summary>
		/// <param name="value1">The first value.</param>
		/// <param name="value2">The second value.</param>
		/// <returns>The minimum value.</returns>
		public static float Min( float value1, float value2 )
		{
			// Same tolerance as Max: within Epsilon, value2 is returned.
			return EpsilonGreater(value2, value1) ? value1 : value2;
		}

		/// <summary>
		/// Finds the minimum value between the two specified <see cref="Int32"/> values.
		/// </summary>
		/// <param name="value1">The first value.</param>
		/// <param name="value2">The second value.</param>
		/// <returns>The minimum value.</returns>
		public static int Min( int value1, int value2 )
		{
			return value1 < value2 ? value1 : value2;
		}

		/// <summary>
		/// Converts radians to degrees.
		/// </summary>
		/// <param name="radians">The angle in radians.</param>
		/// <returns>The angle in degrees.</returns>
		public static float RadianToDegree(float radians)
		{
			return (float)(radians * 57.295779513082320876798154814105);
		}

		/// <summary>
		/// Converts degrees to radians.
		/// </summary>
		/// <param name="degrees">The angle in degrees.</param>
		/// <returns>The angle in radians.</returns>
		public static float DegreeToRadian(float degrees)
		{
			return (float)(degrees * 0.017453292519943295769236907684886);
		}

		/// <summary>
		/// Reduces a given angle to a value between π and -π.
		/// </summary>
		/// <param name="angle">The angle to reduce, in radians.</param>
		/// <returns>The new angle, in radians.</returns>
		public static float WrapAngle(float angle)
		{
			// C# % keeps the dividend's sign, so the remainder lies in (-2π, 2π) and one shift of
			// 2π is enough. -π itself is shifted up, so the result lies in (-π, π]. E.g. 4 becomes
			// about -2.283185.
			angle %= TwoPi;
			if (EpsilonGreaterOrEqual(-MathHelper.Pi, angle))
				angle += TwoPi;
			else if (EpsilonGreater(angle, MathHelper.Pi))
				angle -= TwoPi;
			return angle;
		}
		
		/// <summary>
		/// Returns the shortest distance between to angles. The result might be negative if going counter-clock wise by <paramref name="to"/>
		/// angle is shorter than going clock wise.
		/// </summary>
		/// <param name="from">From angle in Radian.</param>
		/// <param name="to">To angle in Radian.</param>
		/// <returns>Angle in Radian within the range [-Pi, Pi]. </returns>
		/// <remarks>
		/// If you need a positive value for the result, you can use Math.Abs or call this method as following:
		/// AngleDistance(from, to) + Math.PI * 2
		/// </remarks>
		public static float AngleDistance(float from, float to) {
			float counterClockWiseDistance = 0;
			float clockWiseDistance = 0;
			
			// Example: from 0.1 and to 6.0 give 5.9 one way and about 0.383185 the other, so
			// -0.383185 is returned. Equal angles give 2π and 0, so zero is returned.
			if (EpsilonGreater(to, from)) {
				clockWiseDistance = to - from;
				counterClockWiseDistance = from - to + (MathHelper.TwoPi);
			} else {
				clockWiseDistance = to - from + (MathHelper.TwoPi);
				counterClockWiseDistance = from - to;
			}
			
			// A tie within Epsilon returns the positive distance.
			if (EpsilonGreater(clockWiseDistance, counterClockWiseDistance))
				return - counterClockWiseDistance;
			return clockWiseDistance;
		}

		/// <summary>
		/// Transforms a point from its local spaces to world. 
		/// </summary>
		/// <param name="localPoint">Local point which should be transformed to world.</param>
		/// <param name="heading">Heading of the local space.</param>
		/// <param name="position">Position of local space.</param>
		/// <returns>Point transformed to world.</returns>
		public static Vector2 PointToWorldSpace(Vector2 localPoint, Vector2 heading, Vector2 position)  
		{
			// Rotation must come before translation, because rotating after translating would also
			// swing the position around the origin. The result is rounded to two decimals.
			float angle = MathHelper.WrapAngle(AngleConverter.ToAngle(heading));
			
			Matrix2 R = Matrix2.CreateRotate(angle);
			Matrix2 T = Matrix2.CreateTranslate(position);
			
			// First Rotate Point, then Translate it into Position.
			Vector2 res = R.Transform(localPoint);
			Vector2 res2 = T.Transform(res);
			
			return Round(res2);
		}
				
		/// <summary>
		/// Transforms a vector from its local spaces to world. 
		/// </summary>
		/// <param name="localVector">Local vector which should be transformed to world.</param>
		/// <param name="heading">Heading of the local space.</param>
		/// <returns>Point transformed to world.</returns>
		public static Vector2 VectorToWorldSpace(Vector2 localVector, Vector2 heading)  
		{
			// Directions are only rotated, never translated, so the position of the local space
			// plays no part.
			Matrix2 R = Matrix2.CreateRotate(AngleConverter.ToAngle(heading));
			Vector2 res = R.Transform(localVector);
			
			return Round(res);
		}
		
		/// <summary>
		/// Transforms a point from world space to local spaces.
		/// </summary>
		/// <param name="worldPoint">World Point which should be transformed to local spaces</param>
		/// <param name="heading">Heading of the local space.</param>
		/// <param name="position">Position of local space.</param>
		/// <returns>Point transformed to local spaces.</returns>
		public static Vector2 PointToLocalSpace(Vector2 worldPoint, Vector2 heading, Vector2 position) 
		{
			Matrix2 T = Matrix2.CreateTranslate(-position);
			Matrix2 R =  Matrix2.CreateRotate(-AngleConverter.ToAngle(heading));
			
			// To transform World Point to Local Point, first we have to get the Vector between these two points,
			// and then rotate it by the heading of the local reference frame.
			// Move the Point to origin to get the vector between World and Local Points.
			Vector2 res = R.Transform(T.Transform(worldPoint));
			
			return Round(res);
		}
		
		/// <summary>
		/// Transforms a point from world space to local spaces.
		/// </summary>
		/// <param name="worldVector">World vector which should be transformed to local spaces</param>
		/// <param name="heading">Heading of the local space.</param>
		/// <returns>Point transformed to local spaces.</returns>
		public static Vector2 VectorToLocalSpace(Vector2 worldVector, Vector2 heading) 
		{
			// Only the rotation is undone, since a world direction carries no position.
			Matrix2 R =  Matrix2.CreateRotate(-AngleConverter.ToAngle(heading));
			Vector2 res = R.Transform(worldVector);
			
			return Round(res);
		}
		
		/// <summary>
		/// Linearly interpolate between the two given vectors.
		/// </summary>
		/// <param name="from">From value.</param>
		/// <param name="to">To value.</param>
		/// <param name="amount">Interpolation amount.</param>
		/// <returns>Interpolated value.</returns>
		public static Vector2 Lerp(Vector2 from, Vector2 to, float amount)
		{
			Vector2 result;
			
			result.x = Lerp(from.x, to.x, amount);
			result.y = Lerp(from.y, to.y, amount);
			
			// The result is rounded to two decimals, so a small amount can leave from unchanged,
			// e.g. (0, 0) to (1, 0) at 0.004 gives (0, 0).
			return Round(result);
		}

		/// <summary>
		/// Removes the extra digits that are produced by floating point operations.
		/// </summary>
		/// <param name="val">The value to round.</param>
		/// <returns>The rounded result.</returns>
		public static Vector2 Round(Vector2 val)
		{
			return new Vector2(Round(val.x), Round(val.y));
		}

		/// <summary>
		/// Removes the extra digits that are produced by floating point operations.
		/// </summary>
		/// <param name="val">The value to round.</param>
		/// <returns>The rounded result.</returns>
		public static float Round(float val)
		{
			// The float is widened to double for rounding, and by default midpoints go to the even
			// digit. The cast back to float is not always exactly two decimals.
			return (float)Math.Round(val, 2);
		}

		/// <summary>
		/// Removes the extra digits that are produced by floating point operations.
		/// </summary>
		/// <param name="val">The value to round.</param>
		/// <returns>The rounded result.</returns>
		public static double Round(double val)
		{
			return Math.Round(val, 2);
		}
		
		/// <summary>
		/// Returns the magnitude of the given vector.
		/// </summary>
		/// <param name="vector">The value to round.</param>
		/// <returns>The rounded result.</returns>
		public static float RoundedMagnitude(Vector2 vector)
		{
			// Rounding happens after the square root, e.g. (1, 2) gives 2.236068, returned as
			// 2.24.
			return Round(vector.magnitude);
		}
		
		/// <summary>
		/// Returns the sqr magnitude of the given vector.
		/// </summary>
		/// <param name="vector">The value to round.</param>
		/// <returns>The rounded result.</returns>
		public static float RoundedSqrMagnitude(Vector2 vector)
		{
			// The squared length avoids the square root, e.g. (1, 2) gives 5.
			return Round(vector.sqrMagnitude);
		}
		
		/// <summary>
		/// Converts the given float value to 32bit integer.
		/// </summary>
		/// <param name="val">Value to convert.</param>
		/// <returns>32bit integer representation of <paramref name="val"/></returns>
		/// <remarks>
		/// Because 32bit integer can not represent gigantainc, min, epsilon, or nan, this method will round the value such as
		/// NaN = <see cref="Int32.MaxValue"/>, PositiveGigantainc = <see cref="Int32.MaxValue"/>, 
		/// NegativeGiantainc = <see cref="Int32.MinValue"/>, PositiveEpsilon = <see cref="Int32.MaxValue"/>,
		/// NegativeEpsilon = <see cref="Int32.MinValue"/>
		/// 
		/// Any other value larger than <see cref="Int32.MaxValue"/> will be rounded to <see cref="Int32.MaxValue"/>, 
		/// and values smaller than <see cref="Int32.MinValue"/> will be rounded to <see cref="Int32.MinValue"/>.
		/// </remarks>
		public static int ToInt32(float val)
		{
			// NaN fails every comparison, so it must be caught before the range checks. It maps to
			// Int32.MaxValue.
			if (float.IsNaN(val))
				return Int32.MaxValue;
			
			// Int32.MaxValue is promoted to float here and becomes 2147483648, so exactly that
			// value passes this check and is handled by the overflow catch below. Infinities are
			// stopped by these two checks.
			if (val > Int32.MaxValue)
				return Int32.MaxValue;
			
			if (val < Int32.MinValue)
				return Int32.MinValue;
			
			
			
			int result;
			try
			{
				// Rounds to nearest, with halves going to the even integer: 2.5 becomes 2 and 3.5
				// becomes 4.
				result = Convert.ToInt32(val);
			}
			catch (OverflowException e)
			{
				FMLogger.Error(e, "cannot convert {0} to int32 ", val);
				result = val > 0 ? Int32.MaxValue : Int32.MinValue;
			}
			
			return result;
		}
		
		#region Comparing Methods
		
		/// <summary>
		/// The difference must be strictly less than Epsilon, and any NaN operand gives false.
		/// </summary>
		public static bool EpsilonEqual(float x, float y)
		{
			float v = Math.Abs(x - y);
			return v < Epsilon;
		}
		
		/// <summary>
		/// Compares the squared length with y squared, so y acts as a length and its sign is
		/// ignored. E.g. (3, 4) against 5 or -5 gives 25 against 25, which is true. Both sides are
		/// rounded to two decimals first, so differences below that vanish before the Epsilon test.
		/// </summary>
		public static bool EpsilonEqual(Vector2 x, float y)
		{
			return EpsilonEqual(RoundedSqrMagnitude(x), Round(y * y));
		}
		
		public static bool EpsilonEqual(float x, Vector2 y)
		{
			return EpsilonEqual(Round(x * x), RoundedSqrMagnitude(y));
		}
		
		public static bool EpsilonEqual(double x, double y)
		{
			double v = Math.Abs(x - y);
			return v < Epsilon;
		}
		
		public static bool EpsilonEqual(Vector2 x, double y)
		{
			return EpsilonEqual(RoundedSqrMagnitude(x), Round(y * y));
		}
		
		public static bool EpsilonEqual(double x, Vector2 y)
		{
			return EpsilonEqual(Round(x * x), RoundedSqrMagnitude(y));
		}
		
		/// <summary>
		/// Equality here is per component, while EpsilonGreater for two vectors compares squared
		/// lengths only.
		/// </summary>
		public static bool EpsilonEqual(Vector2 x, Vector2 y)
		{
			return (EpsilonEqual(x.x, y.x) && EpsilonEqual(x.y, y.y));
		}
		
		
		
		/// <summary>
		/// True only when x exceeds y by more than Epsilon; NaN gives false.
		/// </summary>
		public static bool EpsilonGreater(float x, float y)
		{
			float v = x - y;
			return v > Epsilon;
		}
		
		public static bool EpsilonGreater(Vector2 x, float y)
		{
			return EpsilonGreater(RoundedSqrMagnitude(x), Round(y * y));
		}
		
		public static bool EpsilonGreater(float x, Vector2 y)
		{
			return EpsilonGreater(Round(x * x), RoundedSqrMagnitude(y));
		}
		
		public static bool EpsilonGreater(double x, double y)
		{
			double v = x - y;
			return v > Epsilon;
		}
		
		public static bool EpsilonGreater(Vector2 x, double y)
		{
			return EpsilonGreater(RoundedSqrMagnitude(x), Round(y * y));
		}
		
		public static bool EpsilonGreater(double x, Vector2 y)
		{
			return EpsilonGreater(Round(x * x), RoundedSqrMagnitude(y));
		}
		
		/// <summary>
		/// Direction is ignored: only the rounded squared lengths are compared.
		/// </summary>
		public static bool EpsilonGreater(Vector2 x, Vector2 y)
		{
			return (EpsilonGreater(RoundedSqrMagnitude(x), RoundedSqrMagnitude(y)));
		}
		
		
		
		/// <summary>
		/// Differences inside Epsilon count as equal, so an x slightly below y still returns true.
		/// </summary>
		public static bool EpsilonGreaterOrEqual(float x, float y)
		{
			if (EpsilonEqual(x, y))
				return true;
			return EpsilonGreater(x, y);
		}
		
		public static bool EpsilonGreaterOrEqual(Vector2 x, float y)
		{
			if (EpsilonEqual(x, y))
				return true;
			return EpsilonGreater(x, y);
		}

		public static bool EpsilonGreaterOrEqual(float x, Vector2 y)
		{
			if (EpsilonEqual(x, y))
				return true;
			return EpsilonGreater(x, y);
		}
		
		public static bool EpsilonGreaterOrEqual(double x, double y)
		{
			if (EpsilonEqual(x, y))
				return true;
			return EpsilonGreater(x, y);
		}
		
		public static bool EpsilonGreaterOrEqual(Vector2 x, double y)
		{
			if (EpsilonEqual(x, y))
				return true;
			return EpsilonGreater(x, y);
		}
		
		public static bool EpsilonGreaterOrEqual(double x, Vector2 y)
		{
			if (EpsilonEqual(x, y))
				return true;
			return EpsilonGreater(x, y);
		}
		
		/// <remarks>If two vectors have the same magnitude and oppose directions, this will return true.</remarks>
		public static bool EpsilonGreaterOrEqual(Vector2 x, Vector2 y)
		{
			if (EpsilonEqual(x, y))
				return true;
			return EpsilonGreater(x, y);
		}
		
		#endregion
		
		#region Other Methods
		
		/// <summary>
		/// Mirrors the given vector.
		/// </summary>
		/// <param name="original">Original vector.</param>
		/// <returns>Mirrored version of the <paramref name="original"/> vector.</returns>
		public static Vector2 Mirror(Vector2 original) {
			// Negates both components, which is a half turn about the origin rather than a
			// reflection across one axis.
			return new Vector2(-original.x, -original.y);
		}
		#endregion

		#endregion
	}	
}
