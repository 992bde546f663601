/*
 * Describes a patch parsed from JSON: its type, version, date, total size and one entry per
 * downloadable file. Read replaces the shared instance with the parsed result and sets it to null
 * when parsing throws. After such a failure, a later Instance access builds an empty description.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PatchDescription
{
    private static PatchDescription instance = null;

    public static PatchDescription Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PatchDescription();
            }

            return instance;
        }
    }

    public string resourceType;
    public int version;
    public List<Entry> entries;
    public string date;
    public long totalSize;

    public static PatchDescription Read(string text)
    {
        try
        {
			instance = Newtonsoft.Json.JsonConvert.DeserializeObject<PatchDescription>(text);
        }
        catch (Exception)
        {
            instance = null;
        }
        return instance;
    }

    /// <summary>
    /// One file in the patch. When custom is set, assets lists the resource paths to link to
    /// assetId.
    /// </summary>
    public class Entry
    {
        public string assetId;
        public string filename;
        public int version;
        public long filesize;
        public string hash;
        public string crc;
        public string comment;
		public string[] comments;
        public int assetCount;
        public bool custom;
        
        public string[] assets;
    }
}

public class PatchDescriptionComparer : Comparer<PatchDescription.Entry>
{
    public override int Compare(PatchDescription.Entry x, PatchDescription.Entry y)
    {
        // Orders entries by file name and throws if the first entry's file name is null.
        return x.filename.CompareTo(y.filename);
    }
}
