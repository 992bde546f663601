/*
 * Handles the reply to raising a hero's condition. On success it syncs the usable inventory from
 * the reply, then updates the hero's condition on the player and raises a ConditionUpMessage with
 * the hero's Idx. Errors are displayed and server time is resynced. Each handled reply hides the
 * loading indicator and returns true, and an exception shows a popup, hides the indicator and
 * returns false.
 */
using Newtonsoft.Json;

public class NetworkHandlerHeroConditionUp : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public GameData.HeroData HeroInfo { get; set; }
        /// <summary>
        /// Passed to SyncUsableInven with false, the same call the exp and grade up handlers make.
        /// </summary>
        public System.Collections.Generic.List<GameData.InventoryItem> Inventory { get; set; }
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
                root.LogMessage(protocol.ToString(), true);

                // A success with no HeroInfo changes nothing and sends no message. The loading
                // indicator is still cleared below.
                // the condition potion spent, with its amount left
                GamePlayer.Instance.InvenCommonItemComponent.SyncUsableInven(root.Data.Inventory, false);
                if (root.Data.HeroInfo != null)
                {
                    GamePlayer.Instance.UpdatePlayerHeroCondition(root.Data.HeroInfo);
                    // The hero update runs before the message, so a listener that looks up this
                    // Idx gets the new condition.
                    MessagingSystem.Instance.TriggerMessage(new ConditionUpMessage(root.Data.HeroInfo.Idx));
                }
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
