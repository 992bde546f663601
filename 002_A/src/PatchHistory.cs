/*
 * Records which patch files are on the device and what each one needs, saved as JSON under the
 * app's persistent data folder. Load reads that file into the shared instance and falls back to an
 * empty history when the text is empty or cannot be read or parsed. Save writes the history back
 * to the same file. Entries in the Update state are the pending downloads that HasUpdates and
 * GetUpdateTotalBytes count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using VALMEBEX.Core.IO;

using UnityEngine;

public class PatchHistory
{
    /// <summary>
    /// -1 means no patch has been recorded yet; VersionText then returns just "p".
    /// </summary>
    public int version = -1;
    public List<Entry> entries;
    public bool done;

    private static PatchHistory instance = null;

    public static string historyDir = Application.persistentDataPath + "/assets";
    public static string historyPath = Application.persistentDataPath + "/assets/history.json";

    public static PatchHistory Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PatchHistory();
            }

            return instance;
        }
    }

    public PatchHistory()
    {
        this.entries = new List<Entry>();
    }

    /// <summary>
    /// Excluded from the JSON. For example, version 12 gives "p12" when done and "p12x" while not.
    /// </summary>
    [JsonIgnoreAttribute]
    public string VersionText
    {
        get
        {
            if (this.version < 0)
            {
                return "p";
            }

            return string.Format("p{0}{1}", this.version, (this.done ? string.Empty : "x"));
        }
    }

    public static PatchHistory Load()
    {
        if (!Directory.Exists(PatchHistory.historyDir))
        {
            Directory.CreateDirectory(PatchHistory.historyDir);
        }
        try
        {
			string history = TextFileHelper.Load(PatchHistory.historyPath, System.Text.Encoding.UTF8);
			// Empty text leaves the current instance in place, which may come from an earlier Load
			// or Instance access.
			if ( !string.IsNullOrEmpty(history) ) {
				instance = JsonConvert.DeserializeObject<PatchHistory>(history);
			}
        }
        catch (Exception)
        {
            // Any read or parse failure discards the instance, so the check below starts a fresh
            // history.
            instance = null;
        }
        if (instance == null)
        {
            instance = new PatchHistory();
        }
        return instance;
    }

    public static void Save(PatchHistory history)
    {
        // Passing null writes an empty history.
        if (history == null)
        {
            history = new PatchHistory();
        }
        string json = JsonConvert.SerializeObject(history);
		TextFileHelper.Save(PatchHistory.historyPath, json);
    }

    public void Save()
    {
        PatchHistory.Save(this);
    }

    public bool HasUpdates()
    {
        return entries != null && entries.Exists(e => e.state == State.Update);
    }

    public long GetUpdateTotalBytes()
    {
        long totalBytes = 0;
        // Sums the file sizes of entries waiting for update; for example, two Update entries of
        // 100 and 250 bytes give 350.
        foreach (Entry entry in this.entries)
        {
            if (entry.state == State.Update)
            {
                totalBytes += entry.filesize;
            }
        }

        return totalBytes;
    }

    public class Entry
    {
        public State state;
        public string assetId;
        public string filename;
        public string crc;
        public long filesize;
        public string path;
        public int version;
        public bool done;
    }

    /// <summary>
    /// Newtonsoft writes enums as numbers by default, so these values are what the saved file holds
    /// and must stay fixed.
    /// </summary>
    public enum State
    {
        Latest = 0,
        Update = 1,
        Delete = 3
    }

}
