/*
 * Runs the options panel: it shows stored settings as pairs of on/off GameObjects and writes the
 * player's changes back. Push, FPS, kill-effect and resolution settings are kept in the player's
 * client string data as "1" or "0"; quality, cartoon rendering and both volumes are kept in
 * PlayerPrefs. OnEnable refreshes every group, while a ShowPushStatusMessage refreshes only the
 * push toggles; that listener is attached in Awake and removed in OnDestroy. Toggle handlers use
 * GetToggleOn to learn which side was touched, then update both storage and the visible pair.
 * MsgClicked sends the remaining buttons to popups, scenes, and platform login or billing calls.
 */
using System;
using System.Globalization;
using UnityEngine;

public class SceneOption : PanelBase
{
	[SerializeField]
	private GameObject Panel_Dev;

	[SerializeField]
	private GameObject ButtonCoupon;

	[SerializeField]
	private GameObject ButtonLogout;

	[SerializeField]
	private GameObject ButtonMigration;

	public GameObject Toggle_Server_Push_On;

	public GameObject Toggle_Server_Push_Off;

	public GameObject Toggle_Night_Push_On;

	public GameObject Toggle_Night_Push_Off;

	public GameObject Toggle_Conquest_Push_On;

	public GameObject Toggle_Conquest_Push_Off;

	public GameObject Toggle_Energy_Push_On;

	public GameObject Toggle_Energy_Push_Off;

	public GameObject Toggle_Research_Push_On;

	public GameObject Toggle_Research_Push_Off;

	public GameObject Toggle_FPS_60;

	public GameObject Toggle_FPS_30;

	public GameObject Toggle_Kill_Effect_On;

	public GameObject Toggle_Kill_Effect_Off;

	public GameObject Toggle_Quality_Low;

	public GameObject Toggle_Quality_High;

	public GameObject Toggle_CartoonRender_Off;

	public GameObject Toggle_CartoonRender_On;

	public GameObject Group_Resolution;

	public GameObject Toggle_Resolution_Normal;

	public GameObject Toggle_Resolution_High;

	public UISlider VolumeSlider;

	public UISlider VolumeSlider_BGM;

	private void Awake()
	{
		// Paired with the DetachListener in OnDestroy, and both use the same method group, so the
		// handler added here is the one removed.
		MessagingSystem.Instance.AttachListener(typeof(ShowPushStatusMessage), HandleShowPushStatusMessage);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// The developer panel is shown only when CommunicationManager reports Develop.
		this.Panel_Dev.SetActive(CommunicationManager.Instance.Develop);
		this.ShowPushStatus();
		this.SetToggleButton();
		this.SetVolume();
		this.SetBGMVolume();
		// Guest logins see the migration button in place of logout; every other platform sees
		// logout.
		bool flag = NPAManager.Instance.loginPlatform == NPAManager.LoginPlatform.Guest;
		this.ButtonLogout.SetActive(!flag);
		this.ButtonMigration.SetActive(flag);
	}

	private void OnDestroy()
	{
		MessagingSystem.Instance.DetachListener(typeof(ShowPushStatusMessage), HandleShowPushStatusMessage);
	}

	private bool HandleShowPushStatusMessage(BaseMessage msg)
	{
		this.ShowPushStatus();
		return true;
	}

	public void ShowPushStatus()
	{
		string clientStringData = GamePlayer.Instance.GetClientStringData("option_server_push");
		// Server push and conquest push count an empty value as on, so both start on. Night,
		// energy and research push are on only when stored as "1".
		bool onOff = clientStringData == string.Empty || clientStringData == "1";
		this.SetButtonOnOff(this.Toggle_Server_Push_On, this.Toggle_Server_Push_Off, onOff);
		string clientStringData2 = GamePlayer.Instance.GetClientStringData("option_push_night");
		bool onOff2 = clientStringData2 == "1";
		this.SetButtonOnOff(this.Toggle_Night_Push_On, this.Toggle_Night_Push_Off, onOff2);
		string clientStringData3 = GamePlayer.Instance.GetClientStringData("option_push_conquest");
		bool onOff3 = clientStringData3 == string.Empty || clientStringData3 == "1";
		this.SetButtonOnOff(this.Toggle_Conquest_Push_On, this.Toggle_Conquest_Push_Off, onOff3);
		string clientStringData4 = GamePlayer.Instance.GetClientStringData("option_push_energy");
		bool onOff4 = clientStringData4 == "1";
		this.SetButtonOnOff(this.Toggle_Energy_Push_On, this.Toggle_Energy_Push_Off, onOff4);
		string clientStringData5 = GamePlayer.Instance.GetClientStringData("option_push_research");
		bool onOff5 = clientStringData5 == "1";
		this.SetButtonOnOff(this.Toggle_Research_Push_On, this.Toggle_Research_Push_Off, onOff5);
	}

