/*
 * Handles the reply carrying skins for every hero at once. SyncSkinDict walks the outer map and
 * calls SyncHeroSkinList once per hero, the same call the single-hero list handler makes. Server
 * errors show the error and sync time. Afterwards the loading indicator is hidden and the UI block
 * cancelled.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


public class NetworkHandlerSkinListAll : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        // key : heroIdx
        public Dictionary<int, Dictionary<int, GameData.HeroSkin>> SkinList { get; set; }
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
                // Unlike the single-hero list handler, no refresh message is queued after this
                // sync.
                SyncSkinDict(recvData.Data.SkinList);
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
        catch(Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false);

            return false;
        }
    }

    /// <summary>
    /// Makes one sync call per outer key, in the dictionary's enumeration order; {3: {...}, 7:
    /// {...}} gives two calls, for heroes 3 and 7, and an empty map makes none.
    /// </summary>
    void SyncSkinDict(Dictionary<int, Dictionary<int, GameData.HeroSkin>> dict)
    {
        foreach(var data in dict)
        {
            GamePlayer.Instance.HeroesComponent.SyncHeroSkinList(data.Key, data.Value);
        }
    }
}
