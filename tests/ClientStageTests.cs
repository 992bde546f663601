using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
	// The PvE stage rules the battle screen and the result screen show.
	[Collection("Engine")]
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

		[Fact]
		public void AnAreasEventThatIsOverLeavesTheStagesFullCostAndReward()
		{
			// a discount and double-gold event (PVE_REWARD_UP) on area 1 that ran in 1970
			JObject discount = JObject.Parse("{\"AreaId\":1,\"EnergyDownRate\":0.5,\"GoldUpRate\":2,\"TownXPUpRate\":0,\"HeroXPUpRate\":0,\"ItemDropUpRate\":0,\"IsSpecialItem\":\"N\",\"UIText1\":\"\",\"UIText2\":\"\"}");
			GamePlayer.Instance.EventComponent.SyncEventTasks(new Dictionary<int, A.EventInfo> { { 1, new A.EventInfo { EventCase = "PVE_REWARD_UP", Start = 1, End = 2, Data = discount } } });
			try
			{
				Assert.Equal(6, GamePlayer.Instance.PVEComponent.GetExploreConsumeEnergy(new PVEStageTable { idArea = 1, consume_energy = 6 }));
				// nor its doubled gold: the result screen shows the stage's own clear gold
				Assert.Equal(100, GamePlayer.Instance.PVEComponent.GetStageClearRewardGold(new PVEStageTable { idArea = 1, clear_gold = 100 }));
			}
			finally
			{
				GamePlayer.Instance.EventComponent.SyncEventTasks(new Dictionary<int, A.EventInfo>());
			}
		}
	}
}
