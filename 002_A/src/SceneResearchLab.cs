/*
 * Drives the research lab scene. On init it shows the top account panel, hides the level-up panel
 * and refreshes the currency-dependent UI. It then loads the 3D lab background if none is
 * assigned, fits the 3D camera viewport, and resumes or starts a tutorial. Between Awake and
 * OnDestroy it listens to three message types. A show-level-up message records the selected
 * research type and opens the panel, and a later level-up message uses that stored type to trigger
 * the animation.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;

public class SceneResearchLab : SceneBase {

	[SerializeField]
	private ResearchLab_ObjectUIRoot ObjectUIRoot;
	
	[SerializeField]
	private ResearchLabEnergyUpdater EnergyUpdater;
	[SerializeField]
	private ResearchLevelUpPanel Panel_ResearchLevelup;

	[SerializeField]
	private SceneResearchBackground Background;

	[SerializeField]
	private UILabel RuneTitleLabel;

	private float lastUpdate;
	// 현재 선택된 연구소 타입
	private GamePlayerResearchLab.ResearchType SelectedType;

	[SerializeField]
	private string ResearchLabBackgroundPrefPath = "Prefab/laboratory/laboratory";

	void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(ResearchShowLevelUpMessage), HandleResearchShowLevelUpMessage);
		MessagingSystem.Instance.AttachListener(typeof(UserInfoChangedMessage), HandleUserInfoChangedMessage);
		MessagingSystem.Instance.AttachListener(typeof(ResearchLevelUpMessage), HandleResearchLevelUpMessage);
	}

	void OnDestroy()
	{
		// Detaching happens only while the messaging singleton still reports itself alive.
		if(SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(ResearchShowLevelUpMessage), HandleResearchShowLevelUpMessage);
			MessagingSystem.Instance.DetachListener(typeof(UserInfoChangedMessage), HandleUserInfoChangedMessage);
			MessagingSystem.Instance.DetachListener(typeof(ResearchLevelUpMessage), HandleResearchLevelUpMessage);
		}
	}

	protected override void InitScene()
	{
		base.InitScene();
		CommonUIManager.Instance.ShowTopAccountPanel();

		// 레벨업 창 초기화
		if(Panel_ResearchLevelup) {
			Panel_ResearchLevelup.gameObject.SetActive(false);
		}

		RefreshAccount();
		InitBackground();
		// Must run after InitBackground, because the camera is found by the name Unity gives the
		// instantiated lab prefab's clone.
		Init3DCameraViewport();

		// A tutorial already in progress takes priority over starting a newly matched one; ids of
		// zero or below mean there is none.
		if(TutorialManager.Instance.GetCurrentTutorialId() > 0)
		{
			TutorialManager.Instance.ProcessTutorial();
		}
		else if(TutorialManager.Instance.GetMatchedTutorialId() > 0)
		{
			TutorialManager.Instance.StartTutorial(TutorialManager.Instance.GetMatchedTutorialId());
		}
	}

	// 실험실 3D 카메라 뷰포트 초기화
	private void Init3DCameraViewport()
	{
		// Only screens at 16:9 or taller qualify. For example, 1440x1080 gives 1036800 / 1382400 =
		// 0.75, so screenHeight = 960 and the rect is y = 120/960 = 0.125, height 720/960 = 0.75:
		// a centred 16:9 band. An exact 16:9 screen yields the full rect.
		if((float)(720 * Screen.width) / (float)(1280 * Screen.height) <= 1f)
		{
			int screenHeight = Screen.height * 1280 / Screen.width;

			Camera camera3D = GameObject.Find( "laboratory(Clone)/MainCamera" ).GetComponent<Camera>();
			camera3D.rect = new Rect(0.0f, (float)((screenHeight-720)/2)/screenHeight, 1.0f, (float)720/screenHeight);
		}
	}

	private bool HandleResearchShowLevelUpMessage(BaseMessage msg){
		ResearchShowLevelUpMessage message = msg as ResearchShowLevelUpMessage;
		if(message != null)
		{
			SelectedType = message.ResearchType;
			ShowResearchLevelUp(message.ResearchType);
			return true;
		}
		return false;
	}
	
	// 재화가 변경됬을떄 관련 정보를 갱신시킨다.
	private bool HandleUserInfoChangedMessage(BaseMessage msg) {
		var message = msg as UserInfoChangedMessage;
		if(message!=null)
		{
			RefreshAccount();
			return true;
		}
		return false;
	}
	
	private bool HandleResearchLevelUpMessage(BaseMessage msg){
		ResearchLevelUpMessage message = msg as ResearchLevelUpMessage;
		if(message != null)
		{
			// Uses SelectedType from the earlier show message, because this message's own contents
			// are not read.
			MessagingSystem.Instance.TriggerMessage(new PlayResearchLevelUpAnimationMessage(SelectedType));
		}		
		return true;	
	}
	
	// 업그레이드 창 활성화
	private void ShowResearchLevelUp(GamePlayerResearchLab.ResearchType type) {
		if(Panel_ResearchLevelup) {
			Panel_ResearchLevelup.SetResearchLevelup(type);
		}
	}
		
	private void RefreshAccount() {
		if(ObjectUIRoot) {
			ObjectUIRoot.Refresh();
		}
		
		if(EnergyUpdater) {
			EnergyUpdater.RefreshEnergyResearch();
		}
		
		// The level-up panel is refreshed only while it is active in the hierarchy; a hidden panel
		// is left alone.
		if(Panel_ResearchLevelup && Panel_ResearchLevelup.gameObject.activeInHierarchy) {
			Panel_ResearchLevelup.RefreshResearchLevelup();
		}
	}
	
	public void MsgClicked()
	{
		// The name of the NGUI object under the current touch decides which action MsgHandler
		// takes.
		string clickedObjectName = UICamera.currentTouch.current.name;
		MsgHandler(UICamera.currentTouch.current, clickedObjectName);
	}
	
	private void MsgHandler(GameObject sender, string msg)
	{
		// Only Btn_Back is handled; any other name is ignored.
		if( msg == "Btn_Back" )
		{
			SoundEffectManager.Instance.PlayClip("sfx_click_back");
			SceneManager.Instance.ChangeScene( "SceneMain", false );
		}
	}
	
	private void InitBackground()
	{
		// An inspector-assigned background skips loading. If the prefab fails to load, Background
		// stays null and ObjectUIRoot is given nothing.
		if (null != Background)
		{
			return;
		}

		var backgroundPrefab = ResourceWrapper.Load<GameObject>(this.ResearchLabBackgroundPrefPath) as GameObject;
		if (null != backgroundPrefab)
		{
			var background = GameObject.Instantiate(backgroundPrefab) as GameObject;
			this.Background = background.GetComponent<SceneResearchBackground>();
			if (null != this.ObjectUIRoot)
			{
				this.ObjectUIRoot.SetSceneBackground(this.Background);
			}
		}
	}
}
