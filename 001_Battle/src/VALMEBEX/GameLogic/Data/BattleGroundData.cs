using System.Collections.Generic;
using Newtonsoft.Json;
using Battle;
using VALMEBEX.Core.IO;
using VALMEBEX.Core.NMath;

namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// The field a battle is fought on: its size and the walls heroes cannot cross.
	/// </summary>
	public class BattleGroundData
	{
		public BattleGroundData()
		{
			this.Walls = new List<Line>();
		}

		public string Name { get; set; }

		public float Width { get; set; }

		public float Height { get; set; }

		public ICollection<Line> Walls { get; private set; }
	}

	public class BattleGroundDataJson : JsonSQLiteData<string>
	{
	}

	/// <summary>
	/// Battlegrounds by name (MatchSetting.BattleGroundName).
	/// </summary>
	public class BattleGroundDataRepository : JSONSQLiteRepository<string, BattleGroundDataJson, BattleGroundData>
	{
		private class Nested
		{
			internal static readonly BattleGroundDataRepository instance = new BattleGroundDataRepository();
		}

		private BattleGroundDataRepository()
		{
		}

		public static BattleGroundDataRepository Instance
		{
			get { return Nested.instance; }
		}

		public void Load(string filePath)
		{
			string json = TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);
			this.dataTable = JsonConvert.DeserializeObject<IDictionary<string, BattleGroundData>>(json, JsonSettings.AutoTypeSettings);
			this.onTheFlyCompleted = true;
		}

		/// <summary>
		/// Returns null when no battleground has that name.
		/// </summary>
		public BattleGroundData Find(string name)
		{
			BattleGroundData data;
			this.OnTheFly(name);
			this.dataTable.TryGetValue(name, out data);
			return data;
		}
	}
}
