using VALMEBEX.Core.NMath;
using Xunit;

namespace Tests
{
	public class NMathTests
	{
		[Fact]
		public void PointEqualityComparesBothCoordinates()
		{
			Assert.True(new Point(2.9f, -2.9f) == new Point(2, -2));
			Assert.True(new Point(1, 2) != new Point(2, 1));
			Assert.NotEqual(Point.Zero, Point.Invalid);
		}
	}
}
