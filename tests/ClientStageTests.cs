using System;
using Xunit;

namespace Tests
{
	// The PvE stage rules the battle screen and the result screen show.
	public class ClientStageTests
	{
		[Fact]
		public void StarsCountTheClearAndEachTimeAndSurvivorLimitMet()
		{
			PVEStageTable stage = new PVEStageTable { timeLimit1 = 90, timeLimit2 = 60, aliveHero1 = 3, aliveHero2 = 5 };

			Assert.Equal(3, TimeLogicUtility.CalculateStar(stage, TimeSpan.FromSeconds(60), 5));
			Assert.Equal(2, TimeLogicUtility.CalculateStar(stage, TimeSpan.FromSeconds(61), 5));
			// Fast enough for both limits, but too few heroes alive for the second one.
			Assert.Equal(2, TimeLogicUtility.CalculateStar(stage, TimeSpan.FromSeconds(30), 4));
			Assert.Equal(1, TimeLogicUtility.CalculateStar(stage, TimeSpan.FromSeconds(91), 5));
		}
	}
}
