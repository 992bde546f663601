using UnityEngine;


public class GameCenterIconHandler : MonoBehaviour
{
	[SerializeField]
	UISprite GameCenterIcon;

	void OnEnable()
	{
		SetIcon();
	} 

	void SetIcon()
	{
		string iconName = string.Empty;

		

#if UNITY_ANDROID
		iconName = "CBT_Icon/google_game";
		NGUIService.SetUISprite("NewGameUI", iconName, GameCenterIcon, true);
#elif UNITY_IOS
		iconName = "CBT_Icon/Gc_Icon";
		NGUIService.SetUISprite("NewGameUI", iconName, GameCenterIcon, true);
#else
		iconName = "google_icon";


		GameCenterIcon.gameObject.SetActive(false);
#endif

		
	}

	public void OnClickGameCenter()
	{
		bool connected = NPAManager.Instance.IsGamePlatformConnected();

		if (connected) NPAManager.Instance.ShowGamePlatformAchievement();
		else NPAManager.Instance.ConnectGamePlatform();
	}



}
