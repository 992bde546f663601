/*
 * Tests that drive the battle types end to end on the shipped data. Most battle tests build a
 * match through Setting, which loads the data folder and makes two teams, then run a PlainBattle,
 * ReplayBattle, TurnBattle or ChaseBattle and check its state and result. The replay test records
 * controls from a live battle and feeds them to a second battle frame by frame, then compares
 * their outcomes. Other tests check how hero stats are rebuilt, rune equality through JSON, the
 * random generator against its reference sequence, and how the league seed is derived.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using Battle;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Replay;
using Xunit;

namespace Tests
{
	public class BattleTests
	{
		/// <summary>
		/// The shipped tables of 002_A/Data/db, read through the repositories' file loaders.
		/// </summary>
		internal static void LoadData()
		{
			// Walks up from the output folder until an ancestor holds 002_A/Data/db; if none does,
			// GetDirectoryName eventually returns null and Path.Combine throws.
			string dir = AppContext.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, "002_A", "Data", "db")))
			{
				dir = Path.GetDirectoryName(dir);
			}
			// The loader takes the Data folder, not the db folder inside it.
			GameServer.Account.LoadBattleData(Path.Combine(dir, "002_A", "Data"));
		}

		private static TeamSetting Team(int teamId, int[] heroIds, params int[] cards)
		{
			// Only team 1 gets the level 1 front buff, which PlainBattleRunsToAWinnerWithStats
			// checks. HeroIndex is teamId * 10 + slot, so team 1's first hero is 10, the key
			// ChaseBattleContinuesFromTheSavedPlacement uses.
			var team = new TeamSetting { TeamId = teamId, TeamName = "Team" + teamId, Formation = FormationTypes.Two_Three, FormationBuffFront = teamId == 1 ? 1 : 0 };
			for (int i = 0; i < heroIds.Length; i++)
			{
				team.DeployHeroSetting(i, new HeroSetting { HeroId = heroIds[i], HeroIndex = teamId * 10 + i, Grade = 5, Level = 10 });
			}
			foreach (int card in cards)
			{
				team.StrategyCards.Add(card);
			}
			return team;
		}

		internal static MatchSetting Setting(MatchTypes type = MatchTypes.Arena)
		{
			LoadData();
			// Fixed metadata makes every call build the same match, which the replay test relies
			// on when it rebuilds a battle from the recorded setting.
			var metadata = new MatchMetadata { SeasonId = 3, User1Account = 11, User2Account = 22, BattleTime = 1700000000 };
			// Four heroes and cards 1 and 2 on the left against three heroes and card 2 on the
			// right; the plain battle expects the left side to win.
			return new MatchSetting(metadata, type, "Default",
				Team(1, new[] { 1001, 1002, 1003, 1004 }, 1, 2),
				Team(2, new[] { 1001, 1002, 1003 }, 2));
		}

		[Fact]
		public void HeroEditsRebuildStatsFromLevelAndEquipment()
		{
			LoadData();
			var setting = new HeroSetting(1001) { Grade = 5 };
			// The rune with id 7 adds 10 absolute physical attack on top of DefaultStat, and
			// FindRuneSlotBy finds its slot by that id.
			setting.RuneTable[VALMEBEX.GameLogic.Items.RuneSlot.Slot01] = new RuneStat(1001, 7, VALMEBEX.GameLogic.Items.ItemStatType.PhysicalAttackAbsolute, 10, VALMEBEX.GameLogic.Items.RuneGrade.None);
			Hero2 hero = Hero2.FromSetting(setting);
			Assert.Equal(hero.DefaultStat.PhysicalAttack + 10, hero.CurrentStat.PhysicalAttack);
			Assert.Equal(VALMEBEX.GameLogic.Items.RuneSlot.Slot01, hero.FindRuneSlotBy(7));

			float attack = hero.DefaultStat.PhysicalAttack;
			// SetLevel rebuilds DefaultStat from the new level. After the rune is unequipped,
			// CurrentStat falls back to DefaultStat and the equipment sum is 0.
			hero.SetLevel(3);
			Assert.Equal(3, hero.Level);
			Assert.True(hero.DefaultStat.PhysicalAttack > attack);
			hero.UnequipRune(VALMEBEX.GameLogic.Items.RuneSlot.Slot01);
			Assert.Equal(hero.DefaultStat.PhysicalAttack, hero.CurrentStat.PhysicalAttack);
			Assert.Equal(0f, hero.EquipmentSumOf(VALMEBEX.GameLogic.Items.ItemStatType.PhysicalAttackAbsolute));
		}

		[Fact]
		public void PlainBattleRunsToAWinnerWithStats()
		{
			var battle = new PlainBattle(Setting());
			Vector2Holder start = new Vector2Holder(battle);
			// The left team's level 1 front buff: +100 hit points on the two front slots only.
			Assert.Equal(new long[] { 100, 100, 0, 0 }, battle.LeftTeam.Members.Select(h => h.MaxHitPoint - h.DefaultStat.MaxHitPoint));
			Assert.All(battle.LeftTeam.Members, h => Assert.Equal(h.MaxHitPoint, h.HitPoint));
			MatchResult result = battle.Run();

			Assert.Equal(GameStates.Finished, battle.GameState);
			Assert.Equal(TeamSide.Left, result.Winner);
			Assert.True(battle.RightTeam.IsEmpty);
			// AnyMoved looks only at the left team and counts a hero as moved when it has gone
			// more than one unit from its start.
			Assert.True(start.AnyMoved(battle));
			Assert.Equal(3, result.RightTeam.Heroes.Count(h => h.IsDead));
			Assert.True(result.LeftTeam.Heroes.Sum(h => h.TotalAttackGiven) > 0);
			Assert.InRange(result.LeftTeam.Heroes.Sum(h => h.KillCount), 1, 3);
			// An end frame below TimeLimitSeconds * FramePerSecond means the battle ended by a
			// team falling, not by the time limit.
			Assert.True(result.EndFrame > 0 && result.EndFrame < BattleBase.TimeLimitSeconds * result.FramePerSecond);
		}

		[Fact]
		public void ReplayOfControlsGivesTheSameResult()
		{
			var live = new ReplayBattle(Setting());
			EntityId enemy = live.RightTeam.Members.Last().EntityId;
			while (!live.IsFinished)
			{
				// At frame 30 and before that frame's Update, every left hero is aimed at the last
				// right hero and card 1 is hard cast on the first left hero.
				if (live.CurrentFrame == 30)
				{
					live.SetTarget(live.LeftTeam.Members.ToDictionary(h => h.EntityId, h => enemy), 150);
					Assert.True(live.HardCastCard(1, live.LeftTeam.Members.First().EntityId));
				}
				live.Update();
			}
			BattleControlReplay replay = live.Replay;
			// One SetTarget call and one card cast are recorded under frame 30, so the two counts
			// sum to 2.
			Assert.Equal(2, replay.ControlSnapshots[30].SetTargets.Count + replay.ControlSnapshots[30].HardCastCards.Count);

			var again = new ReplayBattle(replay.MatchSetting);
			while (!again.IsFinished)
			{
				// Controls are applied before Update, the same order the live battle used, so each
				// recorded control acts in the frame it was given.
				again.ApplyControls(replay);
				again.Update();
				if (again.CurrentFrame == 31)
				{
					// The replayed controls took hold: the lock on the chosen enemy and the card's attack buff.
					Assert.All(again.LeftTeam.ActiveMembers, h => Assert.Equal(enemy, h.Target.EntityId));
					Assert.All(again.LeftTeam.ActiveMembers, h => Assert.True(h.CurrentStat.PhysicalAttack > h.DefaultStat.PhysicalAttack || h.DefaultStat.PhysicalAttack == 0));
				}
			}
			// Matching end frame, winner, hit points and final placement changes show that the
			// replayed controls reproduce the live battle.
			Assert.Equal(live.BattleSummary.EndFrame, again.BattleSummary.EndFrame);
			Assert.Equal(live.BattleSummary.Winner, again.BattleSummary.Winner);
			Assert.Equal(live.LeftTeam.Members.Select(h => h.HitPoint), again.LeftTeam.Members.Select(h => h.HitPoint));
			Assert.Equal(live.Controller.Frames.Last().PlacementChanges, again.Controller.Frames.Last().PlacementChanges);
			Assert.Contains(again.BattleSummary.LeftTeam.StrategyCardUsed, u => u.Key == 1 && u.Value == 30);
			// the record holds what the battle did in the frame it did it: the card of the controls, hits, attacks, deaths
			KeyedCollection<int, FrameChanges> frames = again.Controller.Frames;
			// Frames are keyed by frame number. The card cast under frame 30 shows up in the
			// record of frame 31, the first frame that Update completes after it.
			Assert.Contains(frames[31].StrategyCardSnapshots, c => c.StrategyCardId == 1);
			Assert.Contains(frames, f => f.HitPointChangeSnapshots.Any(d => d.Amount < 0) && f.LogicEffectHitSnapshots.Count > 0);
			Assert.Contains(frames, f => f.BehaviorChanges.Any(b => b.Behavior == BehaviorTypes.NormalAttack01));
			// Each dead entity has exactly one kill snapshot and one Dead status snapshot across
			// all frames.
			Assert.Equal(again.LivingEntities.Count(h => h.IsDead), frames.Sum(f => f.KillSnapshots.Count));
			Assert.Equal(again.LivingEntities.Count(h => h.IsDead), frames.Sum(f => f.StatusAddedSnapshots.Count(a => a.Status == HeroStatus.Dead)));
		}

		[Fact]
		public void ARuneReadFromTheReplaysJsonEqualsTheRuneWritten()
		{
			// a replay's match setting carries each hero's runes as JSON, read back through the setters
			var rune = new RuneStat(1001, 7, VALMEBEX.GameLogic.Items.ItemStatType.PhysicalAttackAbsolute, 10, VALMEBEX.GameLogic.Items.RuneGrade.None);
			// A JSON round trip has to bring back a rune equal to the one written, and not the
			// Empty rune.
			RuneStat read = Newtonsoft.Json.JsonConvert.DeserializeObject<RuneStat>(Newtonsoft.Json.JsonConvert.SerializeObject(rune));
			Assert.Equal(rune, read);
			Assert.NotEqual(RuneStat.Empty, read);
			Assert.Equal(rune.RuneType, read.RuneType);
		}

		[Fact]
		public void RunesThatDifferOnlyInTheFractionOfTheirValueAreNotEqual()
		{
			// Equality compares the exact float value, so 10.4 and 10 differ, and the fraction
			// survives JSON.
			var rune = new RuneStat(1001, 7, VALMEBEX.GameLogic.Items.ItemStatType.PhysicalAttackAbsolute, 10.4f, VALMEBEX.GameLogic.Items.RuneGrade.None);
			Assert.NotEqual(new RuneStat(1001, 7, VALMEBEX.GameLogic.Items.ItemStatType.PhysicalAttackAbsolute, 10f, VALMEBEX.GameLogic.Items.RuneGrade.None), rune);
			Assert.Equal(rune, Newtonsoft.Json.JsonConvert.DeserializeObject<RuneStat>(Newtonsoft.Json.JsonConvert.SerializeObject(rune)));
		}

		[Fact]
		public void TurnBattleMovesOnlyTheHeroWhoseTurnItIs()
		{
			var battle = new TurnBattle(Setting(MatchTypes.Arena));
			Hero2 knight = battle.LeftTeam.Members.First(h => h.HeroId == 1001);
			var others = battle.LivingEntities.Where(h => h != knight).ToDictionary(h => h, h => h.Position);
			for (int i = 0; i < 10; i++)
			{
				battle.Update();
			}
			// With no action queued, ten updates leave every hero other than the knight where it
			// started.
			Assert.Equal(others.Keys.Select(h => h.Position), others.Values);

			battle.QueueAction(knight.EntityId, BehaviorTypes.NormalAttack01);
			do
			{
				battle.Update();
			}
			while (battle.CurrentFrame < 2000 && !battle.AllUnitsIdle || battle.CurrentFrame < 12);
			Assert.Equal(1, battle.TurnCount);
			Assert.Equal(others.Keys.Select(h => h.Position), others.Values);
			Assert.Contains(battle.RightTeam.Members, h => h.HitPoint < h.MaxHitPoint);
			Assert.Equal(BehaviorTypes.Idle, knight.CurrentBehavior);
		}

		[Fact]
		public void ChaseBattleContinuesFromTheSavedPlacement()
		{
			MatchSetting setting = Setting(MatchTypes.Chase);
			// ContinueCount is carried into the result. ContinuePosition is keyed by HeroIndex, so
			// team 1's first hero starts at (1, 1).
			setting.Metadata.ContinueCount = 2;
			setting.Metadata.ContinuePosition = new Dictionary<int, UnityEngine.Vector2> { { 10, new UnityEngine.Vector2(1, 1) } };
			setting.Metadata.ContinueDirection = new Dictionary<int, UnityEngine.Vector2>();
			var battle = new ChaseBattle(setting);
			Assert.Equal(new UnityEngine.Vector2(1, 1), battle.LeftTeam.Members.First(h => h.HeroIndex == 10).Position);
			MatchResult result = battle.Run();
			Assert.Equal(2, result.ContinueCount);
			Assert.NotEqual(TeamSide.None, result.Winner);
			// A ChaseBattle built from an Arena setting throws.
			Assert.Throws<InvalidOperationException>(() => new ChaseBattle(Setting(MatchTypes.Arena)));
		}

		[Fact]
		public void MersenneTwisterMatchesTheReferenceSequence()
		{
			// MT19937 with seed 5489: 3499211612, 581869302, 3890346734 (genrand_int32), halved by Next.
			var mt = new MersenneTwister(5489);
			Assert.Equal(3499211612u >> 1, (uint)mt.Next());
			Assert.Equal(581869302u >> 1, (uint)mt.Next());
			Assert.Equal(3890346734u >> 1, (uint)mt.Next());
		}

		[Fact]
		public void LeagueSeedIsTheSha256OfTheMetadata()
		{
			var metadata = MatchMetadata.CreateLeagueMetadata(1, 2, 3, 4, 5, 6);
			// Null teams are enough for the seed. Two settings built from equal league metadata
			// get the same RandomSeed.
			var a = new MatchSetting(metadata, MatchTypes.League, "Default", null, null);
			var b = new MatchSetting(MatchMetadata.CreateLeagueMetadata(1, 2, 3, 4, 5, 6), MatchTypes.League, "Default", null, null);
			Assert.Equal(a.RandomSeed, b.RandomSeed);
			// The metadata fields are formatted in the order 1, 3, 4, 5, 2, 6, so the second
			// argument goes fifth. The seed is the first four bytes of the UTF-8 string's SHA-256
			// hash, read as an Int32.
			byte[] hash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(string.Format("{0}{1}{2}{3}{4}{5}", 1, 3, 4, 5, 2, 6)));
			Assert.Equal(BitConverter.ToInt32(hash, 0), a.RandomSeed);
		}

		/// <summary>
		/// Holds the start position of every hero on both teams by EntityId, for a later comparison
		/// against the battle's end state.
		/// </summary>
		private class Vector2Holder
		{
			private readonly Dictionary<EntityId, UnityEngine.Vector2> positions;

			internal Vector2Holder(BattleBase battle)
			{
				this.positions = battle.LeftTeam.Members.Concat(battle.RightTeam.Members).ToDictionary(h => h.EntityId, h => h.Position);
			}

			internal bool AnyMoved(BattleBase battle)
			{
				return battle.LeftTeam.Members.Any(h => (h.Position - this.positions[h.EntityId]).magnitude > 1f);
			}
		}
	}
}
