/*
 * Handles the reply to feeding exp to a hero. On success it syncs the spent items in the usable
 * inventory, finds the hero by the reply's Idx, and applies the server's level and XP to it.
 * Errors are displayed and server time is resynced. Handled replies hide the loading indicator and
 * return true, and an exception shows a popup, hides the indicator and returns false.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerHeroExpUp : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public GameData.HeroData HeroInfo { get; set; }
        /// <summary>
        /// The exp books spent, with their amounts left.
        /// </summary>
        public List<GameData.InventoryItem> Inventory { get; set; }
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
                // The inventory sync comes first, so spent items are updated even when the hero
                // lookup below finds nothing.
                GamePlayer.Instance.InvenCommonItemComponent.SyncUsableInven(root.Data.Inventory, false);
                PlayerHero hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(root.Data.HeroInfo.Idx);
                if (hero != null)
                {
                    // The server's Level and XP are applied as given. An unknown Idx skips this
                    // step without an error, while a missing HeroInfo throws into the catch.
                    hero.LevelUp(root.Data.HeroInfo.Level, root.Data.HeroInfo.XP);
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
