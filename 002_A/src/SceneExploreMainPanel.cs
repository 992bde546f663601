/*
 * Registers itself with the scene manager as a full-screen panel on Awake; its enable, disable,
 * show and hide overrides do nothing.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;
using VALMEBEX.Core;

class SceneExploreMainPanel : PanelBase
{
	void Awake()
	{
		panelType = global::PanelType.FullScreen;
		SceneManager.Instance.RegisterPanel(this);
	}

	protected override void OnEnable()
	{
	}

	protected override void OnDisable()
	{
	}

	public override void Show()
	{
	}

	public override void Hide()
	{
	}
}
