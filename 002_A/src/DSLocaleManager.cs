/*
 * Manages the locale state and builds per-language translation CSV files from source CSV data. A
 * lazily built singleton takes a culture from the player's stored client data and a language
 * suffix from PlayerPrefs. ReadLocalizeScheme must load the scheme list before GenerateLocaleFiles
 * runs. Each scheme names a source CSV, its key columns and the columns to translate. For each
 * scheme and language, the translation file is either created from the source or merged with the
 * translations already in it. The rows that were added, changed or left without a source are
 * appended to that language's change log.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.Core.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using System.IO;
using System.Linq;
using System;
using System.Reflection;
using System.Globalization;

public class DSLocaleManager : IDataRepository
{
	/// <summary>
	/// One entry of localize_scheme.json. key holds one or more key column names joined by ';'.
	/// columns lists the columns to translate. descs maps a column to a description column that is
	/// copied next to it. The first character of delimiter splits fields, and a comma is used when
	/// delimiter is empty.
	/// </summary>
	public class LocalizeScheme
	{
		public string name { get; set; }
		public string localfile { get; set; }
		public string key { get; set; }
		public string delimiter { get; set; }
		public List<string> columns { get; set; }
		public Dictionary<string, string> descs { get; set; }
	}

	class Nested
	{
		/// <summary>
		/// The static field initializer of the nested class builds the one instance, which runs the
		/// constructor and so InitLocale.
		/// </summary>
		internal static readonly DSLocaleManager instance = new DSLocaleManager();
	}

	public static DSLocaleManager Instance { get { return Nested.instance; } }

	private CultureInfo currentCultureInfo;
	/// <summary>
	/// Kept apart from the culture and stored under the option_language PlayerPrefs key.
	/// </summary>
	private string currentLocaleSuffix;

	/// <summary>
	/// Keyed by scheme name. ReadLocalizeScheme fills it, and FindLocalizeScheme and
	/// GenerateLocaleFiles read it.
	/// </summary>
	private Dictionary<string, LocalizeScheme> LocalizeSchemeDic = new Dictionary<string, LocalizeScheme>();

	private DSLocaleManager()
	{
		InitLocale();
	}

	private void InitLocale()
	{
		// The stored locale is used only when an account is set, meaning AccountId is not
		// int.MinValue. An empty value, or a name that GetCultureInfo rejects, falls back to the
		// default culture.
		var locale = GamePlayer.Instance.GetClientStringData("locale");
		if (GamePlayer.Instance.AccountId != int.MinValue && !string.IsNullOrEmpty(locale))
		{
			try
			{
				currentCultureInfo = System.Globalization.CultureInfo.GetCultureInfo(locale);
			}
			catch (Exception)
			{
				currentCultureInfo = GetDefaultCultureInfo();
			}
		}
		else
		{
			currentCultureInfo = GetDefaultCultureInfo();
		}
		InitLocaleSuffix();
	}

	private CultureInfo GetDefaultCultureInfo()
	{
		return System.Globalization.CultureInfo.GetCultureInfo("ko-KR");
	}

	private void InitLocaleSuffix()
	{
		// An empty saved preference is replaced by KR, and SetLocaleSuffix writes that back so
		// later launches read it.
		var suffix = PlayerPrefs.GetString("option_language");
		if (!string.IsNullOrEmpty(suffix))
		{
			currentLocaleSuffix = suffix;
		}
		else
		{
			SetLocaleSuffix("KR");
		}
	}

	public string GetLocaleSuffix()
	{
		return currentLocaleSuffix;
	}

	public void SetLocaleSuffix(string locale)
	{
		currentLocaleSuffix = locale;
		// Saved at once, so the choice survives restarts; the value is stored as given.
		PlayerPrefs.SetString("option_language", currentLocaleSuffix);
	}

	/// <summary>
	/// Scans the types of this assembly and of the assembly that holds LocaleCSVData, sorted by
	/// name so the output order does not change between runs. Each scheme that
	/// DSLocalizeUtil.SchemeCheck returns is written to csvdata/localize_scheme.json as indented
	/// JSON, with enums written as strings.
	/// </summary>
	public void GenerateLocalizeScheme ()
	{
		Assembly assembly = Assembly.GetExecutingAssembly();
		Assembly dataAssembly = Assembly.GetAssembly(typeof(LocaleCSVData)); 
		List<Type> classes = new List<Type>(dataAssembly.GetTypes());
		classes.AddRange(assembly.GetTypes());
		classes.Sort((Type x, Type y) =>
		{
			return x.Name.CompareTo(y.Name);
		});
		
		JArray total = new JArray();
		foreach (var type in classes)
		{
			var obj = DSLocalizeUtil.SchemeCheck(type);
			if (obj != null)
			{
				total.Add(obj);
			}
		}
		
		var output = JsonConvert.SerializeObject(total, Formatting.Indented, new StringEnumConverter());
		var outputPath = Path.Combine("../../csvdata/", "localize_scheme.json");
		TextFileHelper.Save(outputPath, output);
	}

	/// <summary>
	/// Loads from Application.persistentDataPath and replaces what the dictionary held. A repeated
	/// scheme name makes Dictionary.Add throw ArgumentException.
	/// </summary>
	public void ReadLocalizeScheme()
	{
		if(LocalizeSchemeDic != null)
		{
			LocalizeSchemeDic.Clear();
		}

		string targetJson = TextFileHelper.Load(Path.Combine(Application.persistentDataPath, "localize_scheme.json"), System.Text.Encoding.UTF8);
		List<LocalizeScheme> localizes = JsonConvert.DeserializeObject<List<LocalizeScheme>>(targetJson);
		foreach (LocalizeScheme local in localizes)
		{
			LocalizeSchemeDic.Add(local.name, local);
		}
	}

	/// <summary>
	/// A value containing a quote gets one outer pair removed, then inner quotes doubled, then is
	/// wrapped again. For example, a"b becomes "a""b". Values without a quote are wrapped only
	/// when they hold the delimiter or a line break, and are otherwise returned unchanged.
	/// </summary>
	private string GetQuotedString(string original, char delimiter)
	{
		var quotedString = original;
		if (quotedString.Contains("\""))
		{
			if (quotedString.StartsWith("\"") && quotedString.EndsWith("\""))
			{
				quotedString = quotedString.Substring(1, quotedString.Length - 2);
			}
			quotedString = quotedString.Replace("\"", "\"\"");
			quotedString = "\"" + quotedString;
			quotedString += "\"";
		}
		else if (quotedString.IndexOf(delimiter) >= 0 || quotedString.Contains("\n") || quotedString.Contains("\r"))
		{
			quotedString = "\"" + quotedString + "\"";
		}
		return quotedString;
	}

	/// <summary>
	/// Returns null rather than throwing when the name is unknown.
	/// </summary>
	public LocalizeScheme FindLocalizeScheme (string strName)
	{
		if (LocalizeSchemeDic.ContainsKey(strName))
			return LocalizeSchemeDic[strName];

		return null;
	}

	/// <summary>
	/// Handles one step of a key path whose segments are property names, '*' or '^'. Here the
	/// wildcard segments return at once and add nothing, so only a named step is followed. At the
	/// last segment the named value is added under the path walked so far; otherwise the walk goes
	/// on through DealWithToken.
	/// </summary>
	private void DealWithObject (
		string[] keypos,
		JObject jObj,
		int curIndex,
		int length,
		ref List<KeyValuePair<string, string>> dataList,
		string strKey)
	{
		if(keypos[curIndex].Equals("*"))
		{
			return;
		}
		else if(keypos[curIndex].Equals("^"))
		{
			return;
		}
		else
		{
			if(curIndex >= length - 1)
			{
				if(null != jObj[keypos[curIndex]])
					dataList.Add (new KeyValuePair<string,string>(strKey + keypos[curIndex], jObj[keypos[curIndex]].ToString ()));
			}
			else
			{
				JToken arrayObj = jObj[keypos[curIndex]];
				strKey += (keypos[curIndex] + "/");
				DealWithToken(keypos, arrayObj, curIndex + 1, length, ref dataList, strKey);
			}
		}
	}

	/// <summary>
	/// Walks keypos from curIndex down jToken and collects path and value pairs into dataList. '*'
	/// visits each child and adds its position to the key, '^' visits each property and adds its
	/// name, and any other segment is a property name. For keypos {"items","*","text"} with items
	/// holding two objects, the keys are items/0/text and items/1/text.
	/// </summary>
	private void DealWithToken (
		string[] keypos,
		JToken jToken,
		int curIndex,
		int length,
		ref List<KeyValuePair<string, string>> dataList,
		string strKey)
	{
		if(keypos[curIndex].Equals("*"))
		{
			int count = 0;
			foreach(JToken jobjTmp in jToken.Children())
			{
				DealWithToken(keypos, jobjTmp, curIndex + 1, length, ref dataList, strKey + count.ToString() + "/");
				++count;
			}
		}
		else if(keypos[curIndex].Equals("^"))
		{
			foreach(JProperty jProp in jToken.Children<JProperty>())
			{
				if(curIndex >= length - 1)
				{
					// At the last segment '^' stores each whole property as text, its name
					// included, not just its value.
					dataList.Add (new KeyValuePair<string,string>(strKey + jProp.Name, jProp.ToString ()));
				}
				else
				{
					JToken arrayObj = jProp.Value;
					DealWithToken(keypos, arrayObj, curIndex + 1, length, ref dataList, strKey + jProp.Name + "/");
				}
			}
		}
		else
		{
			if(curIndex >= length - 1)
			{
				// A missing final property adds nothing rather than an empty entry.
				if(null != jToken[keypos[curIndex]])
					dataList.Add (new KeyValuePair<string,string>(strKey + keypos[curIndex], jToken[keypos[curIndex]].ToString ()));
			}
			else
			{
				JToken arrayObj = jToken[keypos[curIndex]];
				strKey += (keypos[curIndex] + "/");
				DealWithToken(keypos, arrayObj, curIndex + 1, length, ref dataList, strKey);
			}
		}
	}

	/// <summary>
	/// Empties each language's change log first. It then handles only schemes whose source file
	/// exists under csvdata and whose name ends in .csv. All paths are relative to the working
	/// directory.
	/// </summary>
	internal void GenerateLocaleFiles ()
	{
		if(LocalizeSchemeDic == null)
		{
			return;
		}

		foreach (var suffix in LocaleSuffixList())
		{
			File.WriteAllText(Path.Combine("../../csvdata/", String.Format("locale_change_{0}.log", suffix)), string.Empty);
		}

		foreach (LocalizeScheme s in LocalizeSchemeDic.Values)
		{
			var outputPath = Path.Combine("../../csvdata/", s.name);
			if (!File.Exists(outputPath))
			{
				continue;
			}
			
			bool isCSV = s.name.EndsWith(".csv");
			if (isCSV)
			{
				GenerateCSVLocaleFile(outputPath, s);
			}
		}
	}

	/// <summary>
	/// Appends to each language's log, which GenerateLocaleFiles empties first, so the log holds
	/// only this run's changes.
	/// </summary>
	void GenerateCSVLocaleFile(string sourceFilePath, LocalizeScheme scheme)
	{
		foreach(var suffix in LocaleSuffixList())
		{
			var pathToChangeLog = Path.Combine("../../csvdata/", String.Format("locale_change_{0}.log", suffix));
			StreamWriter logWriter = new StreamWriter(pathToChangeLog, true);
			// The language suffix goes before the extension: a localfile of text.csv with suffix
			// EN gives text_EN.csv under csvdata/localization/EN.
			var localeFileName = String.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(scheme.localfile), suffix, Path.GetExtension(scheme.localfile));
			var localeFilePath = Path.Combine("../../csvdata/localization//" + suffix, localeFileName);
			if (File.Exists(localeFilePath))
			{
				// Only a file that already exists produces log entries; a new file is written
				// without logging.
				var changeLog = GenerateExistingCSVLocaleFile(sourceFilePath, localeFilePath, scheme);
				if (changeLog.Count > 0)
				{
					logWriter.WriteLine(localeFilePath);
					foreach(var log in changeLog)
					{
						logWriter.WriteLine(log);
					}
				}
			}
			else
			{
				GenerateNewCSVLocaleFile(sourceFilePath, localeFilePath, scheme);
			}
			logWriter.Close();
		}
	}

	/// <summary>
	/// Rewrites the translation file by merging fresh source rows with the translations already in
	/// it. The returned log is a list of pairs: a status (changed, added or not existing in source)
	/// followed by the row key.
	/// </summary>
	List<string> GenerateExistingCSVLocaleFile(string sourceFilePath, string localeFilePath, LocalizeScheme scheme)
	{
		List<string> result = new List<string>();
		char delimiter = string.IsNullOrEmpty(scheme.delimiter) ? ',' : scheme.delimiter[0];

		//extract source Data
		Dictionary<string, List<string>> sourceData = ExtractCSVSource(sourceFilePath, scheme);
		//extract translated Data
		Dictionary<string, List<string>> localeData = ExtractCSVContents(localeFilePath, sourceData, scheme);


		//write-replace
		StreamWriter localeWriter = new StreamWriter(localeFilePath, false);
		//write header
		List<string> headers = new List<string>(scheme.key.Split(';'));
		// This header must match the row layout that ExtractCSVSource and ExtractCSVContents
		// build. The key columns come first. Each translated column then follows, then
		// col_original, then, if descs lists it, a column named col_ plus the descs value.
		foreach (var col in scheme.columns)
		{
			headers.Add(col);
			var orig = string.Format("{0}_original", col);
			headers.Add(orig);
			if(scheme.descs != null && scheme.descs.ContainsKey(col))
			{
				headers.Add(string.Format("{0}_{1}", col, scheme.descs[col]));
			}
		}
		localeWriter.WriteLine(string.Join(delimiter.ToString(), headers.ToArray()));

		foreach (var pair in sourceData)
		{
			if (localeData.ContainsKey(pair.Key))
			{
				var localized = localeData[pair.Key];
				List<string> mergedContent = null;
				// Source rows carry empty translation cells, so the merge keeps the existing
				// translations and takes the fresh originals.
				if (MergeContent(pair.Value, localized, out mergedContent))
				{
					result.Add("changed");
					result.Add(pair.Key);
				}

				var line = string.Join(delimiter.ToString(), mergedContent.ToArray());
				localeWriter.WriteLine(line);

			}
			else
			{
				result.Add("added");
				result.Add(pair.Key);

				var line = string.Join(delimiter.ToString(), pair.Value.ToArray());
				localeWriter.WriteLine(line);
			}
		}

		// Rows found only in the translation file are kept at the end rather than dropped.
		foreach(var pair in localeData)
		{
			if(sourceData.ContainsKey(pair.Key))
			{
				continue;
			}
			else
			{
				result.Add("not existing in source");
				result.Add(pair.Key);

				var line = string.Join(delimiter.ToString(), pair.Value.ToArray());
				localeWriter.WriteLine(line);
			}
		}

		localeWriter.Close();
		return result;
	}

	/// <summary>
	/// Works cell by cell: an empty source cell keeps the translated cell, and a non-empty one
	/// replaces it. For source [k, "", "Hi"] and translated [k, "Hola", "Hello"], the result is [k,
	/// "Hola", "Hi"] and true, because Hello differs from Hi. Rows of different length throw.
	/// </summary>
	bool MergeContent(List<string> source, List<string> translated, out List<string> merged)
	{
		bool hasChanged = false;
		merged = new List<string>();
		if(source.Count != translated.Count)
		{
			throw new Exception("not matching data");
		}

		for(int i = 0; i < source.Count; i++)
		{
			if(string.IsNullOrEmpty(source[i]))
			{
				merged.Add(translated[i]);
			}
			else
			{
				hasChanged = hasChanged || (source[i] != translated[i]);
				merged.Add(source[i]);
			}
		}

		return hasChanged;
	}

	void GenerateNewCSVLocaleFile(string sourceFilePath, string localeFilePath, LocalizeScheme scheme)
	{
		char delimiter = string.IsNullOrEmpty(scheme.delimiter) ? ',' : scheme.delimiter[0];
		string totalSource = TextFileHelper.Load(sourceFilePath, System.Text.Encoding.UTF8);
		StreamWriter localeWriter = new StreamWriter(localeFilePath, false);
		//write header
		List<string> headers = new List<string>(scheme.key.Split(';'));
		// Same header layout as in GenerateExistingCSVLocaleFile, so new and merged files match.
		foreach (var col in scheme.columns)
		{
			headers.Add(col);
			var orig = string.Format("{0}_original", col);
			headers.Add(orig);
			if(scheme.descs != null && scheme.descs.ContainsKey(col))
			{
				headers.Add(string.Format("{0}_{1}", col, scheme.descs[col]));
			}
		}
		localeWriter.WriteLine(string.Join(delimiter.ToString(), headers.ToArray()));

		Dictionary<string, List<string>> data = ExtractCSVSource(sourceFilePath, scheme);
		foreach (var pair in data)
		{
			localeWriter.WriteLine(string.Join(delimiter.ToString(), pair.Value.ToArray()));
		}
		localeWriter.Close();
	}

	/// <summary>
	/// Reads the source CSV into rows keyed by the key column values joined with the delimiter, so
	/// keys id;sub with values 5 and 2 give 5,2. Rows with any empty key cell are skipped. Each row
	/// is the key values followed, for each column, by an empty translation cell, the quoted source
	/// text, and the quoted description when descs names one.
	/// </summary>
	Dictionary<string, List<string>> ExtractCSVSource(string filePath, LocalizeScheme scheme)
	{
		string totalSource = TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);
		char delimiter = string.IsNullOrEmpty(scheme.delimiter) ? ',' : scheme.delimiter[0];
		List<string> keys = new List<string>(scheme.key.Split(';'));
		Dictionary<string, List<string>> data = new Dictionary<string, List<string>>();
		using (var csv = new Battle.CsvReader(new StringReader(totalSource), true, delimiter))
		{
			while (csv.ReadNextRecord())
			{
				bool emptyKey = false;
				List<string> row = new List<string>();
				foreach (var key in keys)
				{
					var val = csv[key];
					if(string.IsNullOrEmpty(val))
					{
						emptyKey = true;
						break;
					}
					row.Add(val);
				}

				if(emptyKey)
				{
					continue;
				}

				string rowKey = string.Join(delimiter.ToString(), row.ToArray());
				foreach (var col in scheme.columns)
				{
					row.Add(string.Empty);
					row.Add(GetQuotedString(csv[col], delimiter));

					if(scheme.descs != null && scheme.descs.ContainsKey(col))
					{
						row.Add(GetQuotedString(csv[scheme.descs[col]], delimiter));
					}
				}

				// A duplicate key is logged as an error, and the Add that follows then throws
				// ArgumentException.
				if(data.ContainsKey(rowKey))
				{
					Debug.LogError ("shit");
				}
				data.Add(rowKey, row);
			}
		}

		return data;
	}

	/// <summary>
	/// Reads an existing translation file into rows shaped like those of ExtractCSVSource. The
	/// stored translation and original take the place of the empty cell and the source text. A
	/// column missing from the file's header gives empty cells, so each row still lines up with its
	/// source row for MergeContent.
	/// </summary>
	Dictionary<string, List<string>> ExtractCSVContents(string filePath, Dictionary<string, List<string>> source, LocalizeScheme scheme)
	{
		string totalSource = TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);
		char delimiter = string.IsNullOrEmpty(scheme.delimiter) ? ',' : scheme.delimiter[0];
		List<string> keys = new List<string>(scheme.key.Split(';'));
		Dictionary<string, List<string>> data = new Dictionary<string, List<string>>();
		using (var csv = new Battle.CsvReader(new StringReader(totalSource), true, delimiter))
		{
			var totalHeaders = csv.GetFieldHeaders().ToList();
			while (csv.ReadNextRecord())
			{
				bool emptyKey = false;
				List<string> row = new List<string>();
				foreach (var key in keys)
				{
					var val = csv[key];
					if(string.IsNullOrEmpty(val))
					{
						emptyKey = true;
						break;
					}
					row.Add(val);
				}

				if(emptyKey)
				{
					continue;
				}
				string rowKey = string.Join(delimiter.ToString(), row.ToArray());
				foreach (var col in scheme.columns)
				{
					if(totalHeaders.Contains(col))
					{
						row.Add(GetQuotedString(csv[col], delimiter));
						var origCol = string.Format("{0}_original", col);
						row.Add(GetQuotedString(csv[origCol], delimiter));

						if(scheme.descs != null && scheme.descs.ContainsKey(col))
						{
							var descHeaders = csv.GetFieldHeaders().ToList();
							var descCol = string.Format("{0}_{1}", col, scheme.descs[col]);
							if(descHeaders.Contains(descCol))
							{
								row.Add(GetQuotedString(csv[descCol], delimiter));
							}
							else
							{
								row.Add(string.Empty);
							}
						}
					}
					else
					{
						row.Add(string.Empty);
						row.Add(string.Empty);

						if(scheme.descs != null && scheme.descs.ContainsKey(col))
						{
							row.Add(string.Empty);
						}
					}

				}

				// A duplicate key throws ArgumentException here.
				data.Add(rowKey, row);
			}
		}

		return data;
	}

	/// <summary>
	/// Yields one language, EN, and every generation step loops over this list.
	/// </summary>
	private IEnumerable<string> LocaleSuffixList()
	{
		List<string> list = new List<string>();
		list.Add("EN");
		return list;
	}

	/// <summary>
	/// True only once ReadLocalizeScheme has loaded at least one scheme.
	/// </summary>
	public bool HasData { get { return LocalizeSchemeDic != null && LocalizeSchemeDic.Count > 0; } }

	public CultureInfo GetCultureInfo()
	{
		return currentCultureInfo;
	}

	public void CheckValidity ()
	{
	}
}
