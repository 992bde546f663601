/*
 * Drives the battle code with no server behind it. A host simulator is run to its end, and its
 * summary is checked against a fresh BattleLogic built from the simulator's own replay setting. A
 * team analysis is checked for first targets, and two engine-side cases are run: a status on an
 * actor without a HUD, and a pooled background despawned through the data singleton.
 */
using System.Collections.Generic;
using System.Reflection;
using A;
using Battle;
using UnityEngine;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Replay;
using VALMEBEX.GameLogic.Logic;
using Xunit;

namespace Tests
{
	[Collection("Engine")]
	public class ClientBattleTests
	{
		[Fact]
		public void HostSimulatorRunsABattleToTheResultThatBattleLogicChecks()
		{
			var simulator = new HostBattleSimulator(BattleTests.Setting());
			var available = new List<int>();
			// Every card id the simulator reports as available is kept, so the run can be checked
			// for card 1.
			simulator.CardAvailable += (sender, e) => available.Add(e.CardId);
			// The scene's prepare step: the set-up is frame 0, from which the view runs the logic ahead.
			simulator.BuildInitialAnalysisModel();
			Assert.Equal(0, simulator.BattleHistory.LastFrame);
			// The 10000-frame cap turns a battle that never finishes into failed asserts rather
			// than a hung test.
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

		[Fact]
		public void TeamAnalysisShowsEachHerosFirstTargetOnTheOtherTeam()
		{
			var analysis = new BattleLogic(BattleTests.Setting());
			analysis.BestUtilUnitAnalysis();
			Assert.Equal(4, analysis.LeftTeam.MemberMap.Count);
			// Each hero's Target has to be a member of the opposite team, checked both ways.
			Assert.All(analysis.LeftTeam.Members, h => Assert.Contains(h.Target, analysis.RightTeam.Members));
			Assert.All(analysis.RightTeam.Members, h => Assert.Contains(h.Target, analysis.LeftTeam.Members));
		}

		[Fact]
		public void AStatusIsRecordedOnAnActorThatHasNoHud()
		{
			// A summoned actor gets no HUD: BattleUIComponent makes them only for the actors at the start.
			EngineLoop.Reset();
			new GameObject("effects").AddComponent<EffectComponent>();
			HeroActor actor = new GameObject("summon").AddComponent<HeroActor>();
			typeof(HeroActor).GetField("heroStatusList", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(actor, new List<HeroStatus>());
			typeof(HeroActor).GetField("defaultHeroVisualData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(actor, new GameObject("visual").AddComponent<HeroVisualData>());

			// The status carries the actor's own EntityId; IsAlive turning false shows the Dead
			// status was applied with no HUD present.
			actor.AddStatus(new StatusAddedSnapshot { EntityId = actor.EntityId, Status = HeroStatus.Dead });
			Assert.False(actor.IsAlive);
		}

		[Fact]
		public void ABackgroundSpawnedBeforeTheFirstInstanceIsDespawnedThroughIt()
		{
			EngineLoop.Reset();
			// SetBackgroundByMapId with pooling keeps the pooled background in the static field.
			GameObject background = PrefabPoolingSingletonComponent.Instance.Spawn(new GameObject("map_01"), GameObjectLifecycle.Game);
			// The static field is set by hand in place of the map loading, before
			// BackgroundResourceData.Instance is first used.
			BackgroundResourceData.pooledBackgroundObj = background;

			BackgroundResourceData.Instance.DespawnPooledBackground();
			Assert.False(background.activeSelf);
		}
	}
}
