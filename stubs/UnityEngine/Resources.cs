// Part of the Unity engine stand-in: Resources, AssetBundle and Caching (the art is not written: loads give blank placeholders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		// A blank placeholder of the asked type: a GameObject prefab (not in the scene), a GameObject carrying the
		// asked component, or a blank asset (Texture2D, Material, AudioClip...).
		internal static Object Blank(string path, Type type)
		{
			string name = path == null ? string.Empty : path.Substring(path.LastIndexOf('/') + 1);
			// an untyped load gives a prefab unless the asset's view names another kind of asset (AssetType)
			Type asset = (type == null || type == typeof(Object)) && EngineLoop.AssetType != null ? EngineLoop.AssetType(name) : null;
			if (asset != null) return Blank(path, asset);
			if (type == null || type == typeof(Object) || type == typeof(GameObject)) return EngineLoop.PlaceholderAsset(name, path);
			if (typeof(Component).IsAssignableFrom(type))
				return type.IsAbstract ? null : EngineLoop.PlaceholderAsset(name, path).GetComponent(type);
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
			if (type == typeof(Material)) return new Material((Shader)null) { name = name };
			if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
			{
				Object o = (Object)Activator.CreateInstance(type);
				o.name = name;
				return o;
			}
			return null;
		}

		public static Object Load(string path) { return Blank(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance) { return Blank(path, systemTypeInstance); }
		public static T Load<T>(string path) where T : Object { return (T)Blank(path, typeof(T)); }
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
		public static Object[] LoadAll(string path) { return new Object[0]; }
		public static ResourceRequest LoadAsync(string path) { return new ResourceRequest(Load(path)); }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Finish(); return op; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal ResourceRequest(Object asset) { this.asset = asset; Finish(); }
		public Object asset { get; private set; }
	}

	// A bundle downloaded by WWW.LoadFromCacheOrDownload: its assets are blank placeholders named by their path.
	public class AssetBundle : Object
	{
		internal readonly List<string> loadedNames = new List<string>();

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public Object LoadAsset(string name, Type type) { loadedNames.Add(name); return Resources.Blank(name, type); }
		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object[] LoadAllAssets() { return new Object[0]; }
		public string[] GetAllAssetNames() { return loadedNames.ToArray(); }
		public bool Contains(string name) { return true; }
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	// Keeps which url/version pairs were downloaded in this run.
	public static class Caching
	{
		private static readonly HashSet<string> cached = new HashSet<string>();

		public static bool ready { get { return true; } }
		public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
		public static long spaceOccupied { get; private set; }
		public static long spaceFree { get { return maximumAvailableDiskSpace - spaceOccupied; } }
		public static bool IsVersionCached(string url, int version) { return cached.Contains(version + " " + url); }
		public static bool MarkAsUsed(string url, int version) { return IsVersionCached(url, version); }
		public static bool CleanCache() { cached.Clear(); spaceOccupied = 0; return true; }
		internal static void Add(string url, int version, long size) { if (cached.Add(version + " " + url)) spaceOccupied += size; }
	}
}
