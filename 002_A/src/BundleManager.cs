/*
 * Downloads asset bundles for each category and serves assets from them, and falls back to
 * Resources.Load when bundles are not in use. UpdateBundle is a coroutine that fetches a
 * category's bundle by URL and version. Only on success does it register a BundleManager in the
 * static _bundles map. The static Load methods look the category up in that map, and the instance
 * then reopens the bundle from Unity's cache for each load and unloads it again. UpdateBundle must
 * therefore have finished for a category before any load can read from its bundle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BundleManager
{
    private string _category;
    private int _version;
    private string _url;

    public BundleManager(string category)
    {
        _category = category;
        _version = 0;
        // The URL joins the configured host and port with the category and a platform name, so
        // category "ui" gives host:port/assets/ui.<platform>.unity3d. This URL and the version
        // together are the cache key that every later load uses.
        _url = string.Format("{0}:{1}/assets/{2}.{3}.unity3d", GameSettings.Instance.GetString("bundle_host", "http://203.0.113.10"), GameSettings.Instance.GetInt("bundle_port", 5600), category, PlatformNaming.SupportedName(Application.platform));
    }

    //                  key                 value
    //               BundleName           BundleManager
    private static Dictionary<string, BundleManager> _bundles = new Dictionary<string, BundleManager>();

    public string Category
    {
        get { return _category; }
    }

    public int Version
    {
        set { _version = value; }
        get { return _version; }
    }

    public string Url
    {
        get { return _url; }
    }

    /// <summary>
    /// Bundles are used everywhere except in the editor, where assets always come from Resources.
    /// </summary>
    public static bool UsingBundleUpdate()
    {
        return Application.isEditor == false;
    }

    public static Object Load(string category, string resourceName)
    {
        // category must not be null, because its Length is read. An empty or unregistered category
        // sends the load to Resources with the full path.
        if ((UsingBundleUpdate() == false) || (category.Length == 0) || (_bundles.ContainsKey(category) == false))
        {
            DebugTools.Log(string.Format("Trying Resources.Load({0}), category={1}, usingBundleUpdate{2} ", resourceName, category, !UsingBundleUpdate()));
            return Resources.Load(resourceName);
        }

        // Only the last path segment is looked up inside the bundle, so "UI/Icons/sword" becomes
        // "sword".
        var packedName = resourceName;
        var index = packedName.LastIndexOf("/");
        if (index >= 0) packedName = packedName.Substring(index + 1);

        var loadedRes = _bundles[category].LoadResource(packedName);
        DebugTools.Log(string.Format("LoadResource({0}:{1}) = {2}", resourceName, packedName, (loadedRes == null) ? "NULL!" : loadedRes.GetType().ToString()));
        return loadedRes;
    }

    public static Object[] Load(string category, string[] resourceNames)
    {
        // An empty or unregistered category yields null here, with no Resources fallback.
        if ((category.Length == 0) || (_bundles.ContainsKey(category) == false))
        {
            return null;
        }

        return _bundles[category].LoadResources(resourceNames);
    }

    public static Object[] LoadAll(string category)
    {
        if ((category.Length == 0) || (_bundles.ContainsKey(category) == false))
        {
            return null;
        }

        return _bundles[category].LoadAllResources();
    }

    public static IEnumerator UpdateBundle(string category, int version)
    {
        var manager = new BundleManager(category);
        manager.Version = version;

        // version is the cache version: a different number fetches a fresh copy, and an equal one
        // reuses the cached copy.
        WWW www = WWW.LoadFromCacheOrDownload(manager.Url, manager.Version);
        yield return www;

        if (www.isDone && (www.error == null))
        {
            AssetBundle bundle = www.assetBundle;
            DebugTools.Log("UpdateBundle : " + manager.Url);

            if (bundle != null)
            {
                DebugTools.Log("Begin Injecting Bundle : " + manager.Url);
                // Registration happens only when the download succeeded and produced a bundle. On
                // failure, any manager already registered for the category stays in place.
                _bundles[manager.Category] = manager;
                foreach (string myName in bundle.GetAllAssetNames())
                {
                    DebugTools.Log(myName);
                }
                DebugTools.Log("Done Injecting Bundle : " + manager.Url);
                // Unloading with false frees the bundle but keeps assets already loaded. Later
                // loads reopen it from the cache.
                bundle.Unload(false);
            }
        }
    }

    public Object LoadResource(string resourceName)
    {
        // Returns null unless the cache is ready and holds this exact URL and version, so a load
        // never waits on a download here.
        if (Caching.ready && Caching.IsVersionCached(_url, _version))
        {
            WWW www = WWW.LoadFromCacheOrDownload(_url, _version);
            Object res = www.assetBundle.LoadAsset(resourceName);
            www.assetBundle.Unload(false);
            return res;
        }
        return null;
    }

    public Object[] LoadResources(string[] resourceNames)
    {
        if (Caching.ready && Caching.IsVersionCached(_url, _version))
        {
            WWW www = WWW.LoadFromCacheOrDownload(_url, _version);
            Object[] objects = new Object[resourceNames.Length];
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                objects[i] = www.assetBundle.LoadAsset(resourceNames[i]);
            }
            www.assetBundle.Unload(false);
            return objects;

        }

        return null;
    }

    public Object[] LoadAllResources()
    {
        if (Caching.ready && Caching.IsVersionCached(_url, _version))
        {
            WWW www = WWW.LoadFromCacheOrDownload(_url, _version);
            Object[] objects = www.assetBundle.LoadAllAssets();

            www.assetBundle.Unload(false);
            return objects;
        }

        return null;
    }

}
