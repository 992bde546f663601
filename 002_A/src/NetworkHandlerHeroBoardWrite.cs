/*
 * Handles the reply to writing a hero board post. The server returns the new post number and the
 * updated board, and the board is raised in the same HeroBoardListMessage that the list handler
 * uses. Errors are shown and server time is resynced. Handled replies hide the loading indicator,
 * and an exception shows a popup and returns false.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerHeroBoardWrite : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public int NewNo { get; set; }
        /// <summary>
        /// Unlike the list handler's field, this property has no initializer, so a reply without
        /// BoardList passes null to the message.
        /// </summary>
        public Dictionary<int, NetworkHandlerHeroBoardList.ThreadContent> BoardList { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings deserializationSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };

            RootObject root = JsonConvert.DeserializeObject<RootObject>(strMessage, deserializationSettings);
            if (root == null)
            {
                return false;
            }
            else if (root.IsSuccess())
            {
                MessagingSystem.Instance.TriggerMessage(new HeroBoardListMessage(root.Data.BoardList));
                root.LogMessage(protocol.ToString(), true);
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
            return false;
        }
    }
}
