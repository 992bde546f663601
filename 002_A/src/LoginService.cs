/*
 * Ends the session and returns to SceneTitle. A plain logout only disconnects the game platform,
 * while a full logout also deletes the saved account and server files and logs out of NPA. Player
 * identity, login state, game logic, tutorial values and cached data are reset before the scene
 * change.
 */
using System.IO;
using UnityEngine;

internal static class LoginService
{
	public static void LogoutGame()
	{
		Logout(false);
	}

	public static void LogoutGameAndNPA()
	{
		Logout(true);
	}

	private static void Logout(bool bNPALogout)
	{
		SoundEffectManager.Instance.StopBGM();
		if (bNPALogout)
		{
			// File.Delete does not throw when the file is absent, so a full logout also works when
			// no account was saved.
			File.Delete(Application.persistentDataPath + "/account.txt");
			File.Delete(Application.persistentDataPath + "/server.txt");
			NPAManager.Instance.LogoutGamePlatform();
			NPAManager.Instance.Logout();
		}
		else
		{
			NPAManager.Instance.DisconnectGamePlatform();
		}
		GamePlayer.Instance.PlayerName = string.Empty;
		GamePlayer.Instance.AccountId = int.MinValue;
		CommunicationManager.Instance.IsLogin = false;
		CommunicationManager.login_key = string.Empty;
		GameLogic.Instance.CloseTicker();
		GameLogic.Instance.ClearAll();
		GamePlayer.Instance.OnLogout();
		TutorialManager.Instance.InitValues();
		GameDataCache.Instance.Clear();
		SceneManager.Instance.ChangeScene("SceneTitle", false);
	}
}
