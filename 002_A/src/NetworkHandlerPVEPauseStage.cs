/*
 * Handles the server reply to a PVE pause request. On success it logs the reply and returns to the
 * previous scene. On failure it shows the server error and resyncs server time. On both paths it
 * hides the loading indicator and broadcasts a BattleResumeMessage, so listeners resume the battle
 * even when the pause was refused. An exception instead shows a popup, hides the indicator and
 * returns false, and no resume message is sent.
 */
using Newtonsoft.Json;
using UnityEngine;

public class NetworkHandlerPVEPauseStage : BaseHandler
{
    public class Data
    {
        public int StageId { get; set; }
        public int PauseTime { get; set; }
        public int PauseEnergy { get; set; }
    }

    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.NullValueHandling = NullValueHandling.Ignore;
            var rootObject = JsonConvert.DeserializeObject<RootObject>(strMessage, setting);
            if (rootObject.IsSuccess() == true)
            {
                rootObject.LogMessage(protocol.ToString(), true, true);
                SceneManager.Instance.GoPrevScene();
            }
            else
            {
                var error = JsonConvert.DeserializeObject<ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
                GamePlayer.Instance.SyncServerTime(error.T);
            }
            SceneManager.Instance.ShowNetLoading(false, false);
            MessagingSystem.Instance.TriggerMessage(new BattleResumeMessage());
            return true;
        }
        catch (System.Exception ex)
        {
            SceneManager.Instance.ShowExceptionPopup(this.ToString(), ex);
            SceneManager.Instance.ShowNetLoading(false, false);
            return false;
        }
    }
}
