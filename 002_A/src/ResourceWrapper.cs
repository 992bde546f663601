/*
 * Resolves resource paths in three steps. It first tries a custom link from the exact path to a
 * registered bundle, then the bundle registered under the nearest enclosing directory, then
 * Unity's Resources folder. Add registers bundles by key and AddLink registers links; both live in
 * the lazily created shared instance that every static Load reads. For component types, the bundle
 * is asked for a GameObject and the component is taken from it. The generic and untyped overloads
 * keep walking up when a bundle lacks the asset, while the typed overload returns whatever the
 * first matching bundle gives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VALMEBEX.Core.Diagnostics;

public class ResourceWrapper
{
    private static ResourceWrapper instance;

	// 연결되고 있는 애셋 관리
    private Dictionary<string, Entry> entries;

	// 실제 연결 리스트
	private Dictionary< string, string > customResources;

    public static T Load<T>(string path) where T : UnityEngine.Object
    {
        LoadTexturesHeroUIAssetBundle(path);

        // Component types are requested as GameObjects and the component is fetched from the
        // result. A GameObject without that component yields null rather than falling through to
        // the next source.
        var resourceRef = LoadByCustomResourceLink(path, typeof(T).IsSubclassOf(typeof(Component)) ? typeof(GameObject) : typeof(T));
        if (resourceRef != null)
        {
            if (typeof(T).IsSubclassOf(typeof(Component)))
            {
                GameObject gameObject = resourceRef as GameObject;
                if (gameObject != null)
                {
                    Component component = gameObject.GetComponent(typeof(T));
                    return component as T;
                }
            }
            return resourceRef as T;
        }

        string directoryName;
        // Path.GetDirectoryName throws ArgumentException on invalid path characters; the error is
        // logged with the path and rethrown.
        try
        {
            directoryName = Path.GetDirectoryName(path);
            string fileName = Path.GetFileNameWithoutExtension(path);
        }
        catch (ArgumentException e)
        {
            FMLogger.Error(e, "invalid resource path [{0}]", path);
            throw;
        }


        // Checks each enclosing directory, from the nearest to the outermost, for a bundle
        // registered under exactly that string.
        while (!string.IsNullOrEmpty(directoryName))
        {
            if (Instance.entries.ContainsKey(directoryName))
            { 
                var asset = Instance.entries[directoryName].asset.LoadAsset(path, typeof(T).IsSubclassOf(typeof(Component)) ? typeof(GameObject) : typeof(T));
                if (asset != null)
                {
                    if (typeof(T).IsSubclassOf(typeof(Component)))
                    {
                        GameObject gameObject = asset as GameObject;
                        if (gameObject != null)
                        {
                            Component component = gameObject.GetComponent(typeof(T));
                            return component as T;
                        }
                    }

                    return asset as T;
                }
            }

            // Next!
            if (directoryName.EndsWith("/"))
            {
                directoryName = directoryName.Substring(0, directoryName.Length - 1);
            }
            directoryName = Path.GetDirectoryName(directoryName);
        }

        // Reached when no link or bundle supplied the asset, including when the path has no
        // directory part.
        return Resources.Load<T>(path);
    }

    /// <summary>
    /// Same lookup order as Load&lt;T&gt;, but with no type filter and no component extraction.
    /// </summary>
    public static UnityEngine.Object Load(string path)
    {
        LoadTexturesHeroUIAssetBundle(path);

        var resourceRef = LoadByCustomResourceLink(path);
        if (resourceRef != null)
        {
            return resourceRef;
        }

        string directoryName = Path.GetDirectoryName(path);
        string fileName = Path.GetFileNameWithoutExtension(path);

        while (!string.IsNullOrEmpty(directoryName))
        {
            if (Instance.entries.ContainsKey(directoryName))
            {
                var asset = Instance.entries[directoryName].asset.LoadAsset(path);
                if (asset != null)
                {
                    return asset;
                }
            }

            // Next!
            if (directoryName.EndsWith("/"))
            {
                directoryName = directoryName.Substring(0, directoryName.Length - 1);
            }
            directoryName = Path.GetDirectoryName(directoryName);
        }

        return Resources.Load(path);
    }

    public static UnityEngine.Object Load(string path, System.Type systemTypeInstance)
    {
        LoadTexturesHeroUIAssetBundle(path);

        var resourceRef = LoadByCustomResourceLink(path, systemTypeInstance);
        if (resourceRef != null)
        {
            return resourceRef;
        }

        string directoryName = Path.GetDirectoryName(path);
        string fileName = Path.GetFileNameWithoutExtension(path);

        while (!string.IsNullOrEmpty(directoryName))
        {
            if (Instance.entries.ContainsKey(directoryName))
            {
                // Returns the first matching bundle's result even when it is null. A directory
                // bundle that lacks the asset therefore stops the search before Resources is
                // tried.
                return Instance.entries[directoryName].asset.LoadAsset(path, systemTypeInstance);
            }

            // Next!
            if (directoryName.EndsWith("/"))
            {
                directoryName = directoryName.Substring(0, directoryName.Length - 1);
            }
            directoryName = Path.GetDirectoryName(directoryName);
        }

        return Resources.Load(path, systemTypeInstance);
    }

    public ResourceWrapper()
    {
		this.entries = new Dictionary<string, Entry>();
        this.customResources = new Dictionary< string, string >();
    }

    public static ResourceWrapper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ResourceWrapper();
            }
            return instance;
        }
    }

    public void Initialize()
    {
    }

    public void Add(string key, int version, AssetBundle bundle)
    {
        // Dictionary.Add throws on a key that is already registered, so UnloadAsset must remove a
        // key before it is added again.
        this.entries.Add(key, new Entry { key = key, version = version, asset = bundle });
    }

    public int GetAssetVersion(string key)
    {
        // -1 marks a key with no registered bundle.
        if(this.entries.ContainsKey(key))
        {
            return this.entries[key].version;
        }
        return -1;
    }

    public void UnloadAsset(string key, bool unloadAllLoadedAssets = true)
    {
        // Remove deletes the key, so this loop runs at most once, unloading the bundle before
        // dropping it.
        while (this.entries.ContainsKey(key))
        {
            this.entries[key].asset.Unload(unloadAllLoadedAssets);
            this.entries.Remove(key);
        }
    }

	public void AddLink( string resourceName, string resourceKey )
	{
		// A duplicate name is logged and ignored, so the first link for a name stays until
		// RemoveLink.
		if( this.customResources.ContainsKey( resourceName ) )
		{
			Debug.LogError( "The resource is already added:" + resourceName );
			return;
		}

        this.customResources.Add(resourceName, resourceKey);        
	}

	public void RemoveLink(string resourceName)
	{
		if (this.customResources.ContainsKey(resourceName))
		{
			this.customResources.Remove(resourceName);
		}
	}

	/// <summary>
	/// Links match only the exact path string. If the linked key has no registered bundle, or the
	/// bundle lacks the asset, this returns null and the caller falls back to the directory search.
	/// </summary>
	private static UnityEngine.Object LoadByCustomResourceLink( string path, System.Type systemTypeInstance = null )
	{
        if (!string.IsNullOrEmpty(path))
        {
            if (Instance.customResources.ContainsKey(path))
            {
                string resourceKey = Instance.customResources[path];

                if (Instance.entries.ContainsKey(resourceKey))
                {
                    UnityEngine.Object asset;
                    if (systemTypeInstance == null)
                    {
                        asset = Instance.entries[resourceKey].asset.LoadAsset(path);
                    }
                    else
                    {
                        asset = Instance.entries[resourceKey].asset.LoadAsset(path, systemTypeInstance);
                    }
                    if (asset != null)
                    {
                        return asset;
                    }
                }
            }
        }
		return null;
	}

	private static void LoadTexturesHeroUIAssetBundle( string path )
	{
	}
    
    /// <summary>
    /// One registered bundle, with the key and patch version it was added under.
    /// </summary>
    private class Entry
    {
        public string key;
        public int version;
        public AssetBundle asset;
    }
}
