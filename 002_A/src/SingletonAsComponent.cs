using UnityEngine;

/// <summary>
/// A component that exists once: the first use of _Instance finds it in the scene or creates it
/// on its own object, which survives scene loads. IsAlive turns false once it is destroyed, as at
/// quit, so listeners can skip it during teardown.
/// </summary>
public class SingletonAsComponent<T> : MonoBehaviour where T : SingletonAsComponent<T>
{
	private static T __Instance;

	private bool _alive = true;

	protected static T _Instance
	{
		get
		{
			if (__Instance == null)
			{
				T[] managers = Object.FindObjectsOfType<T>();
				if (managers != null && managers.Length > 0)
				{
					__Instance = managers[0];
					for (int i = 1; i < managers.Length; i++)
					{
						Destroy(managers[i].gameObject);
					}
					return __Instance;
				}

				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				__Instance = go.AddComponent<T>();
			}
			return __Instance;
		}
	}

	public static bool IsAlive
	{
		get
		{
			if (__Instance == null)
				return false;
			return __Instance._alive;
		}
	}

	private void OnDestroy()
	{
		_alive = false;
	}

	private void OnApplicationQuit()
	{
		_alive = false;
	}
}
