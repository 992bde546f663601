/*
 * Registers a downloaded patch bundle with ResourceWrapper under its asset id. For custom entries
 * it also links each listed asset name to that id, so loads by exact path reach the bundle. The
 * instance is created lazily on first access.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatchAssetManager
{
    private static PatchAssetManager instance;
    
    private List<Entry> entries;

    public static PatchAssetManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PatchAssetManager();
            }
            return instance;
        }   
    }

    private PatchAssetManager()
    {
        this.entries = new List<Entry>();
    }

    public void AddAssetBundleResources(PatchDescription.Entry pEntry, AssetBundle assetBundle)
    {
        // ResourceWrapper.Add throws if this asset id is already registered, so each bundle can be
        // added only once per id.
        ResourceWrapper.Instance.Add(pEntry.assetId, pEntry.version, assetBundle);

        if (pEntry.custom)
        {
            if (pEntry.assets != null && pEntry.assets.Length > 0)
            {
                foreach (string assetName in pEntry.assets)
                {
                    ResourceWrapper.Instance.AddLink(assetName, pEntry.assetId);
                }
            }
        }
    }

    /// <summary>
    /// Pairs a description entry and a history entry with a loaded flag for one asset id.
    /// </summary>
    public class Entry
    {
        public string assetId;
        public PatchDescription.Entry pEntry;
        public PatchHistory.Entry hEntry;
        public bool loaded;
    }
}
