/*
 * Applies a PVE stage clear reply. The payload is itself a StageRecord and is synced into the
 * stage records. Hero levels and XP are updated, and new objects are synced and also kept as
 * PvERewards. It may then start a pending tutorial and, for some normal-area stages, request a
 * named placement. Errors show a network message and resync server time.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class NetworkHandlerPVEStageClear : BaseHandler
{
    /// <summary>
    /// Data extends StageRecord, so the whole payload can be passed straight to SyncStageRecord
    /// along with its extra reward lists.
    /// </summary>
    public class Data : StageRecord
    {
        public List<GameData.HeroData> RewardHeroXP { get; set; }
        public List<CommonObjectInfo> NewObjectList { get; set; }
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
            var rootObject = JsonConvert.DeserializeObject<RootObject>(strMessage, setting);
            if (rootObject.IsSuccess() == true)
            {
                rootObject.LogMessage(protocol.ToString(), true, true);

                GamePlayer.Instance.PVEComponent.SyncStageRecord(rootObject.Data.StageId, rootObject.Data);

                this.UpdateHeroList(rootObject.Data.RewardHeroXP);
                GamePlayer.Instance.SyncCommonObjects(rootObject.Data.NewObjectList);
                GamePlayer.Instance.PvERewards = rootObject.Data.NewObjectList;

                // A matched tutorial starts only when none is currently running, meaning the
                // current id is zero or less, and a match with an id above zero exists.
                if (TutorialManager.Instance.GetCurrentTutorialId() <= 0 &&
                    TutorialManager.Instance.GetMatchedTutorialId() > 0)
                {
                    TutorialManager.Instance.StartTutorial(TutorialManager.Instance.GetMatchedTutorialId());
                }

                var stageInfo = PVEStageCSVRepository.Instance.Find(rootObject.Data.StageId);
                if (null != stageInfo)
                {
                    var areaInfo = GameData.PVEAreaRepository.Instance.Find(stageInfo.idArea);
                    // Only stages whose id ends in 10 qualify. For example, idStage 1020310 gives
                    // 1020310 % 100 = 10, and 1020310 % 10000 = 310 builds the placement name
                    // Clear310.
                    if (null != areaInfo && true == areaInfo.isNormalArea && (stageInfo.idStage % 100 == 10))
                    {
                        string strPlace = "Clear" + (stageInfo.idStage % 10000);
                        TapjoyManager.Instance.RequestPlacement(strPlace);
                    }
                }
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

    /// <summary>
    /// Applies the level and XP of each reward entry to the owned hero with the same Idx. Entries
    /// with no matching owned hero are skipped, and a null list does nothing.
    /// </summary>
    public void UpdateHeroList(List<GameData.HeroData> heroInfoList)
    {
        if (null == heroInfoList)
            return;

        foreach (var cHero in heroInfoList)
        {
            PlayerHero sHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(cHero.Idx);
            if (null != sHero)
            {
                sHero.LevelUp(cHero.Level, cHero.XP);
            }
        }
    }
}
