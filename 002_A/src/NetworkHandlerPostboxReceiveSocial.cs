/*
 * Handles the reply to collecting social points from the postbox, following the same steps as the
 * energy handler. It removes each listed mail index, stores the new last-index markers and
 * broadcasts PostboxRefreshMessage. A null reply returns false without other work. Errors show the
 * server message and resync server time, and exceptions show a popup and return false.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class NetworkHandlerPostboxReceiveSocial : BaseHandler
{
    public class Data
    {
        public int GainSocialPoint { get; set; }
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

                // Removal and marker update both finish before the refresh message, so postbox
                // listeners read the updated state.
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
