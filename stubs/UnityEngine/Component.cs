// Part of the Unity engine stand-in: Component and Behaviour (a component's place on its GameObject, enabled state).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectRef;

		public GameObject gameObject { get { return gameObjectRef; } }
		public Transform transform { get { return gameObjectRef != null ? gameObjectRef.transform : null; } }
		public override string name { get { return gameObjectRef != null ? gameObjectRef.name : base.name; } set { if (gameObjectRef != null) gameObjectRef.name = value; else base.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		/// <summary>
		/// Any string is compared; Unity reports an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string t) { return gameObject.tag == t; }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { gameObject.GetComponents(results); }
		public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { gameObject.GetComponentsInChildren(includeInactive, results); }
		public void GetComponentsInChildren<T>(List<T> results) { gameObject.GetComponentsInChildren(results); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentsInChildren(type, includeInactive); }
		public Component GetComponentInParent(Type type) { return gameObject.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		private bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (gameObjectRef != null && !gameObjectRef.isAsset && gameObjectRef.activeInHierarchy) EngineLoop.EnabledChanged(this, value);
			}
		}
		public bool isActiveAndEnabled { get { return enabledFlag && gameObjectRef != null && gameObjectRef.activeInHierarchy; } }
	}
}
