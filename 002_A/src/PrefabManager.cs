/*
 * Caches prefabs loaded through ResourceWrapper, keyed by the path the caller passes. LoadPrefab
 * only queues a path that is not cached yet. LoadAndCachePrefabOne loads the oldest queued path on
 * each call, while LoadAndCachePrefab loads at once. A failed load is neither cached nor queued
 * again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class PrefabManager
{
    public PrefabManager()
    {
        cached = new Dictionary<string, GameObject>();
        notCached = new List<string>();
    }

    public void Cleanup()
    {
        notCached.Clear();
        cached.Clear();
    }

    public GameObject GetPrefab(string prefabPath)
    {
        if (cached.ContainsKey(prefabPath))
        {
            // Returns null until the path has been loaded.
            return cached[prefabPath];
        }
        return null;
    }

    public bool HasPrefab(string prefabPath)
    {
        return cached.ContainsKey(prefabPath);
    }

    public void LoadPrefab(string prefabPath)
    {
        if (!cached.ContainsKey(prefabPath))
        {
            // The queue holds each path at most once.
            if (!notCached.Contains(prefabPath))
            {
                notCached.Add(prefabPath);
            }
        }
    }


    public void LoadAndCachePrefabOne()
    {
        if (notCached.Count == 0) { return; }
        var pathName = notCached[0];
        // Paths come out first-in, first-out.
        notCached.RemoveAt(0);
        LoadAndCachePrefab(pathName);
    }

    public void LoadAndCachePrefab(string prefabPath)
    {
        if (string.IsNullOrEmpty(prefabPath)) { return; }

        if (HasPrefab(prefabPath)) { return; }

        var fixedPath = GetResourcePath(prefabPath);
        if (string.IsNullOrEmpty(fixedPath)) { return; }

        var go = ResourceWrapper.Load<GameObject>(fixedPath);

        if (go != null)
        {
            // The cache key is the path as passed in, not the converted resource path.
            cached.Add(prefabPath, go);
        }
    }

    private Dictionary<string, GameObject> cached;
    private List<string> notCached;

    protected static string GetResourcePath(string effectPath)
    {
        // remove prefix
        var lastIdx = effectPath.IndexOf("Resources/");
        // Cuts everything up to and including the first "Resources/", so
        // "Assets/Resources/Fx/Hit.prefab" becomes "Fx/Hit.prefab".
        if (lastIdx >= 0)
        {
            effectPath = effectPath.Substring(lastIdx + "Resources/".Length);
        }

        // remove file extension
        var ext = Path.GetExtension(effectPath);
        // Removing the extension turns "Fx/Hit.prefab" into "Fx/Hit", the form that resource
        // loading expects.
        if (!string.IsNullOrEmpty(ext))
        {
            effectPath = effectPath.Substring(0, effectPath.Length - ext.Length);
        }

        return effectPath;
    }
}
