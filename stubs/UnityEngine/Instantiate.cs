// Part of the Unity engine stand-in: Object.Instantiate (copies an object tree with its components).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Copies a GameObject tree for Object.Instantiate: it clones the objects and components first,
	/// then copies fields with references into the tree remapped, then parents, places and
	/// activates the copy.
	/// </summary>
	internal static class Instantiator
	{
		// Copies the tree of original's GameObject: new objects and components (their constructors run, then the
		// serialized fields are copied; references into the copied tree point at the copies). Awake/OnEnable run
		// when the copy is active.
		internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcRoot == null)
			{
				Object copy = original.CloneFields();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneObject(srcRoot, map, pairs);
			root.name = srcRoot.name + "(Clone)";
			root.activeSelfFlag = false;
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			if (parent != null) root.transform.SetParent(parent, false);
			if (place)
			{
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			root.SetActive(srcRoot.activeSelfFlag);
			return map[original];
		}

		private static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name, false);
			go.isPlaceholder = src.isPlaceholder;
			go.activeSelfFlag = src.activeSelfFlag;
			go.layer = src.layer;
			go.tag = src.tag;
			EngineLoop.Register(go);
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObjectRef = go;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = CloneObject(child.gameObject, map, pairs);
				cc.transform.parentRef = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Behaviour sb = src as Behaviour;
			if (sb != null) ((Behaviour)dst).enabled = sb.enabled;
			IEnumerable<FieldInfo> fields = src.GetType().Assembly == typeof(Object).Assembly ? EngineFields(src.GetType()) : EngineLoop.SerializedFields(src.GetType());
			foreach (FieldInfo f in fields)
			{
				if (!Copyable(f.FieldType)) continue;
				f.SetValue(dst, Remap(f.GetValue(src), map));
			}
		}

		// the state of the engine's own components (Animator, AudioSource...) is copied whole
		private static IEnumerable<FieldInfo> EngineFields(Type type)
		{
			for (Type t = type; t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		private static bool Copyable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return true;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(typeof(IDictionary).IsAssignableFrom(t));
		}

		[ThreadStatic] private static int remapDepth;

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array a = value as Array;
			if (a != null)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// a serializable class held in a field (NGUI's EventDelegate) is copied too, as Unity serializes it: its
			// reference to a component of the copied tree (a button's handler on the prefab) points at the copy
			Type type = value != null ? value.GetType() : null;
			// Nested serializable objects are copied here with all their instance fields, private
			// ones too, down to depth 7, while Unity copies only serialized fields, with a depth
			// limit of 10.
			if (type != null && type.IsClass && type != typeof(string) && type.Assembly != typeof(object).Assembly && Copyable(type) && remapDepth < 7)
			{
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				remapDepth++;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Copyable(f.FieldType)) f.SetValue(copy, Remap(f.GetValue(value), map));
				remapDepth--;
				return copy;
			}
			// A null serializable-class field stays null here, where Unity's serializer gives the
			// copy a new instance.
			return value;
		}
	}
}
