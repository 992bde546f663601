using System;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;

/// <summary>
/// Currencies gained, by currency type (the GainCurrency object of a sale's reply).
/// </summary>
public class GainInfo : Dictionary<CurrencyType, int>
{
	/// <summary>
	/// "1,200 Gold, 3 Energy": each gained amount with its currency word; empty when nothing was gained.
	/// </summary>
	public string Stringify()
	{
		List<string> parts = new List<string>();
		foreach (KeyValuePair<CurrencyType, int> gain in this)
		{
			if (gain.Value <= 0)
				continue;
			CurrencyTypeWordId word;
			string name = Enum.TryParse(gain.Key + "_WORD", out word) ? GameData.UITextRepository.Instance.GetText((int)word) : gain.Key.ToString();
			parts.Add(gain.Value.ToString("N0") + " " + name);
		}
		return string.Join(", ", parts.ToArray());
	}
}
