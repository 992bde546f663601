/*
 * Handles a skin enchant reply. On success UpdateHeroSkin replaces the hero's stored skin data
 * with the returned SkinInfo, and SkinEnchantSuccessMessage is triggered. On a server error it
 * shows the error and syncs server time. Both outcomes then hide the loading indicator and cancel
 * the UI block.
 */
using System;
using Newtonsoft.Json;


public class NetworkHandlerSkinEnchant : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public int HeroIdx { get; set; }
        public GameData.HeroSkin SkinInfo { get; set; }
    }
   
    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            RootObject recvData = JsonConvert.DeserializeObject<RootObject>(strMessage.Trim());

            if (recvData == null)
            {
                return false;
            }

            if (recvData.IsSuccess() == true)
            {
                recvData.LogMessage(protocol.ToString());
                // The update runs before the success message is triggered, so the component
                // already holds the enchanted skin when listeners react.
                GamePlayer.Instance.HeroesComponent.UpdateHeroSkin(recvData.Data.HeroIdx, recvData.Data.SkinInfo);
                MessagingSystem.Instance.TriggerMessage(new SkinEnchantSuccessMessage());
            }
            else
            {
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
				GamePlayer.Instance.SyncServerTime(errorObject.T);
            }

            SceneManager.Instance.ShowNetLoading(false);
            SceneManager.Instance.CancelBlockUIInteraction();

            // True means the reply was processed, server errors included; false is returned only
            // for a null parse or an exception.
            return true;
        }
        catch (Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false);
            return false;
        }
    }
}
