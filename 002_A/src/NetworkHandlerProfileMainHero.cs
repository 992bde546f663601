/*
 * Handles the reply to changing the profile's main hero and broadcasts the new profile thumbnail
 * to listeners. A MainHeroIdx of 0 means no main hero, so only the account thumbnail message is
 * sent. Any other index sends a hero thumbnail message carrying the hero and skin indices.
 * ProfileThumbChangeMessage follows in both cases.
 */
using Newtonsoft.Json;
using UnityEngine;

public class NetworkHandlerProfileMainHero : BaseHandler
{
    public class Data
    {
        public int MainHeroIdx { get; set; }
        public int MainHeroSkinIdx { get; set; }
        public GameData.HeroData HeroInfo { get; set; }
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

                // For example, MainHeroIdx 0 sends ProfileThumbMessage with only the account id,
                // while MainHeroIdx 12 with skin 3 sends ProfileHeroThumbMessage(accountId, 12,
                // 3).
                if (root.Data.MainHeroIdx == 0)
                {
                    MessagingSystem.Instance.TriggerMessage(new ProfileThumbMessage(GamePlayer.Instance.AccountId));
                }
                else
                {
                    MessagingSystem.Instance.TriggerMessage(new ProfileHeroThumbMessage(GamePlayer.Instance.AccountId, root.Data.MainHeroIdx, root.Data.MainHeroSkinIdx));
                }
                
                // Sent only on success, after whichever thumbnail message was chosen above.
                MessagingSystem.Instance.TriggerMessage(new ProfileThumbChangeMessage());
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
