/*
 * Applies the server's reply to a hero equipment change. The JSON is parsed into RootObject. On
 * success the handler counts the hero's filled slots before and after the change, plays an equip
 * or unequip sound, and writes all five equipment indices into the player's hero. It then passes
 * each index to SetEquipChecked and triggers a popup refresh message. A failed reply is parsed
 * again as ErrorObject to show the error and sync server time; both paths hide the loading
 * indicator and return true, while an exception shows a popup and returns false.
 */
using Newtonsoft.Json;
using System;
using VALMEBEX.GameLogic.Items;

public class NetworkHandlerHeroSetEquipment : BaseHandler
{
    public class Data
    {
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
            // Null JSON values are skipped rather than assigned, so properties that are null in
            // the reply keep their defaults.
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.NullValueHandling = NullValueHandling.Ignore;
            RootObject dummy = JsonConvert.DeserializeObject<RootObject>(strMessage, jss);
            // A reply that parses to null returns false here, before any of the steps below run.
            if (null == dummy)
                return false;

            if (true == dummy.IsSuccess())
            {
                dummy.LogMessage(protocol.ToString());

                PlayerHero hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(dummy.Data.HeroInfo.Idx);

                // before_count counts the hero's current filled slots by reading the first five
                // entries of ItemIndexList, where a nonzero entry counts as filled.
                int before_count = 0;
                for (int i = 0; i < 5; ++i)
                {
                    if (hero.ItemIndexList[i] != 0) before_count += 1;
                }
                // after_count counts the slots the reply fills, where only an index above zero
                // counts as equipped.
                int after_count = 0;
                if (dummy.Data.HeroInfo.EquipmentIdx1 > 0) after_count += 1;
                if (dummy.Data.HeroInfo.EquipmentIdx2 > 0) after_count += 1;
                if (dummy.Data.HeroInfo.EquipmentIdx3 > 0) after_count += 1;
                if (dummy.Data.HeroInfo.EquipmentIdx4 > 0) after_count += 1;
                if (dummy.Data.HeroInfo.EquipmentIdx5 > 0) after_count += 1;

                // A tie counts as equipping: swapping one item for another gives 2 before and 2
                // after, so sfx_equip plays. Only a drop, such as 3 to 2, plays sfx_unequip.
                if (after_count >= before_count)
                    SoundEffectManager.Instance.PlayClip("sfx_equip");
                else 
                    SoundEffectManager.Instance.PlayClip("sfx_unequip");

                // Slot order is fixed: EquipmentIdx1 to 5 map to Weapon, Helmet, Armor, Shoes and
                // Accessory (ItemSlot 1 to 5, as HeroSettingFactory reads them).
                GamePlayer.Instance.SetPlayerHeroEquip(
                    dummy.Data.HeroInfo.Idx, 
                    ItemSlot.Weapon, dummy.Data.HeroInfo.EquipmentIdx1);
                GamePlayer.Instance.SetPlayerHeroEquip(
                    dummy.Data.HeroInfo.Idx, 
                    ItemSlot.Helmet, dummy.Data.HeroInfo.EquipmentIdx2);
                GamePlayer.Instance.SetPlayerHeroEquip(
                    dummy.Data.HeroInfo.Idx, 
                    ItemSlot.Armor, dummy.Data.HeroInfo.EquipmentIdx3);
                GamePlayer.Instance.SetPlayerHeroEquip(
                    dummy.Data.HeroInfo.Idx, 
                    ItemSlot.Shoes, dummy.Data.HeroInfo.EquipmentIdx4);
                GamePlayer.Instance.SetPlayerHeroEquip(
                    dummy.Data.HeroInfo.Idx, 
                    ItemSlot.Accessory, dummy.Data.HeroInfo.EquipmentIdx5);

                // Each of the five indices is passed to SetEquipChecked, including zero indices
                // for empty slots.
                GamePlayer.Instance.SetEquipChecked(dummy.Data.HeroInfo.EquipmentIdx1);
                GamePlayer.Instance.SetEquipChecked(dummy.Data.HeroInfo.EquipmentIdx2);
                GamePlayer.Instance.SetEquipChecked(dummy.Data.HeroInfo.EquipmentIdx3);
                GamePlayer.Instance.SetEquipChecked(dummy.Data.HeroInfo.EquipmentIdx4);
                GamePlayer.Instance.SetEquipChecked(dummy.Data.HeroInfo.EquipmentIdx5);

                MessagingSystem.Instance.TriggerMessage(new ItemEquipPopupRefreshMessage());
            }
            else
            {
                // The error body is read from the same string with default settings; S and C go to
                // the error display and T to the server time sync.
                ErrorObject err = JsonConvert.DeserializeObject<ErrorObject>(strMessage);

                NetworkHandler.ShowNetworkErrorMessage(protocol, err.S, err.C);
                GamePlayer.Instance.SyncServerTime(err.T);
            }
            // Both branches reach this line, so the loading indicator is hidden whether the server
            // accepted or refused the change.
            SceneManager.Instance.ShowNetLoading(false);
            return true;
        }
        catch (Exception e)
        {
            // Any exception raised while parsing or applying the reply ends here; the indicator is
            // still hidden and false is returned.
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false);
            return false;
        }
    }
};
