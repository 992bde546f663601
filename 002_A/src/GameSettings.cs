using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The client's settings: "key=value" lines from the file "settings" in the streaming assets
/// (shipped as 002_A/Data/settings). Lines starting with '#' are comments. A key that is missing
/// gives the caller's default.
/// </summary>
public class GameSettings
{
	public const string FileName = "settings";

	private static GameSettings instance;

	private Dictionary<string, string> values = new Dictionary<string, string>();

	public static GameSettings Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameSettings();
				instance.Load(Path.Combine(Application.streamingAssetsPath, FileName));
			}
			return instance;
		}
	}

	public void Load(string path)
	{
		values.Clear();
		if (!File.Exists(path))
		{
			Debug.LogWarning("GameSettings: no settings file at " + path);
			return;
		}

		foreach (string line in File.ReadAllLines(path))
		{
			string text = line.Trim();
			int sep = text.IndexOf('=');
			if (text.Length == 0 || text[0] == '#' || sep <= 0)
				continue;
			values[text.Substring(0, sep).Trim()] = text.Substring(sep + 1).Trim();
		}
	}

	public string GetString(string key, string defaultValue = "")
	{
		string value;
		return values.TryGetValue(key, out value) ? value : defaultValue;
	}

	public int GetInt(string key, int defaultValue = 0)
	{
		int value;
		return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public float GetFloat(string key, float defaultValue = 0f)
	{
		float value;
		return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}
}
