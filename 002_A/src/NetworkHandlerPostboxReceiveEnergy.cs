/*
 * Handles the reply to collecting energy from the postbox. It removes each mail index the server
 * lists, stores the new last-index markers and broadcasts PostboxRefreshMessage so postbox views
 * redraw. A null reply returns false immediately. A failed reply shows the server error and
 * resyncs server time. An exception shows a popup, hides the loading indicator and returns false.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class NetworkHandlerPostboxReceiveEnergy : BaseHandler
{
    public class Data
    {
        public int GainEnergy { get; set; }
        public List<int> RemovePostBoxIdxList { get; set; }
        public List<PostBoxLastIdx> PostBoxLastIdx { get; set; }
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

            var root = JsonConvert.DeserializeObject<RootObject>(strMessage);
            if (root == null)
            {
                return false;
            }
            if (root.IsSuccess() == true)
            {
                root.LogMessage(protocol.ToString(), true, false);

                // Mails are removed before the markers are updated and before the refresh message
                // is sent, so listeners see the reduced list.
                GamePlayer.Instance.PostBoxComponent.RemoveMails(root.Data.RemovePostBoxIdxList);

                GamePlayer.Instance.PostBoxComponent.SetPostboxLastIdx(root.Data.PostBoxLastIdx);

                MessagingSystem.Instance.TriggerMessage(new PostboxRefreshMessage());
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
