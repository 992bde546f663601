// Part of the SDK stand-ins (NPA, Tapjoy): runs their answers on the main thread, one frame after the call, as the SDKs' callbacks arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class SdkCallbacks : MonoBehaviour
{
	private static SdkCallbacks runner;
	private List<Action> pending = new List<Action>();

	internal static void Post(Action callback)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("SdkCallbacks");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<SdkCallbacks>();
		}
		runner.pending.Add(callback);
	}

	private void Update()
	{
		List<Action> callbacks = pending;
		pending = new List<Action>();
		foreach (Action callback in callbacks)
		{
			callback();
		}
	}
}
