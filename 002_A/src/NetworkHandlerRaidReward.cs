/*
 * Handles the reply to claiming a raid reward. New objects are synced with an extra argument of 2,
 * and the reward info is recorded for the raid. A received-objects cutscene is then shown whose
 * form depends on the reward kind. A clear reward labels the cutscene with the local name of the
 * raid enemy hero's default skin, while a rate reward shows it with no name.
 * RefreshRaidBattleMessage is broadcast afterwards.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class NetworkHandlerRaidReward : BaseHandler
{
    public class Data
    {
        public int RaidNo { get; set; }
        public List<CommonObjectInfo> NewObjectList { get; set; }
        public A.ClearRateRewardInfo RewardInfo { get; set; }
    }

    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.NullValueHandling = NullValueHandling.Ignore;

            var root = JsonConvert.DeserializeObject<RootObject>(strMessage);
            if (root == null)
            {
                return false;
            }
            if (root.IsSuccess() == true)
            {
                root.LogMessage(protocol.ToString(), true, false);
                GamePlayer.Instance.SyncCommonObjects(root.Data.NewObjectList, 2);
                GamePlayer.Instance.RaidComponent.OnReceiveRaidReward(root.Data.RaidNo, root.Data.RewardInfo);
                // Clear is checked before Rate, so a reply carrying both shows only the clear
                // cutscene. A reply with neither shows no cutscene but still sends the refresh
                // message.
                if (null != root.Data.RewardInfo.Clear)
                {
                    // Chains from the raid number to its battle info, then to the enemy table by
                    // RaidId, then to the default skin of the enemy's hero, whose localname
                    // becomes the cutscene text.
                    var raidInfo = GamePlayer.Instance.RaidComponent.GetRaidBattleByRaidNo(root.Data.RaidNo);
                    var raidTable = RaidEnemyCSVRepository.Instance.Find(raidInfo.RaidId);
                    var skinTable = SkinClientRepository.Instance.FindDefaultByHeroId(raidTable.EnemySetting.HeroId);
                    SceneManager.Instance.ShowReceivedObjectsCutscenes(root.Data.NewObjectList, 14010, skinTable.localname, false);
                }
                else if(null != root.Data.RewardInfo.Rate)
                {
                    var raidRanking = GamePlayer.Instance.RaidComponent.GetMyRaidRankingByRaidNo(root.Data.RaidNo);
                    SceneManager.Instance.ShowReceivedObjectsCutscenes(root.Data.NewObjectList, 14011, string.Empty, false);
                }
                // Sent after any cutscene request, on every successful reply regardless of the
                // reward kind.
                MessagingSystem.Instance.TriggerMessage(new RefreshRaidBattleMessage());
            }
            else
            {
                var error = JsonConvert.DeserializeObject<ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
                GamePlayer.Instance.SyncServerTime(error.T);
            }
            SceneManager.Instance.ShowNetLoading(false, false);
            return true;
        }
        catch (System.Exception ex)
        {
            SceneManager.Instance.ShowExceptionPopup(this.ToString(), ex);
            SceneManager.Instance.ShowNetLoading(false, false);
            return false;
        }
    }
}
