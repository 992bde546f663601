/*
 * Raises BackKeyPressed when the Escape key, which Unity reports for the Android back button, is
 * released, unless a tutorial is running. Polling is turned on at Start only on Android, though
 * Enable and Disable can change that at any time.
 */
using System;
using UnityEngine;

class InputNotifier : SingletonAsComponent<InputNotifier>
{
	public static InputNotifier Instance
	{
		get
		{
			return _Instance as InputNotifier;
		}
	}
	/// <summary>
	/// 모바일 버튼을 누를때 발생하는 이벤트
	/// </summary>
	public event EventHandler<EventArgs> BackKeyPressed;
	protected void OnBackKeyPressed(EventArgs args)
	{
		// Copying the delegate first keeps the null check and the call on the same handler list
		// even if a handler unsubscribes in between.
		EventHandler<EventArgs> handler = BackKeyPressed;
		if (handler != null)
		{
			handler( this, args );
		}
	}
	private void Start()
	{
		IsEnabled = true;
		if (Application.platform != RuntimePlatform.Android)
		{
			IsEnabled = false;
		}
		else
		{
			IsEnabled = true;
		}
	}
	private void Update()
	{
		if (IsEnabled == false)
		{
			return;
		}
		// Input Back key 처리합니다.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
            // Tutorial 중에는 Back Key를 눌러도 동작하지 않도록 수정합니다.
            if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
            {
                return;
            }

			OnBackKeyPressed(null);
		}
	}

	public bool IsEnabled
	{
		get;
		private set;
	}

	public void Enable()
	{
		IsEnabled = true;
	}

	public void Disable()
	{
		IsEnabled = false;
	}
}
