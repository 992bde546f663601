using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Reads a CSV row class's attributes into one localize scheme entry (the fields of
/// DSLocaleManager.LocalizeScheme).
/// </summary>
public static class DSLocalizeUtil
{
	/// <summary>
	/// Null for a type without [LocaleText] columns. The source and locale files are named after
	/// the type, its key is the primary key columns, and a [LocaleTextDesc] column describes the
	/// column it names.
	/// </summary>
	public static JObject SchemeCheck(Type type)
	{
		var props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
		var columns = props.Where(p => p.IsDefined(typeof(LocaleTextAttribute), true)).Select(p => p.Name).ToList();
		if (columns.Count == 0)
		{
			return null;
		}

		var keys = props.Where(p => p.IsDefined(typeof(SQLite.PrimaryKeyAttribute), true) || p.IsDefined(typeof(CompositePrimaryKeyAttribute), true)).Select(p => p.Name);
		var scheme = new JObject();
		scheme["name"] = type.Name + ".csv";
		scheme["localfile"] = type.Name + ".csv";
		scheme["key"] = string.Join(";", keys.ToArray());

		var delimiter = props.Select(p => (CSVDelimiterAttribute)Attribute.GetCustomAttribute(p, typeof(CSVDelimiterAttribute))).FirstOrDefault(a => a != null);
		if (delimiter != null)
		{
			scheme["delimiter"] = delimiter.Delimiter;
		}

		scheme["columns"] = new JArray(columns);

		var descs = new JObject();
		foreach (var p in props)
		{
			var desc = (LocaleTextDescAttribute)Attribute.GetCustomAttribute(p, typeof(LocaleTextDescAttribute));
			if (desc != null)
			{
				descs[desc.SourceColumnName] = p.Name;
			}
		}
		if (descs.Count > 0)
		{
			scheme["descs"] = descs;
		}

		return scheme;
	}
}
