/*
 * Lazily created singleton that tracks the current BackgroundSetting and the live background
 * object, destroying the old background hierarchy whenever a different one is set.
 */
using UnityEngine;
using System;

public class BackgroundManager {
	private static BackgroundManager _backgroundManager = null;
	/// <summary>
	/// Weak, so GetCurrent can return null once the setting has been garbage collected.
	/// </summary>
	private WeakReference currentSetting;
	private GameObject _currentBackground ;

	public static BackgroundManager Instance {
		get {
			if(_backgroundManager == null)
				_backgroundManager = new BackgroundManager();
			return _backgroundManager;
		}
	}
	
	public void SetCurrent(Background.Lighting.BackgroundSetting bs) {
		if(bs != null) {
			currentSetting = new WeakReference(bs);
		}else {
			currentSetting = null;
		}
	}
	
	public Background.Lighting.BackgroundSetting GetCurrent() {
		if(currentSetting != null) {
			return ((Background.Lighting.BackgroundSetting)currentSetting.Target);
		}else {
			return null;
		}
	}
	
	public void SetBackground(GameObject go) {
		if(_currentBackground != null) {
			// Setting the same object again returns early instead of destroying it; passing null
			// destroys the current one.
			if(go == _currentBackground)
				return;
			
			DestroyGameObjectAndItsDescendants(_currentBackground);
		}
		
		_currentBackground = go;
	}
	
	private static void DestroyGameObjectAndItsDescendants (GameObject go) {
		foreach(Transform child in go.transform) {
			DestroyGameObjectAndItsDescendants(child.gameObject);
		}
		// Destroy is deferred to the end of the frame in play mode; in edit mode DestroyImmediate
		// is used.
		if(Application.isPlaying) {
			GameObject.Destroy(go);
			go = null;
		}
		else {
			GameObject.DestroyImmediate(go);
			go = null;
		}
	}
}
