using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Battle;
using VALMEBEX.Core.IO;
using VALMEBEX.GameLogic.Cards;

namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// A strategy card: when it triggers, and the abilities it casts.
	/// </summary>
	public class CardData
	{
		public CardData()
		{
			this.CardAbilityData = new List<CardAbilityData>();
		}

		public int Id { get; set; }

		public string CardName { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public CardColor Color { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public CardTriggerType TriggerType { get; set; }

		/// <summary>
		/// The battle message that makes the card castable (see MessageFactory).
		/// </summary>
		public string TriggerCondition { get; set; }

		public bool Countable { get; set; }

		/// <summary>
		/// Frames before a reusable card is first castable, and between two casts.
		/// </summary>
		public int StartCoolTime { get; set; }

		public int ReuseCoolTime { get; set; }

		public ICollection<CardAbilityData> CardAbilityData { get; private set; }
	}

	public class CardDataJson : JsonSQLiteData<int>
	{
	}

	public class CardDataRepository : JSONSQLiteRepository<int, CardDataJson, CardData>
	{
		private class Nested
		{
			internal static readonly CardDataRepository instance = new CardDataRepository();
		}

		private CardDataRepository()
		{
		}

		public static CardDataRepository Instance
		{
			get { return Nested.instance; }
		}

		/// <summary>
		/// Replaces the table with the file's {cardId: CardData} object.
		/// </summary>
		public void Load(string filePath)
		{
			string json = TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);
			this.dataTable = JsonConvert.DeserializeObject<IDictionary<int, CardData>>(json, JsonSettings.AutoTypeSettings);
			this.onTheFlyCompleted = true;
		}

		public bool TryGetValue(int cardId, out CardData data)
		{
			this.OnTheFly(cardId);
			return this.dataTable.TryGetValue(cardId, out data);
		}

		/// <summary>
		/// Returns null when the id is not present.
		/// </summary>
		public CardData Find(int cardId)
		{
			CardData data;
			TryGetValue(cardId, out data);
			return data;
		}

		public IEnumerable<CardData> FindByColor(CardColor color)
		{
			this.OnTheFly();
			return this.dataTable.Values.Where(card => card.Color == color).ToList();
		}
	}
}
