namespace VALMEBEX.Core.NMath
{
	using System;
	using Battle;
	using Diagnostics;
	using UnityEngine;

	/// <summary>
	/// Describes vectors and points using a rectangular grid in 2D space.
	/// </summary>
	/// <remarks> 
	/// This class internally works using floating point precision. 
	/// This implementation defines the matrix as following:
	///	[ Row1Column1, Row1Column2, Row1Column3 ]
	///	[ Row2Column1, Row2Column2, Row2Column3 ]
	///	[ Row3Column1, Row3Column2, Row3Column3 ]
	///	This corresponds to column mayor structure (v'=Mv) for matrix layout and v is a column vector.
	/// </remarks>
	public struct Matrix2 
	{			
		/// <summary>
		/// Transform reads the upper-left 2×2 block as the linear part and Row3Column1, Row3Column2
		/// as the translation. default(Matrix2) is all zeros and maps every point to the origin, so
		/// start from Identity or a Create method.
		/// </summary>
		public float Row1Column1, Row1Column2,  Row1Column3;
		public float Row2Column1, Row2Column2,  Row2Column3;
		public float Row3Column1, Row3Column2,  Row3Column3;
		
		/// <summary>
		/// Identity returns this struct by value, so the Create methods edit a copy and never alter
		/// the shared identity.
		/// </summary>
		private static Matrix2 _identity = new Matrix2(1, 0, 0,
		                                               0, 1, 0,
		                                               0, 0, 1);
		
		/// <summary>
		/// Arguments are given row by row, so m12 is row 1, column 2.
		/// </summary>
		public Matrix2(float m11, float m12, float m13, 
		               float m21, float m22, float m23, 
		               float m31, float m32, float m33)
		{
			this.Row1Column1 = m11;
			this.Row1Column2 = m12;
			this.Row1Column3 = m13;
			
			this.Row2Column1 = m21;
			this.Row2Column2 = m22;
			this.Row2Column3 = m23;
			
			this.Row3Column1 = m31;
			this.Row3Column2 = m32;
			this.Row3Column3 = m33;
		}
		
		#region Properties
		
		/// <summary>
		/// Gets identity matrix.
		/// </summary>
		public static Matrix2 Identity { get{ return _identity; } }
		
		/// <summary>
		/// Up, Down, Forward and Backward all read and write the same two cells of row 2, so
		/// setting any of them overwrites the others. Each setter leaves every other cell
		/// unchanged.
		/// </summary>
		public Vector2 Up { 
			get {
				Vector2 up;
				
				up.x = this.Row2Column1;
				up.y = this.Row2Column2;
				
				return up;
			}
			set {
				this.Row2Column1 = value.x;
				this.Row2Column2 = value.y;
			}
		}
		
		public Vector2 Down { 
			get {
				Vector2 down;
				
				down.x = -this.Row2Column1;
				down.y = -this.Row2Column2;
				
				return down;
			}
			set {
				this.Row2Column1 = -value.x;
				this.Row2Column2 = -value.y;
			}
		}
		
		/// <summary>
		/// Right and Left share the first two cells of row 1, with Left as the negation.
		/// </summary>
		public Vector2 Right { 
			get {
				Vector2 right;
				
				right.x = this.Row1Column1;
				right.y = this.Row1Column2;
				
				return right;
			}
			set {
				this.Row1Column1 = value.x;
				this.Row1Column2 = value.y;
			}
		}
		
		public Vector2 Left { 
			get {
				Vector2 left;
				
				left.x = -this.Row1Column1;
				left.y = -this.Row1Column2;
				
				return left;
			}
			set {
				this.Row1Column1 = -value.x;
				this.Row1Column2 = -value.y;
			}
		}
		
		/// <summary>
		/// Reads and writes the same cells as Down, just as Backward matches Up.
		/// </summary>
		public Vector2 Forward { 
			// In 2D no forwards and backwards exist. Up and Down are the best
			// Alternative I can suggest.
			get {
				Vector2 forward;
				
				forward.x = -this.Row2Column1;
				forward.y = -this.Row2Column2;
				
				return forward;
			}
			set {
				this.Row2Column1 = -value.x;
				this.Row2Column2 = -value.y;
			}
		}
		