	private void SetToggleButton()
	{
		string clientStringData = GamePlayer.Instance.GetClientStringData("option_fps");
		bool onOff = clientStringData == string.Empty || clientStringData == "1";
		// The 30 FPS object is the "on" side of this pair, so an empty value or "1" shows 30 FPS
		// as selected, matching OnToggleFPS.
		this.SetButtonOnOff(this.Toggle_FPS_30, this.Toggle_FPS_60, onOff);
		string clientStringData2 = GamePlayer.Instance.GetClientStringData("option_kill_effect");
		bool onOff2 = clientStringData2 == "1";
		this.SetButtonOnOff(this.Toggle_Kill_Effect_On, this.Toggle_Kill_Effect_Off, onOff2);
		// Quality defaults to 1, so the Low object is shown only when 0 is stored.
		int @int = PlayerPrefs.GetInt("option_quality", 1);
		this.SetButtonOnOff(this.Toggle_Quality_Low, this.Toggle_Quality_High, @int == 0);
		// Cartoon rendering defaults to 1, so it shows as on unless 0 is stored.
		int int2 = PlayerPrefs.GetInt("option_cartoonrender", 1);
		this.SetButtonOnOff(this.Toggle_CartoonRender_On, this.Toggle_CartoonRender_Off, int2 != 0);
		// The resolution choice appears only when the screen is wider than 1280 pixels. At exactly
		// 1280 the group is hidden.
		if (Screen.width > 1280)
		{
			this.Group_Resolution.SetActive(true);
			string clientStringData3 = GamePlayer.Instance.GetClientStringData("option_resolution");
			bool onOff3 = clientStringData3 == "1";
			this.SetButtonOnOff(this.Toggle_Resolution_Normal, this.Toggle_Resolution_High, onOff3);
		}
		else
		{
			this.Group_Resolution.SetActive(false);
		}
	}

