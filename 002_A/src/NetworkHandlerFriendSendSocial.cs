/*
 * Handles the reply to sending social gifts to friends. The server sorts targets into three result
 * lists, which are handed together to the friend component to update today's social state. A
 * FriendSocialSendMessage then reports the outcome. Error replies are shown with a server time
 * resync, and handled replies hide the loading indicator.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerFriendSendSocial : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public List<CommonObjectInfo> NewObjectList { get; set; }
        public SendResult SendResult { get; set; }
    }

    /// <summary>
    /// Holds the result of one send, split into three lists of ints: the entries that succeeded,
    /// those that were not friends, and duplicates.
    /// </summary>
    public class SendResult
    {
        public List<int> Success { get; set; }
        public List<int> NoFriend { get; set; }
        public List<int> Duplicate { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            RootObject root = JsonConvert.DeserializeObject<RootObject>(strMessage);
            if (root == null)
            {
                return false;
            }
            else if (root.IsSuccess())
            {
                root.LogMessage(protocol.ToString(), true);

				// SendResult and its Success list are read without null checks, so a reply missing
				// them throws and is handled by the catch, which shows the exception popup and
				// returns false.
				GamePlayer.Instance.FriendComponent.SyncTodaySocial(root.Data.SendResult.Success, root.Data.SendResult.NoFriend, root.Data.SendResult.Duplicate);
				// The message carries the success count and the amount of the first new object.
				// For example, 3 successes with a first Amount of 30 sends (3, 30). An empty
				// NewObjectList sends an amount of 0.
				MessagingSystem.Instance.TriggerMessage(new FriendSocialSendMessage(root.Data.SendResult.Success.Count, root.Data.NewObjectList.Count > 0 ? root.Data.NewObjectList[0].Amount : 0));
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
