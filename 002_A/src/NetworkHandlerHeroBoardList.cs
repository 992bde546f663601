/*
 * Handles a hero board listing. The reply's posts, keyed by int, are passed whole inside a
 * HeroBoardListMessage. ThreadContent is the shape of one post and is also used by the board write
 * handler. Errors are shown with a server time resync, handled replies hide the loading indicator,
 * and an exception shows a popup and returns false.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerHeroBoardList : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        /// <summary>
        /// Starts as an empty dictionary, and Json.NET fills this existing instance. A missing or
        /// null BoardList (the settings used ignore nulls) therefore leaves it empty rather than
        /// null.
        /// </summary>
        public Dictionary<int, ThreadContent> BoardList = new Dictionary<int, ThreadContent>();
    }

    public class ThreadContent
    {
        public int No { get; set; }
        public int AccountNo { get; set; }
        public string NickName { get; set; }
        public string Comment { get; set; }
        public int Vote { get; set; }
        public int Date { get; set; }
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