	private void SetVolume()
	{
		if (this.VolumeSlider == null)
		{
			return;
		}
		// Once the PlayerPrefs key exists, it is used. The client data value "volume" only fills
		// it in when the key is missing.
		if (!PlayerPrefs.HasKey("volume_sound"))
		{
			string clientStringData = GamePlayer.Instance.GetClientStringData("volume");
			string key = "volume_sound";
			float value;
			// A value that does not parse as an invariant-culture float falls back to the effect volume.
			if (string.IsNullOrEmpty(clientStringData) || !float.TryParse(clientStringData, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				value = SoundEffectManager.Instance.Volume;
			}
			PlayerPrefs.SetFloat(key, value);
		}
		// Reads back the value that was just seeded or stored earlier by OnVolumeChange.
		this.VolumeSlider.value = PlayerPrefs.GetFloat("volume_sound");
	}

	private void SetBGMVolume()
	{
		if (this.VolumeSlider_BGM == null)
		{
			return;
		}
		if (!PlayerPrefs.HasKey("volume_bgm"))
		{
			string clientStringData = GamePlayer.Instance.GetClientStringData("volume_bgm");
			string key = "volume_bgm";
			float value;
			if (string.IsNullOrEmpty(clientStringData) || !float.TryParse(clientStringData, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				// Falls back to the effect volume, not a BGM volume, when no stored BGM value
				// exists or it does not parse.
				value = SoundEffectManager.Instance.Volume;
			}
			PlayerPrefs.SetFloat(key, value);
		}
		this.VolumeSlider_BGM.value = PlayerPrefs.GetFloat("volume_bgm");
	}

	public void OnVolumeChange()
	{
		if (this.VolumeSlider == null)
		{
			return;
		}
		// Applied to SoundEffectManager at once and saved to PlayerPrefs, so SetVolume shows the
		// same value the next time the panel opens.
		SoundEffectManager.Instance.Volume = this.VolumeSlider.value;
		PlayerPrefs.SetFloat("volume_sound", this.VolumeSlider.value);
	}

	public void OnBGMVolumeChange()
	{
		if (this.VolumeSlider_BGM == null)
		{
			return;
		}
		SoundEffectManager.Instance.Volume_BGM = this.VolumeSlider_BGM.value;
		PlayerPrefs.SetFloat("volume_bgm", this.VolumeSlider_BGM.value);
		// Called after Volume_BGM has been set, so ChangeBGMVolume works with the new value.
		SoundEffectManager.Instance.ChangeBGMVolume();
	}

	public void MsgClicked()
	{
		if (UICamera.currentTouch.current == null)
		{
			return;
		}
		string name = UICamera.currentTouch.current.name;
		// Names not listed here are ignored.
		switch (name)
		{
		case "Button_Coupon":
			SceneManager.Instance.ShowPopup<PanelBase>(PopupType.Coupon, delegate(PanelBase popup)
			{
				popup.Show();
			}, false);
			break;
		case "Button_Simulator":
			SceneManager.Instance.ChangeScene("SceneBattleSimulator", false);
			break;
		case "Button_CustomerService":
			SceneManager.Instance.ShowPopup<PanelBase>(PopupType.CustomerService, delegate(PanelBase popup)
			{
				popup.Show();
			}, false);
			break;
		case "Button_Logout":
			// LoginService.LogoutGameAndNPA runs only if the player confirms the popup.
			SceneManager.Instance.ShowOkCancelPopup(26004, new EventDelegate(new EventDelegate.Callback(LoginService.LogoutGameAndNPA)), null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null, false, false);
			break;
		case "Button_Migration":
			NPAManager.Instance.Login();
			break;
		case "Button_IAPRestore":
			NPAManager.Instance.RestoreBilling();
			break;
		case "Button_GameQuit":
			// The AccountUnregister popup opens only after the player confirms quitting.
			SceneManager.Instance.ShowOkCancelPopup(26000, new EventDelegate(new EventDelegate.Callback(this.ConfirmGameQuit)), null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null, false, false);
			break;
		case "Button_Test":
			SceneManager.Instance.ShowPopup<PanelBase>(PopupType.Cheat, delegate(PanelBase popup)
			{
				popup.Show();
			}, false);
			break;
		case "Button_RaidDemo":
			SceneManager.Instance.ShowRaidDemo(true);
			break;
		case "Button_Language":
			SceneManager.Instance.ShowLanguageSelect(true);
			break;
		}
	}

	public void OnToggleServerPush()
	{
		// Turning on takes effect at once. Turning off asks first, and a missing touch also counts
		// as off, so it goes to the confirmation too.
		bool toggleOn = this.GetToggleOn();
		if (toggleOn)
		{
			this.SetServerPush(true);
		}
		else
		{
			// If the player confirms, push is turned off; if they cancel, it is turned back on.
			SceneManager.Instance.ShowOkCancelPopup(26003, new EventDelegate(new EventDelegate.Callback(this.ConfirmServerPushOff)), new EventDelegate(new EventDelegate.Callback(this.CancelServerPushOff)), null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null, false, false);
		}
	}

	public void ConfirmServerPushOff()
	{
		this.SetServerPush(false);
	}

	public void CancelServerPushOff()
	{
		// Cancelling writes on again to storage, the platform and the toggles, undoing whatever
		// the tap changed on screen.
		this.SetServerPush(true);
	}

	private void SetServerPush(bool bOn)
	{
		// The stored value, the platform push setting and the toggle pair are updated together.
		this.SetClientStringDatatOption("option_server_push", bOn);
		NPAManager.Instance.SetServerPush(bOn);
		this.SetButtonOnOff(this.Toggle_Server_Push_On, this.Toggle_Server_Push_Off, bOn);
	}

	public void OnTogglePushConquest()
	{
		bool toggleOn = this.GetToggleOn();
		if (toggleOn)
		{
			// Writes the same "1" or "0" strings that ShowPushStatus reads back.
			GamePlayer.Instance.SetClientStringData("option_push_conquest", "1", true);
		}
		else
		{
			GamePlayer.Instance.SetClientStringData("option_push_conquest", "0", true);
		}
		this.SetButtonOnOff(this.Toggle_Conquest_Push_On, this.Toggle_Conquest_Push_Off, toggleOn);
	}

	public void OnTogglePushEnergy()
	{
		bool toggleOn = this.GetToggleOn();
		if (toggleOn)
		{
			GamePlayer.Instance.SetClientStringData("option_push_energy", "1", true);
		}
		else
		{
			GamePlayer.Instance.SetClientStringData("option_push_energy", "0", true);
		}
		this.SetButtonOnOff(this.Toggle_Energy_Push_On, this.Toggle_Energy_Push_Off, toggleOn);
	}

	public void OnTogglePushResearch()
	{
		bool toggleOn = this.GetToggleOn();
		if (toggleOn)
		{
			this.SetClientStringDatatOption("option_push_research", true);
		}
		else
		{
			this.SetClientStringDatatOption("option_push_research", false);
		}
		this.SetButtonOnOff(this.Toggle_Research_Push_On, this.Toggle_Research_Push_Off, toggleOn);
	}

	public void OnTogglePushNight()
	{
		bool toggleOn = this.GetToggleOn();
		if (toggleOn)
		{
			this.SetClientStringDatatOption("option_push_night", true);
		}
		else
		{
			this.SetClientStringDatatOption("option_push_night", false);
		}
		this.SetButtonOnOff(this.Toggle_Night_Push_On, this.Toggle_Night_Push_Off, toggleOn);
	}

	public void OnToggleFPS()
	{
		bool toggleOn = this.GetToggleOn();
		if (toggleOn)
		{
			this.SetClientStringDatatOption("option_fps", true);
			// Toggle on means 30 frames per second and off means 60; the stored "1" or "0" follows
			// the same mapping.
			Application.targetFrameRate = 30;
		}
		else
		{
			this.SetClientStringDatatOption("option_fps", false);
			Application.targetFrameRate = 60;
		}
		this.SetButtonOnOff(this.Toggle_FPS_30, this.Toggle_FPS_60, toggleOn);
	}

	public void OnToggleKillEffect()
	{
		bool flag = this.GetToggleOn();
		if (flag)
		{
			this.SetClientStringDatatOption("option_kill_effect", true);
		}
		else
		{
			flag = false;
			this.SetClientStringDatatOption("option_kill_effect", false);
		}
		this.SetButtonOnOff(this.Toggle_Kill_Effect_On, this.Toggle_Kill_Effect_Off, flag);
	}

	public void OnToggleQuality()
	{
		bool flag = this.GetToggleOn();
		if (flag)
		{
			// Quality on means Low and is stored as 0, the reverse of the usual 1-for-on.
			PlayerPrefs.SetInt("option_quality", 0);
			QualityManager.Instance.ChangeQuality(QualityManager.QualityMode.Low);
		}
		else
		{
			flag = false;
			PlayerPrefs.SetInt("option_quality", 1);
			QualityManager.Instance.ChangeQuality(QualityManager.QualityMode.High);
		}
		this.SetButtonOnOff(this.Toggle_Quality_Low, this.Toggle_Quality_High, flag);
	}

	public void OnToggleCartoonRender()
	{
		bool toggleOn = this.GetToggleOn();
		if (toggleOn)
		{
			PlayerPrefs.SetInt("option_cartoonrender", 1);
			// Cartoon rendering on stores 1 and switches QualityManager to Low; off stores 0 and
			// switches to High.
			QualityManager.Instance.ChangeQuality(QualityManager.QualityMode.Low);
		}
		else
		{
			PlayerPrefs.SetInt("option_cartoonrender", 0);
			QualityManager.Instance.ChangeQuality(QualityManager.QualityMode.High);
		}
		this.SetButtonOnOff(this.Toggle_CartoonRender_On, this.Toggle_CartoonRender_Off, toggleOn);
	}

	public void OnToggleResolution()
	{
		string clientStringData = GamePlayer.Instance.GetClientStringData("option_resolution");
		// flag is the resolution setting stored now. The value is written and notice 26002 is
		// shown only when the choice changes; tapping on while "1" is already stored only
		// refreshes the toggles.
		bool flag = !string.IsNullOrEmpty(clientStringData) && clientStringData.Equals("1");
		bool toggleOn = this.GetToggleOn();
		if (toggleOn)
		{
			if (!flag)
			{
				this.SetClientStringDatatOption("option_resolution", true);
				SceneManager.Instance.ShowConfirmPopup(26002, string.Empty, string.Empty, null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null);
			}
		}
		else if (flag)
		{
			this.SetClientStringDatatOption("option_resolution", false);
			SceneManager.Instance.ShowConfirmPopup(26002, string.Empty, string.Empty, null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null);
		}
		this.SetButtonOnOff(this.Toggle_Resolution_Normal, this.Toggle_Resolution_High, toggleOn);
	}

	/// <summary>
	/// True only when the touched object is named Button_On; with no current touch the result is
	/// false.
	/// </summary>
	private bool GetToggleOn()
	{
		if (UICamera.currentTouch.current == null)
		{
			return false;
		}
		string name = UICamera.currentTouch.current.name;
		return name.Equals("Button_On");
	}

	/// <summary>
	/// Always shows exactly one object of the pair.
	/// </summary>
	private void SetButtonOnOff(GameObject goOn, GameObject goOff, bool bOn)
	{
		goOn.SetActive(bOn);
		goOff.SetActive(!bOn);
	}

	private void SetClientStringDatatOption(string strOption, bool bOn)
	{
		// Maps on to "1" and off to "0", the values ShowPushStatus and SetToggleButton test for.
		GamePlayer.Instance.SetClientStringData(strOption, (!bOn) ? "0" : "1", true);
	}

	private void ConfirmGameQuit()
	{
		SceneManager.Instance.ShowPopup<PanelBase>(PopupType.AccountUnregister, delegate(PanelBase popup)
		{
			popup.Show();
		}, false);
	}

	public void OnClickIAPTest1()
	{
		// Buys the product identifier fixed in this line through NPAManager.
		NPAManager.Instance.PurchaseProduct("com.cyletix.returners_iap01");
	}

	public void OnClickIAPTest2()
	{
		// Makes the same restore call as the Button_IAPRestore case in MsgClicked.
		NPAManager.Instance.RestoreBilling();
	}
}
