/*
 * Handles the postbox list reply. It stores the last-index markers and the mail list in the
 * postbox component, then opens the postbox popup and hands it the same list. The popup callback
 * pushes mail only when the popup exists and is active in the hierarchy. Errors show a network
 * message and resync server time, and the loading indicator is hidden on every path.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class NetworkHandlerPostboxList : BaseHandler
{
    public class Data
    {
        public List<Mail> List { get; set; }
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
            if (root.IsSuccess() == true)
            {
                root.LogMessage(protocol.ToString(), true, false);

                // Component state is set before ShowPopup, so it is already in place whenever the
                // popup callback runs.
                GamePlayer.Instance.PostBoxComponent.SetPostboxLastIdx(root.Data.PostBoxLastIdx);
                GamePlayer.Instance.PostBoxComponent.OnReceivePostboxList(root.Data.List);

                SceneManager.Instance.ShowPopup<ScenePostbox>(PopupType.Postbox, (popup) =>
                {
                    // A popup that is null or inactive in the hierarchy is skipped, leaving the
                    // list only in the component.
                    if (null != popup &&
                        popup.gameObject.activeInHierarchy == true)
                    {
                        popup.OnReceiveMailList(root.Data.List);
                    }
                }, true);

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
