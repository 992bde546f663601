/*
 * Handles the reply to removing a rune from a hero. It unequips the given slot on the hero found
 * by Idx, updates the rune inventory entry when the reply includes one, and raises a
 * RuneSlotsRefreshMessage. Errors are displayed and server time is resynced. Handled replies hide
 * the loading indicator, and an exception shows a popup, hides the indicator and returns false.
 */
using Newtonsoft.Json;

public class NetworkHandlerHeroReleaseRune : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public GameData.HeroData HeroInfo { get; set; }
        public A.RuneSlotInfo RuneInfo { get; set; }
        public int RuneSlot { get; set; }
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

                PlayerHero hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(root.Data.HeroInfo.Idx);
                if (hero != null)
                {
                    // An Idx with no local hero skips the unequip, but the rune update and the
                    // refresh below still run.
                    hero.UnequipRune(root.Data.RuneSlot);
                }

                if (root.Data.RuneInfo != null)
                {
                    GamePlayer.Instance.RuneInventoryComponent.ChangeRuneInfo(root.Data.RuneInfo);
                }
                // Raised on every success, even when neither the hero nor the rune changed
                // locally.
                MessagingSystem.Instance.TriggerMessage(new RuneSlotsRefreshMessage());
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
