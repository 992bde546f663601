// Part of the Unity engine stand-in: GameObject (components, active state, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public enum PrimitiveType
	{
		Sphere = 0,
		Capsule = 1,
		Cylinder = 2,
		Cube = 3,
		Plane = 4,
		Quad = 5
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		// a stand-in for an object that a scene or prefab file would have held (see EngineLoop)
		internal bool isPlaceholder;
		// a prefab or loaded asset: not in the scene, no life cycle
		internal bool isAsset;
		internal bool dontDestroyOnLoad;
		private Transform transformComponent;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			EngineLoop.Register(this);
			if (components != null)
				foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			transformComponent = new Transform();
			transformComponent.gameObjectRef = this;
			this.components.Add(transformComponent);
		}

		public Transform transform { get { return transformComponent; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept; Unity reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool CompareTag(string t) { return tag == t; }
		public bool isStatic { get; set; }

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformComponent; t != null; t = t.parentRef)
					if (!t.gameObject.activeSelfFlag) return false;
				return !destroyed;
			}
		}
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool before = activeInHierarchy;
			activeSelfFlag = value;
			bool after = activeInHierarchy;
			if (before != after && !isAsset) EngineLoop.ActivationChanged(this, after);
		}
		[Obsolete] public void SetActiveRecursively(bool state) { SetActive(state); foreach (Transform c in transform) c.gameObject.SetActiveRecursively(state); }

		public Component AddComponent(Type componentType) { return EngineLoop.AddComponent(this, componentType, true); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			// a scene's UI panels (the children of its "UI Root") hold no camera: only its camera objects do
			if (type == typeof(Camera) && transformComponent.parentRef != null && transformComponent.parentRef.gameObject.name == "UI Root"
				&& name.IndexOf("cam", StringComparison.OrdinalIgnoreCase) < 0)
				return null;
			// A missing component gives null in Unity, but a placeholder object gets one added on
			// request, unless PlaceholderHolds returns false or OtherSceneClass returns true.
			if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !destroyed && (EngineLoop.PlaceholderHolds == null || EngineLoop.PlaceholderHolds(type))
				&& !EngineLoop.OtherSceneClass(this, type))
				return EngineLoop.AddComponent(this, type, true);
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type);
		}
		public Component[] GetComponents(Type type) { return components.Where(type.IsInstanceOfType).ToArray(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(components.OfType<T>()); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (GameObject go in transform.SelfAndDescendants(includeInactive))
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) return c;
			// a placeholder stands for an object whose children would have held it
			return isPlaceholder ? GetComponent(type) : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return transform.SelfAndDescendants(includeInactive).SelectMany(go => go.components).Where(type.IsInstanceOfType).ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.SelfAndDescendants(includeInactive).SelectMany(go => go.components).OfType<T>().ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parentRef)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components)
					if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			for (Transform t = transform; t != null; t = t.parentRef)
				if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.components.OfType<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineLoop.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (Transform t = transform; t != null; t = t.parentRef) any |= EngineLoop.Send(t.gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject go in transform.SelfAndDescendants(false).ToList()) any |= EngineLoop.Send(go, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) { return EngineLoop.Find(name); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// Any tag is accepted, and an unknown one gives null; Unity throws for a tag that is
			// not defined.
			return EngineLoop.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.SceneObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// Unity also gives the object the shape's mesh and a matching collider; this stub adds
			// only a MeshFilter and a MeshRenderer.
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			return go;
		}
	}
}
