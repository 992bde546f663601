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
			// The scene's prepare step: the set-up is frame 0, from which the view runs the logic ahead.
			simulator.BuildInitialAnalysisModel();
			Assert.Equal(0, simulator.BattleHistory.LastFrame);
			while (simulator.GameState != GameStates.Finished && simulator.Frame < 10000)
			{
				simulator.Update();
			}

			Assert.Equal(TeamSide.Left, simulator.BattleSummary.Winner);
			Assert.Contains(1, available);
			Assert.Equal(simulator.BattleSummary.EndFrame, simulator.BattleHistory.LastFrame);
			Assert.Equal(7, simulator.OnGetSnapshot(0).PlacementChanges.Count);

			// GamePlayer.IsMatchResultEqualsServer: the same setting run again gives the same winner.
			var check = new BattleLogic(simulator.ControlReplay.MatchSetting);
			check.Prepare();
			Assert.Equal(simulator.BattleSummary.WinnerTeamId, check.BattleSummary.WinnerTeamId);
			Assert.Equal(simulator.BattleSummary.EndFrame, check.BattleSummary.EndFrame);
		}
	}
}
