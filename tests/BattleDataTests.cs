using System;
using System.IO;
using System.Linq;
using Battle;
using Newtonsoft.Json.Linq;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using Xunit;

// The repositories and SqliteStore are process-wide singletons: a test that opens the store
// must not run beside a battle that reads through them.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The battle tables shipped in 002_A/Data/db, read through the repositories from the files
	/// and from a SQLite database built from them.
	/// </summary>
	public class BattleDataTests
	{
		private static readonly string Db = FindDb();

		private static string FindDb()
		{
			var dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (!File.Exists(Path.Combine(dir.FullName, "Game.sln")))
				dir = dir.Parent;
			return Path.Combine(dir.FullName, "002_A", "Data", "db");
		}

		// The repositories are singletons with private constructors: each test takes its own.
		private static T Fresh<T>() => (T)Activator.CreateInstance(typeof(T), true);

		private static string File_(string name) => Path.Combine(Db, name);

		private static void AssertHeroesHaveSkills(HeroDataRepository heroes, SkillDataRepository skills)
		{
			var heroIds = heroes.Ids.ToList();
			Assert.True(heroIds.Count >= 4);
			foreach (var heroId in heroIds)
			{
				var hero = heroes.Find(heroId);
				Assert.True(hero.SkillTable.ContainsKey(SkillSlots.NormalAttack));
				foreach (var slot in hero.SkillTable.Values)
					Assert.NotNull(skills.Find(slot.SkillId));
			}
			// the concrete skill types come back through $type
			var mageArea = Assert.IsType<CircleAreaSkillData>(skills.Find(heroes.Find(1003).SkillTable[SkillSlots.Active01].SkillId));
			Assert.Equal(3, mageArea.HitIntervalProperty.Value.Count);
			Assert.IsType<ProjectileSkillData>(skills.Find(heroes.Find(1002).SkillTable[SkillSlots.NormalAttack].SkillId));
			Assert.IsType<DamageEffectData>(mageArea.EffectTable.Values.First().EffectData.First());
		}

		[Fact]
		public void ShippedTablesLoadFromTheirFiles()
		{
			var heroes = Fresh<HeroDataRepository>();
			heroes.Load(File_("HeroDataJson.json"));
			var skills = Fresh<SkillDataRepository>();
			skills.Load(File_("SkillDataJSON.json"));
			AssertHeroesHaveSkills(heroes, skills);

			var stats = Fresh<HeroStatRepository>();
			stats.Load(File_("HeroGradeUpCsv.csv"), File_("HeroStatTableCSV.csv"));
			foreach (var heroId in heroes.Ids)
				Assert.True(stats.Find(heroId, 6, 1).MaxHitPoint > 0);

			var cards = Fresh<CardDataRepository>();
			cards.Load(File_("CardDataJson.json"));
			Assert.Equal(3, cards.Ids.Count());
			Assert.IsType<DamageEffectData>(cards.Find(2).CardAbilityData.Single().LogicEffects.Single());

			var grounds = Fresh<BattleGroundDataRepository>();
			grounds.Load(File_("BattleGroundDataJson.json"));
			Assert.Equal(4, grounds.Find("Default").Walls.Count);

			var formations = Fresh<FormationRepository>();
			formations.Load(File_("FormationJson.json"));
			Assert.Equal(5, formations.Find(FormationTypes.Two_Three).Capacity);
		}

		[Fact]
		public void ShippedTablesLoadFromSqlite()
		{
			string path = Path.Combine(Path.GetTempPath(), "battledata_" + Guid.NewGuid().ToString("N") + ".db");
			SqliteStore.Instance.Open(path);
			try
			{
				// csvdb.db holds each JSON table as rows (id, data) and each CSV table as its columns
				foreach (var p in JObject.Parse(File.ReadAllText(File_("HeroDataJson.json"))).Properties())
					SqliteStore.Instance.InsertAll(new[] { new HeroDataJson { id = int.Parse(p.Name), data = p.Value.ToString() } });
				foreach (var p in JObject.Parse(File.ReadAllText(File_("SkillDataJSON.json"))).Properties())
					SqliteStore.Instance.InsertAll(new[] { new SkillDataJSON { id = int.Parse(p.Name), data = p.Value.ToString() } });
				SqliteStore.Instance.InsertAll(CsvParser.Parse<HeroStatTableCSV>(File.ReadAllText(File_("HeroStatTableCSV.csv"))));
				SqliteStore.Instance.InsertAll(CsvParser.Parse<ConditionEffectTableCSV>(File.ReadAllText(File_("ConditionEffectTableCSV.csv"))));

				AssertHeroesHaveSkills(Fresh<HeroDataRepository>(), Fresh<SkillDataRepository>());

				// min and max grade come from SQL queries on this path
				var stats = Fresh<HeroStatRepository>();
				Assert.Equal(5, stats.GetMinGrade(1001));
				Assert.Equal(6, stats.GetMaxGrade(1001));
				Assert.Equal(0.25f, Fresh<ConditionEffectRepository>().Find((int)HeroCondition.Best).ultimate_skill_cool_reset);
			}
			finally
			{
				SqliteStore.Instance.Close();
				File.Delete(path);
			}
		}

		[Fact]
		public void HeroStatIsBasePlusPerLevelClampedByGradeAndLevelCap()
		{
			var stats = Fresh<HeroStatRepository>();
			stats.Load(File_("HeroGradeUpCsv.csv"), File_("HeroStatTableCSV.csv"));

			// Knight grade 6: base 2160 HP and 108 attack, +90 HP and +4 attack a level
			var stat = stats.Find(1001, 6, 10);
			Assert.Equal(2160 + 90 * 9, stat.MaxHitPoint);
			Assert.Equal(108 + 4 * 9, stat.PhysicalAttack);
			// grades outside the hero's rows clamp to them (5..6); the level caps at the grade's MaxLevel
			Assert.Equal(1800 + 90 * 9, stats.Find(1001, 1, 10).MaxHitPoint);
			Assert.Equal(6, stats.Find(1001, 9, 10).Grade);
			Assert.Equal(HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(6), stats.Find(1001, 6, 999).Level);
			Assert.Equal(1, stats.Find(1001, 6, 0).Level);
		}
	}
}
