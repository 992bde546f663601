/*
 * Handles the skin list reply for a single hero; on success SyncHeroSkinList replaces that hero's
 * skins. RefreshSkinListMessage is queued after success, after a server error and after an
 * exception, so only a null parse ends without a refresh.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


public class NetworkHandlerSkinList : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public int HeroIndex { get; set; }
        /// <summary>
        /// Keyed by an int from the reply; the whole dictionary is handed to HeroesComponent
        /// together with HeroIndex.
        /// </summary>
        public Dictionary<int, GameData.HeroSkin> SkinList { get; set; }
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
                GamePlayer.Instance.HeroesComponent.SyncHeroSkinList(recvData.Data.HeroIndex, recvData.Data.SkinList);
            }
            else
            {
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
				GamePlayer.Instance.SyncServerTime(errorObject.T);
            }

            SceneManager.Instance.ShowNetLoading(false);
            SceneManager.Instance.CancelBlockUIInteraction();

            // Queued after the error branch as well, so the skin list view refreshes even when the
            // request failed.
            MessagingSystem.Instance.QueueMessage(new RefreshSkinListMessage());

            return true;
        }
        catch(Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false);
            
            // 어떻게든 진행 되어야 한다. 다시 요청하자..
            MessagingSystem.Instance.QueueMessage(new RefreshSkinListMessage());

            // The refresh is queued before returning false, so the flow can go on and request
            // again after an exception.
            return false;
        }
    }
}
