/*
 * Handles the raid battle reply by storing the RaidBattleReponse payload as the raid component's
 * updatedRaidInfo. No message is broadcast, so code that needs the result must read that field.
 * Failures show the server error and resync server time. The loading indicator is hidden on every
 * path except a null reply.
 */
using Newtonsoft.Json;
using UnityEngine;

public class NetworkHandlerRaidBattle : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public RaidBattleReponse Data { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.NullValueHandling = NullValueHandling.Ignore;

            var root = JsonConvert.DeserializeObject<RootObject>(strMessage);
            if (root == null)
            {
                return false;
            }
            if (root.IsSuccess() == true)
            {
                root.LogMessage(protocol.ToString(), true, false);
                // The whole payload object is assigned, replacing any earlier value of
                // updatedRaidInfo.
                GamePlayer.Instance.RaidComponent.updatedRaidInfo = root.Data;
            }
            else
            {
                var error = JsonConvert.DeserializeObject<ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
                GamePlayer.Instance.SyncServerTime(error.T);
            }
            SceneManager.Instance.ShowNetLoading(false, false);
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
