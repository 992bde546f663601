/*
 * Full-screen league panel that registers with the scene manager on Awake; its show, hide, enable
 * and disable do nothing.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;

class SceneLeagueMainPanel : PanelBase {
	void Awake()
	{
		panelType = PanelType.FullScreen;
		SceneManager.Instance.RegisterPanel( this );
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
