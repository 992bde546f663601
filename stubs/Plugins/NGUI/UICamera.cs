// Stand-in for NGUI's UICamera: the touch state that handlers read, and the entry the player uses to tap, drag and type on objects as UICamera would.
using System;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
	}

	/// <summary>The touch being handled; set while a tap, press or drag is sent.</summary>
	public static MouseOrTouch currentTouch;
	/// <summary>The camera of the UI that handles the current event.</summary>
	public static Camera currentCamera;
	/// <summary>The object under the last touch.</summary>
	public static GameObject hoveredObject;
	/// <summary>While true (set by the game during loading and transitions), taps and drags are ignored.</summary>
	public static bool BlockInteraction = false;

	static GameObject mRayHit;

	public bool allowMultiTouch = true;

	void Awake()
	{
		if (currentCamera == null) currentCamera = GetComponent<Camera>();
	}

	/// <summary>Takes a ray at a screen position. There is no screen here: the ray hits the object under the last touch.</summary>
	public static bool Raycast(Vector3 inPos)
	{
		mRayHit = hoveredObject != null && hoveredObject.activeInHierarchy ? hoveredObject : null;
		return mRayHit != null;
	}

	/// <summary>The object the last Raycast hit.</summary>
	public static GameObject GetRayHitObject()
	{
		return mRayHit;
	}

	/// <summary>Taps the object as a touch would: OnPress(true), OnPress(false), then OnClick (UIButton.onClick, UIEventTrigger.onClick, UIToggle and the game's own OnClick handlers all hear it). False when input is blocked, the object is inactive or its button is disabled; a cover shown over it takes the touch.</summary>
	public static bool Tap(GameObject go)
	{
		if (!Begin(ref go)) return false;
		try
		{
			Notify(go, "OnPress", true);
			Notify(go, "OnPress", false);
			Notify(go, "OnClick", null);
		}
		finally
		{
			currentTouch = null;
		}
		return true;
	}

	/// <summary>Drags the object by delta as a touch would: OnPress(true), OnDragStart, OnDrag(delta), OnDragEnd, OnPress(false);
	/// the touch ends over surface (the object dropped on), or over the object itself.</summary>
	public static bool Drag(GameObject go, Vector2 delta, GameObject surface = null)
	{
		if (!Begin(ref go)) return false;
		try
		{
			currentTouch.dragged = go;
			Notify(go, "OnPress", true);
			Notify(go, "OnDragStart", null);
			currentTouch.delta = delta;
			currentTouch.totalDelta = delta;
			currentTouch.pos += delta;
			Notify(go, "OnDrag", delta);
			hoveredObject = surface ?? go;
			Notify(go, "OnDragEnd", null);
			Notify(go, "OnPress", false);
		}
		finally
		{
			currentTouch = null;
		}
		return true;
	}

	/// <summary>Types text into the UIInput on the object and submits it, as the keyboard would.</summary>
	public static bool Type(GameObject go, string text)
	{
		UIInput input = go != null ? go.GetComponent<UIInput>() : null;
		if (input == null || !Begin(ref go)) return false;
		try
		{
			input.isSelected = true;
			input.value = text;
			input.Submit();
			input.isSelected = false;
		}
		finally
		{
			currentTouch = null;
		}
		return true;
	}

	static bool Begin(ref GameObject go)
	{
		if (go == null || BlockInteraction || !go.activeInHierarchy) return false;
		// A disabled button turns its object's collider off: no touch reaches the object.
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.colliderEnabled) return false;
		// nor an object whose collider the code turned off
		if (Array.Exists(go.GetComponents<Collider>(), c => !c.enabled)) return false;
		// NGUI's raycast gives the touch to the nearest collider: a cover (a child widget with a collider and no handler of its
		// own, drawn over the object while the code shows it) takes it, and the object beneath hears nothing
		foreach (Transform child in go.transform)
			if (child.gameObject.activeSelf && child.GetComponents<UIWidget>().Length > 0 && Array.Exists(child.GetComponents<Collider>(), c => c.enabled)
				&& !Array.Exists(child.GetComponents<MonoBehaviour>(), m => m.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null))
			{
				go = child.gameObject;
				break;
			}
		hoveredObject = go;
		currentTouch = new MouseOrTouch { current = go, pressed = go, pos = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f) };
		return true;
	}

	static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
