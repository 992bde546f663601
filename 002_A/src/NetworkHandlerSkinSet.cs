/*
 * Handles the reply to equipping or unequipping a hero skin. On success it looks the hero up by
 * HeroInfo.Idx. If the player has that hero, it sets its skin to HeroInfo.SkinIdx and plays an
 * equip or unequip sound; if not, nothing changes and no sound plays. Server errors show the error
 * and sync time, and afterwards the loading indicator is hidden and the UI block cancelled.
 */
using System;
using Newtonsoft.Json;
using Assets.GameClient.Script.Base;


public class NetworkHandlerSkinSet : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        /// <summary>
        /// Of this hero data, only Idx and SkinIdx are read here.
        /// </summary>
        public GameData.HeroData HeroInfo { get; set; }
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

                PlayerHero playerHero;
                // TryGetPlayerHero fails when the hero is not in HeroesComponent, so the skin
                // change and sound are skipped.
                if(GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(recvData.Data.HeroInfo.Idx, out playerHero) == true)
                {
                    playerHero.SetSkin(recvData.Data.HeroInfo.SkinIdx);
                    // A positive SkinIdx plays the equip sound; 0 or below plays the unequip
                    // sound, so SkinIdx 0 after removing a skin gives the unequip clip.
                    if(recvData.Data.HeroInfo.SkinIdx > 0)
                    {
                        SoundEffectManager.Instance.PlayClip("sfx_equip");
                    }
                    else
                    {
                        SoundEffectManager.Instance.PlayClip("sfx_unequip");
                    }
                }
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
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false);
            return false;
        }
    }
}