		public Vector2 Backward { 
			get {
				Vector2 backward;
				
				backward.x = this.Row2Column1;
				backward.y = this.Row2Column2;
				
				return backward;
			}
			set {
				this.Row2Column1 = value.x;
				this.Row2Column2 = value.y;
			}
		}
		
		/// <summary>
		/// These are the cells Transform adds to every point and CreateTranslate fills.
		/// </summary>
		public Vector2 Translation {
			get { 
				Vector2 translation;
				
				translation.x = this.Row3Column1;
				translation.y = this.Row3Column2;
				
				return translation;
			}
			set {
				this.Row3Column1 = value.x;
				this.Row3Column2 = value.y;
			}
		}
		
		
		#endregion

		#region Create Methods
		
		/// <summary>
		/// Creates a scale matrix from the specified X and Y components
		/// </summary>
		/// <param name="scale">The scale to use.</param>
		/// <returns>A scale matrix.</returns>
		public static Matrix2 CreateScale(float scale)
		{
			return CreateScale(scale, scale);
		}
	
		/// <summary>
		/// Creates a scale matrix from the specified vector scale
		/// </summary>
		/// <param name="xScale">X value of the scale.</param>
		/// <param name="yScale">Y value of the scale.</param>
		/// <returns>A scale matrix.</returns>
		public static Matrix2 CreateScale(float xScale, float yScale)
		{
			Matrix2 result;
			// Row3Column3 stays 1 and the translation cells are zero, so Transform scales about
			// the origin only.
			result.Row1Column1 = xScale; result.Row1Column2 = 0;      result.Row1Column3 = 0;
			result.Row2Column1 = 0;      result.Row2Column2 = yScale; result.Row2Column3 = 0;
			result.Row3Column1 = 0;      result.Row3Column2 = 0;      result.Row3Column3 = 1;
			return result;
		}
		
		/// <summary>
		/// Creates a rotate matrix that rotates from current heading (<see cref="Matrix2.Identity"/>) to the given direction. In other words, after
		/// transformation, heading would be equal to <paramref name="direction"/>
		/// </summary>
		public static Matrix2 CreateRotate(Vector2 direction) 
		{
			float angleInRadian = AngleConverter.ToAngle(direction);
			return CreateRotate(angleInRadian);
		}

		/// <summary>
		/// Creates a matrix that rotates around z-axis.
		/// </summary>
		/// <param name="angleInRadian">Angle of rotation in Radians.</param>
		/// <returns>Rotation matrix.</returns>
		/// <remarks>The direction of rotation is determined by the positive rotation axis. So if the MathHelper.Pi/2 is given, rotation would take
		/// place counter-clockwise.</remarks>
		public static Matrix2 CreateRotate(float angleInRadian)
		{
			Matrix2 result = Matrix2.Identity;
			
			// For a column vector this maps (x, y) to (x cos a - y sin a, x sin a + y cos a), e.g.
			// π/2 turns (1, 0) into about (0, 1).
			result.Row1Column1 = (float)Math.Cos(angleInRadian);
			result.Row1Column2 = (float)-Math.Sin(angleInRadian);
			result.Row2Column1 = (float)+Math.Sin(angleInRadian);
			result.Row2Column2 = (float)Math.Cos(angleInRadian);
			
			return result;
		}
		
		/// <summary>
		/// Creates a translation matrix using the specified translation.
		/// </summary>
		/// <param name="v">Translation used in the calculations.</param>
		/// <returns>Translation Matrix.</returns>
		public static Matrix2 CreateTranslate(Vector2 v)
		{
			return CreateTranslate(v.x, v.y);
		}

		/// <summary>
		/// Creates a translation matrix using the specified translation.
		/// </summary>
		/// <param name="x">X translation used in the calculations.</param>
		/// <param name="y">Y translation used in the calculations.</param>
		/// <returns>Translation Matrix.</returns>
		public static Matrix2 CreateTranslate(float x, float y)
		{
			// Starting from identity leaves the 2×2 block unrotated, so Transform only adds (x,
			// y).
			Matrix2 result = Matrix2.Identity;
			
			result.Row3Column1 = x;
			result.Row3Column2 = y;
			
			return result;
		}
		
