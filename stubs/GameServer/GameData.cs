// The game server's stand-in: builds csvdb.db from 002_A/Data/db and lists the gameplay files of 002_A/Data/files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;

namespace GameServer
{
	public class GameData
	{
		public const string DBFileName = "csvdb.db";

		/// <summary>A gameplay file: NO is its number and version (DataFileManager compares and asks by it).</summary>
		public class GameplayFile
		{
			public string NAME;
			public int NO;
			public string DATA;
		}

		public string DBPath { get; private set; }
		public string DataDir { get; private set; }
		public string DBCRC { get; private set; }
		public List<GameplayFile> Files { get; private set; }

		/// <summary>The tables as read from the text files: table name to rows of column to cell.</summary>
		public Dictionary<string, List<Dictionary<string, string>>> Tables { get; private set; }
		public Dictionary<string, List<string>> Columns { get; private set; }

		public GameData(string dataDir, string dbPath)
		{
			Tables = new Dictionary<string, List<Dictionary<string, string>>>();
			Columns = new Dictionary<string, List<string>>();
			DataDir = dataDir;
			string dbDir = Path.Combine(dataDir, "db");
			if (Directory.Exists(dbDir))
			{
				foreach (string file in Directory.GetFiles(dbDir).OrderBy(f => f, StringComparer.Ordinal))
				{
					string table = Path.GetFileNameWithoutExtension(file);
					if (file.EndsWith(".csv"))
					{
						string text = File.ReadAllText(file, Encoding.UTF8);
						Tables[table] = ReadCsv(text);
						// the header names the columns, also of a table with no rows yet
						Columns[table] = text.TrimStart('\uFEFF').Split('\n')[0].TrimEnd('\r').Split(',').ToList();
					}
					else if (file.EndsWith(".json"))
					{
						// {id: data} tables have the columns id and data (the data as JSON text).
						List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
						JsonTextReader reader = new JsonTextReader(new StringReader(File.ReadAllText(file, Encoding.UTF8))) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal };
						foreach (JProperty p in JObject.Load(reader).Properties())
						{
							rows.Add(new Dictionary<string, string> { { "id", p.Name }, { "data", p.Value.ToString(Formatting.None) } });
						}
						Tables[table] = rows;
						Columns[table] = new List<string> { "id", "data" };
					}
				}
			}
			DBPath = dbPath;
			BuildDB();

			Files = new List<GameplayFile>();
			string filesDir = Path.Combine(dataDir, "files");
			if (Directory.Exists(filesDir))
			{
				foreach (string file in Directory.GetFiles(filesDir).OrderBy(f => f, StringComparer.Ordinal))
				{
					Files.Add(new GameplayFile { NAME = Path.GetFileName(file), NO = Files.Count + 1, DATA = File.ReadAllText(file, Encoding.UTF8) });
				}
			}
		}

		/// <summary>Rows of a table, empty when the data has no such table.</summary>
		public List<Dictionary<string, string>> Rows(string table)
		{
			List<Dictionary<string, string>> rows;
			return Tables.TryGetValue(table, out rows) ? rows : new List<Dictionary<string, string>>();
		}

		/// <summary>The row whose column equals the value, or null.</summary>
		public Dictionary<string, string> Find(string table, string column, string value)
		{
			return Rows(table).FirstOrDefault(r => r.ContainsKey(column) && r[column] == value);
		}

		private void BuildDB()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(DBPath));
			if (File.Exists(DBPath))
			{
				File.Delete(DBPath);
			}
			using (SQLiteConnection db = new SQLiteConnection(DBPath))
			{
				db.BeginTransaction();
				foreach (KeyValuePair<string, List<Dictionary<string, string>>> table in Tables)
				{
					List<string> columns = Columns[table.Key];
					if (columns.Count == 0)
					{
						continue;
					}
					// The first column is the primary key when its cells are all set and differ (an id; not HeroStatTableCSV's HeroId).
					string first = columns[0];
					bool key = table.Value.All(r => r[first].Length > 0) && table.Value.Select(r => r[first]).Distinct().Count() == table.Value.Count;
					db.Execute(string.Format("CREATE TABLE \"{0}\" ({1})", table.Key, string.Join(", ", columns.Select(c => "\"" + c + "\"" + (key && c == first ? " PRIMARY KEY" : string.Empty)))));
					string insert = string.Format("INSERT INTO \"{0}\" VALUES ({1})", table.Key, string.Join(", ", columns.Select(c => "?")));
					foreach (Dictionary<string, string> row in table.Value)
					{
						db.Execute(insert, columns.Select(c => Cell(row.ContainsKey(c) ? row[c] : string.Empty)).ToArray());
					}
				}
				db.Commit();
			}
			Ionic.Crc.CRC32 crc = new Ionic.Crc.CRC32();
			using (FileStream stream = File.OpenRead(DBPath))
			{
				DBCRC = crc.GetCrc32(stream).ToString("x8");
			}
		}

		/// <summary>A cell keeps its type: whole and decimal numbers as numbers (so "where Id = 5" matches), the rest as text.</summary>
		private static object Cell(string text)
		{
			long l;
			if (long.TryParse(text, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out l) && l.ToString(System.Globalization.CultureInfo.InvariantCulture) == text)
			{
				return l;
			}
			double d;
			if (text.Contains(".") && double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
			{
				return d;
			}
			return text;
		}

		/// <summary>CSV with a header row; quoted cells may hold commas, doubled quotes and line breaks.</summary>
		public static List<Dictionary<string, string>> ReadCsv(string text)
		{
			List<List<string>> records = new List<List<string>>();
			List<string> record = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			text = text.TrimStart('\uFEFF');
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
					{
						cell.Append('"');
						i++;
					}
					else if (c == '"')
					{
						quoted = false;
					}
					else
					{
						cell.Append(c);
					}
				}
				else if (c == '"')
				{
					quoted = true;
				}
				else if (c == ',')
				{
					record.Add(cell.ToString());
					cell.Clear();
				}
				else if (c == '\n' || c == '\r')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
					{
						i++;
					}
					record.Add(cell.ToString());
					cell.Clear();
					records.Add(record);
					record = new List<string>();
				}
				else
				{
					cell.Append(c);
				}
			}
			if (cell.Length > 0 || record.Count > 0)
			{
				record.Add(cell.ToString());
				records.Add(record);
			}
			records.RemoveAll(r => r.Count == 1 && r[0].Length == 0);

			List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
			for (int r = 1; r < records.Count; r++)
			{
				Dictionary<string, string> row = new Dictionary<string, string>();
				for (int c = 0; c < records[0].Count; c++)
				{
					row[records[0][c]] = c < records[r].Count ? records[r][c] : string.Empty;
				}
				rows.Add(row);
			}
			return rows;
		}
	}
}
