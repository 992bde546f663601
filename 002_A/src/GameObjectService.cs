/*
 * Static helpers for Unity GameObjects: a coroutine that activates an object after a delay,
 * get-or-add for a component or child component, parenting with a reset local transform, recursive
 * layer assignment, and liveness checks that rely on Unity's overloaded equality so destroyed
 * objects count as null.
 */
using System.Collections;
using UnityEngine;

public static class GameObjectService
{
	public static IEnumerator SetActiveGameObject(GameObject go, float delay)
	{
		// The coroutine must be run with StartCoroutine, and the object stays inactive until the
		// delay in scaled seconds has passed.
		yield return new WaitForSeconds(delay);
		go.SetActive(true);
		yield return true;
	}

	public static T TryAddComponent<T>(GameObject go) where T : Component
	{
		T val = go.GetComponent<T>();
		if (val == null)
		{
			val = go.AddComponent<T>();
		}
		return val;
	}

	public static T TryAddChild<T>(GameObject parent) where T : Component
	{
		// GetComponentInChildren also checks the parent itself and by default skips inactive
		// children, so a component on an inactive child is missed and a new child is created.
		T val = parent.GetComponentInChildren<T>();
		if (val == null)
		{
			GameObject gameObject = new GameObject();
			val = gameObject.AddComponent<T>();
			gameObject.name = val.GetType().ToString();
			gameObject.transform.SetParent(parent.transform);
		}
		return val;
	}

	public static void AddChildInstance(GameObject parent, GameObject childInstance)
	{
		if (!(parent == null) && !(childInstance == null))
		{
			Transform transform = childInstance.transform;
			transform.parent = parent.transform;
			// The local transform is reset after parenting so the child sits at the parent's
			// origin; only the child's own layer is copied, not its descendants'.
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
			childInstance.layer = parent.layer;
		}
	}

	public static void SetLayerRecursively(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform transform in go.transform)
		{
			SetLayerRecursively(transform.gameObject, layer);
		}
	}

	public static bool IsComponentNotNull<T>(T comp) where T : Component
	{
		// Checking gameObject as well treats a component whose object was destroyed as null.
		return comp != null && comp.gameObject != null;
	}

	public static bool IsComponentNull<T>(T comp) where T : Component
	{
		return !GameObjectService.IsComponentNotNull(comp);
	}

	public static bool IsComponenetUpdatable<T>(T comp) where T : Component
	{
		return GameObjectService.IsComponentNotNull(comp) && comp.gameObject.activeSelf;
	}
}