		#endregion

		#region Operation Methods
		
		/// <summary>
		/// Composes a new matrix with the result of the multiplication between two matrices.
		/// </summary>
		/// <param name="matrix1">First matrix.</param>
		/// <param name="matrix2">Second matrix.</param>
		/// <returns>Composed matrix.</returns>
		/// <remarks>
		/// <para>When used to represent transformations, order matters.</para>
		/// <para>For example, <code>Composed = T * R </code> means transformation should be performed by Rotatation first and then Translation.</para>
		/// </remarks>
		public static Matrix2 Multiply(Matrix2 matrix1, Matrix2 matrix2)
		{
			Matrix2 result;
			
			// Row-by-column product in the order matrix1 × matrix2; the translation cells of row 3
			// are composed as matrix1's linear part applied to matrix2's translation plus matrix1's.
			result.Row1Column1 = (((matrix1.Row1Column1 * matrix2.Row1Column1) + (matrix1.Row1Column2 * matrix2.Row2Column1)) + (matrix1.Row1Column3 * matrix2.Row3Column1));
			result.Row1Column2 = (((matrix1.Row1Column1 * matrix2.Row1Column2) + (matrix1.Row1Column2 * matrix2.Row2Column2)) + (matrix1.Row1Column3 * matrix2.Row3Column2));
			result.Row1Column3 = (((matrix1.Row1Column1 * matrix2.Row1Column3) + (matrix1.Row1Column2 * matrix2.Row2Column3)) + (matrix1.Row1Column3 * matrix2.Row3Column3));
			
			result.Row2Column1 = (((matrix1.Row2Column1 * matrix2.Row1Column1) + (matrix1.Row2Column2 * matrix2.Row2Column1)) + (matrix1.Row2Column3 * matrix2.Row3Column1));
			result.Row2Column2 = (((matrix1.Row2Column1 * matrix2.Row1Column2) + (matrix1.Row2Column2 * matrix2.Row2Column2)) + (matrix1.Row2Column3 * matrix2.Row3Column2));
			result.Row2Column3 = (((matrix1.Row2Column1 * matrix2.Row1Column3) + (matrix1.Row2Column2 * matrix2.Row2Column3)) + (matrix1.Row2Column3 * matrix2.Row3Column3));
			
			result.Row3Column1 = (((matrix1.Row1Column1 * matrix2.Row3Column1) + (matrix1.Row1Column2 * matrix2.Row3Column2)) + (matrix1.Row3Column1 * matrix2.Row3Column3));
			result.Row3Column2 = (((matrix1.Row2Column1 * matrix2.Row3Column1) + (matrix1.Row2Column2 * matrix2.Row3Column2)) + (matrix1.Row3Column2 * matrix2.Row3Column3));
			result.Row3Column3 = (((matrix1.Row3Column1 * matrix2.Row1Column3) + (matrix1.Row3Column2 * matrix2.Row2Column3)) + (matrix1.Row3Column3 * matrix2.Row3Column3));
			
			return result;
		}
		
		/// <summary>
		/// Modifies the given point using this matrix (e.g: scale, translate).
		/// </summary>
		/// <param name="point">Vector to modify.</param>
		public Vector2 Transform(Vector2 point)
		{
			// The third column and Row3Column3 are never read, so the point acts as if its third
			// coordinate were 1, with no projective divide.
			float x = Row1Column1 * point.x + Row1Column2 * point.y + Row3Column1;
			float y = Row2Column1 * point.x + Row2Column2 * point.y + Row3Column2;
			
			return new Vector2(x, y);
		}
		
		
		#endregion

		#region Operators
		
		public static Matrix2 operator *(Matrix2 matrix1, Matrix2 matrix2)
		{
			return Multiply(matrix1, matrix2);
		}
		
		#endregion
	}	
}
