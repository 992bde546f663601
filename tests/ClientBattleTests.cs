using System.Collections.Generic;
using A;
using Battle;
using VALMEBEX.GameLogic.Logic;
using Xunit;

namespace Tests
{
	public class ClientBattleTests
	{
		[Fact]
		public void HostSimulatorRunsABattleToTheResultThatBattleLogicChecks()
		{
			var simulator = new HostBattleSimulator(BattleTests.Setting());
			var available = new List<int>();
			simulator.CardAvailable += (sender, e) => available.Add(e.CardId);
			while (simulator.GameState != GameStates.Finished && simulator.Frame < 10000)
			{
				simulator.Update();
			}

			Assert.Equal(TeamSide.Left, simulator.BattleSummary.Winner);
			Assert.Contains(1, available);
			Assert.NotEmpty(simulator.OnGetSnapshot(1).PlacementChanges);

			// GamePlayer.IsMatchResultEqualsServer: the same setting run again gives the same winner.
			var check = new BattleLogic(simulator.ControlReplay.MatchSetting);
			check.Prepare();
			Assert.Equal(simulator.BattleSummary.WinnerTeamId, check.BattleSummary.WinnerTeamId);
			Assert.Equal(simulator.BattleSummary.EndFrame, check.BattleSummary.EndFrame);
		}
	}
}
