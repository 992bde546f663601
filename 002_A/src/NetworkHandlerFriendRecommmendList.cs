/*
 * Handles the server reply carrying friend recommendations. It parses the JSON, and on success
 * replaces the recommended list in the player's friend component, then raises a refresh message. A
 * failure reply is parsed again as an error so it can be shown and server time resynced. Both
 * reply paths hide the network loading indicator and return true, while an exception shows a
 * popup, hides the indicator and returns false.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerFriendRecommmendList : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public List<FriendInfo> List { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings deserializationSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };

            RootObject root = JsonConvert.DeserializeObject<RootObject>(strMessage);
            // A reply that parses to null, such as an empty message, returns false at once, before
            // the loading indicator is hidden.
            if (root == null)
            {
                return false;
            }
            else if (root.IsSuccess())
            {
                root.LogMessage(protocol.ToString(), true);

				// The list is stored before the refresh message is raised, so a listener that
				// reads the friend component during the message sees the new list.
				GamePlayer.Instance.FriendComponent.SyncFriendRecommendList(root.Data.List);
				MessagingSystem.Instance.TriggerMessage(new FriendRequestRefreshMessage());
			}
            else
            {
                ErrorObject error = JsonConvert.DeserializeObject<ErrorObject>(strMessage);
                ShowNetworkErrorMessage(protocol, error.S, error.C);
                GamePlayer.Instance.SyncServerTime(error.T);
            }
            SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
            return true;
        }
        catch (System.Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
            return false;
        }
    }
}
