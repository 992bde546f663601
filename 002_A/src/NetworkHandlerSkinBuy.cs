/*
 * Handles a skin purchase reply. On success it adds the returned skin to the hero in
 * HeroesComponent, queues a skin list refresh and shows the get-skin cutscene for that skin's id.
 * Server errors show the error and sync server time. After either outcome it hides the loading
 * indicator and cancels the UI interaction block.
 */
using System;
using Newtonsoft.Json;


public class NetworkHandlerSkinBuy : BaseHandler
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
            // The text is trimmed before parsing, and default serializer settings are used, unlike
            // the shop handlers.
            RootObject recvData = JsonConvert.DeserializeObject<RootObject>(strMessage.Trim());

            if (recvData == null)
            {
                return false;
            }

            if (recvData.IsSuccess() == true)
            {
                recvData.LogMessage(protocol.ToString());
                GamePlayer.Instance.HeroesComponent.AddHeroSkin(recvData.Data.HeroIdx, recvData.Data.SkinInfo);
                MessagingSystem.Instance.QueueMessage(new RefreshSkinListMessage());

                // Reads the id from the SkinInfo in the reply, so the cutscene shows the skin the
                // server granted.
                SceneManager.Instance.ShowGetSkinCutscene(recvData.Data.SkinInfo.SkinId);
            }
            else
            {
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
				GamePlayer.Instance.SyncServerTime(errorObject.T);
            }

            SceneManager.Instance.ShowNetLoading(false);
            SceneManager.Instance.CancelBlockUIInteraction();

            return true;
        }
        catch (Exception e)
        {
            // Exceptions show a popup, hide the loading indicator and return false.
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false);
            return false;
        }
    }
}
