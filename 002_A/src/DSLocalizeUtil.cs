using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// The localize scheme of one table class: its name and the columns marked [LocaleText].
/// </summary>
public static class DSLocalizeUtil
{
	/// <summary>
	/// Null for a type that is not a localized table or has no localized column.
	/// </summary>
	public static JObject SchemeCheck(Type type)
	{
		if (!typeof(LocaleCSVData).IsAssignableFrom(type) || type.IsAbstract)
			return null;

		var columns = type.GetProperties().Where(p => p.IsDefined(typeof(LocaleTextAttribute), true)).Select(p => p.Name).ToArray();
		if (columns.Length == 0)
			return null;

		return new JObject(new JProperty("Table", type.Name), new JProperty("Columns", new JArray(columns)));
	}
}
