using System;
using UnityEngine;

/// <summary>
/// Panels subscribe to the back key only while enabled. Only the panel that SceneManager reports as
/// topmost reacts.
/// </summary>
public abstract class PanelBase : MonoBehaviour
{
	private string typeName;
	protected PanelType panelType;
	/// <summary>
	/// UINormalPanel의 타입이름 입니다.
	/// </summary>
	public string TypeName
	{
		get
		{
			if (string.IsNullOrEmpty(typeName))
			{
				typeName = this.GetType().Name;
			}
			return typeName;
		}
	}
	/// <summary>
	/// UINormalPanel의 타입을 가지고 있습니다.
	/// 자식에서 생성자에서
	/// panelType = PanelType.Normal과 같이 타입을
	/// 설정해줘야 합니다.
	/// </summary>
	public PanelType PanelType
	{
		get
		{
			return panelType;
		}
	}
	/// <summary>
	/// PanelBase를 상속받았다면 무조건 실행되어집니다. 상속받은 클래스에서 Override 한다면 상속받은 클래스
	/// 내용도 실행을 합니다.
	/// </summary>
	protected virtual void OnEnable()
	{
		// Overrides must call base so the subscription and the matching unsubscribe in OnDisable
		// stay paired.
		InputNotifier.Instance.BackKeyPressed += Instance_BackKeyPressed;
	}

	protected virtual void OnDisable()
	{
		InputNotifier.Instance.BackKeyPressed -= Instance_BackKeyPressed;
	}

	protected virtual void Instance_BackKeyPressed (object sender, EventArgs e)
	{
		if (SceneManager.Instance.IsTopPanel(this))
		{
            // Tutorial 중에는 Back Key를 눌러도 동작하지 않도록 수정합니다.
            if (TutorialManager.Instance.GetCurrentTutorialId() > 0
                || StoryManager.Instance.GetCurrentStoryId() > 0)
            {
                return;
            }

			OnBackButtonPressed();
		}
	}

	protected virtual void OnBackButtonPressed()
	{
		Hide();
	}

	public virtual void Show()
	{
		if (!isActiveAndEnabled)
		{
			gameObject.SetActive(true);
		}
		SceneManager.Instance.RegisterPanel(this);
	}

	public virtual void Hide()
	{
		// The close sound plays even when the panel is already hidden.
		SoundEffectManager.Instance.PlayClip( "sfx_click_closepopup", true );
		if (isActiveAndEnabled)
		{
			gameObject.SetActive(false);
		}
		// Unregistering runs even when the panel was already inactive, so Hide can be called more
		// than once.
		SceneManager.Instance.UnregisterPanel(this);
	}
}
