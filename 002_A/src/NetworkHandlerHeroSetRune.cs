/*
 * Applies the server's reply to placing a rune in a hero's slot. On success the rune's data is
 * first updated in the rune inventory. Then the hero found by HeroInfo.Idx equips that rune's
 * index in RuneSlot, and a rune slot refresh message is triggered. A failed reply shows the server
 * error and syncs server time; both paths hide the loading indicator.
 */
using Newtonsoft.Json;
using System;

public class NetworkHandlerHeroSetRune : BaseHandler
{
    public class Data
    {
        public GameData.HeroData HeroInfo { get; set; }
        public A.RuneSlotInfo RuneInfo { get; set; }
        public int RuneSlot { get; set; }
    }

    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.NullValueHandling = NullValueHandling.Ignore;
            RootObject dummy = JsonConvert.DeserializeObject<RootObject>(strMessage, jss);
            if (null == dummy)
                return false;

            if (true == dummy.IsSuccess())
            {
                dummy.LogMessage(protocol.ToString());

                // The rune inventory is updated even when no matching hero is found below.
                GamePlayer.Instance.RuneInventoryComponent.ChangeRuneInfo(dummy.Data.RuneInfo);
                PlayerHero hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(dummy.Data.HeroInfo.Idx);
                // When no hero matches HeroInfo.Idx, the equip step is skipped, but the refresh
                // message is still triggered.
                if (hero != null)
                {
                    hero.EquipRune(dummy.Data.RuneSlot, dummy.Data.RuneInfo.Idx);
                }

                MessagingSystem.Instance.TriggerMessage(new RuneSlotsRefreshMessage());
            }
            else
            {
                ErrorObject err = JsonConvert.DeserializeObject<ErrorObject>(strMessage);

                NetworkHandler.ShowNetworkErrorMessage(protocol, err.S, err.C);
                GamePlayer.Instance.SyncServerTime(err.T);
            }
            SceneManager.Instance.ShowNetLoading(false);
            return true;
        }
        catch (Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false);
            return false;
        }
    }
};
