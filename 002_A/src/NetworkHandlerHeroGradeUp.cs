/*
 * Handles the reply to promoting a hero's grade. It syncs the spent tickets in the usable
 * inventory, then applies the grade up info and the hero's condition to the hero found by the
 * reply's Idx. When the reply has no GradeUpInfo, it also plays the grade up cutscene and sends a
 * hero get notice over IRC chat. Errors are displayed and server time is resynced, and handled
 * replies hide the loading indicator.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerHeroGradeUp : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public GameData.HeroData HeroInfo { get; set; }
        public List<GameData.InventoryItem> Inventory { get; set; }
        public GameData.GradeUpInfo GradeUpInfo { get; set; }
        public RepairCost CostInfo { get; set; }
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
                // the promotion tickets spent, with their amounts left
                GamePlayer.Instance.InvenCommonItemComponent.SyncUsableInven(root.Data.Inventory, false);
                PlayerHero hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(root.Data.HeroInfo.Idx);
                if (hero != null)
                {
                    // GradeUpInfo is passed even when null, and that null case is the one that
                    // triggers the cutscene below.
                    hero.SyncGradeUp(root.Data.GradeUpInfo);
                    hero.SyncCondition(root.Data.HeroInfo);

                    if (root.Data.GradeUpInfo == null)
                    {
                        SceneManager.Instance.ShowHeroGradeUpCutscene(root.Data.HeroInfo.Idx);
                        // The cutscene and the chat notice both use the hero from the reply, with
                        // HeroId and Grade sent to chat. An Idx with no local hero skips them
                        // along with the sync.
                        IrcChatManager.Instance.SendHeroGet(root.Data.HeroInfo.HeroId, root.Data.HeroInfo.Grade);
                    }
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
