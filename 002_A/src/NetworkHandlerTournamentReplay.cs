/*
 * Handles a tournament replay reply whose body is a bare MatchSetting rather than the usual
 * RootObject wrapper, so success is judged by whether both team fields decoded. A valid setting is
 * tagged as a tournament match before the player object receives it, and the tournament replay
 * mission count is updated afterwards. The loading indicator is hidden and true is returned on
 * both paths. Exceptions show a popup and return false.
 */
using System;
using VALMEBEX.Core.IO;
using VALMEBEX.GameLogic.Data;
using Newtonsoft.Json;

public class NetworkHandlerTournamentReplay : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		bool result;
		try
		{
			JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
			jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
			jsonSerializerSettings.Converters.Add(new UnityVectorConverter());
			MatchSetting matchSetting = JsonConvert.DeserializeObject<MatchSetting>(strMessage, jsonSerializerSettings);
			// A null setting, or one without team data, means the body is an error reply.
			if (matchSetting == null || matchSetting.LeftTeam == null || matchSetting.RightTeam == null)
			{
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
				GamePlayer.Instance.SyncServerTime(errorObject.T);
			}
			else
			{
				matchSetting.MatchType = MatchTypes.Tournament;
				GamePlayer.Instance.OnReceiveMatchSetting(matchSetting);
				GamePlayer.Instance.MissionComponent.UpdateTournamentReplayMissionCount();
			}
			SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
			result = true;
		}
		catch (Exception innerException)
		{
			SceneManager.Instance.ShowExceptionPopup(base.ToString(), innerException);
			SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
			result = false;
		}
		return result;
	}
}
