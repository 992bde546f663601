/*
 * Applies a server reply to a PVE stage reset to the player's local stage records, then tells the
 * stage UI to refresh. If a record exists for the returned stage id it is updated in place;
 * otherwise a new one is created and added, so cStageRecords keeps one entry per stage. Three
 * messages then ask listeners to reopen the stage panel, refresh play counts and select the stage
 * in the result popup. Errors show a network message and resync server time.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class NetworkHandlerPVEResetStage : BaseHandler
{
    public class Data
    {
        public int StageID { get; set; }
        public int PlayCount { get; set; }
        public int ResetCount { get; set; }
        public int ResetDate { get; set; }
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
                rootObject.LogMessage(protocol.ToString(), true, false);

                // Only the counts and the reset date of an existing record are touched; its
                // PlayDate and other fields stay as they were.
                if (GamePlayer.Instance.PVEComponent.cStageRecords.ContainsKey(rootObject.Data.StageID) == true)
                {
                    GamePlayer.Instance.PVEComponent.cStageRecords[rootObject.Data.StageID].PlayCount = rootObject.Data.PlayCount;
                    GamePlayer.Instance.PVEComponent.cStageRecords[rootObject.Data.StageID].ResetCount = rootObject.Data.ResetCount;
                    // ResetDate takes the server value whenever it differs from the stored one.
                    if (GamePlayer.Instance.PVEComponent.cStageRecords[rootObject.Data.StageID].ResetDate != rootObject.Data.ResetDate)
                    {
                        GamePlayer.Instance.PVEComponent.cStageRecords[rootObject.Data.StageID].ResetDate = rootObject.Data.ResetDate;
                    }
                }
                else
                {
                    // The reply carries no play date, so a new record takes PlayDate from the
                    // current server time, converted to an OLE Automation date and narrowed to
                    // float.
                    var stageRecord = new StageRecord();
                    stageRecord.StageId = rootObject.Data.StageID;
                    stageRecord.PlayCount = rootObject.Data.PlayCount;
                    stageRecord.PlayDate = (float)GamePlayer.Instance.serverTime.ToOADate();
                    stageRecord.ResetCount = rootObject.Data.ResetCount;
                    stageRecord.ResetDate = rootObject.Data.ResetDate;

                    GamePlayer.Instance.PVEComponent.cStageRecords.Add(rootObject.Data.StageID, stageRecord);
                }

                // These messages are sent only on success and only after the record is stored, so
                // listeners read the updated counts.
                MessagingSystem.Instance.TriggerMessage(new OpenStagePanelMessage());

                MessagingSystem.Instance.TriggerMessage(new StageUnitRefreshPlayCountMesssage());
                
                MessagingSystem.Instance.TriggerMessage(new PVEResultPopupSelectStageMessage(rootObject.Data.StageID));
            }
            else
            {
                var error = JsonConvert.DeserializeObject<ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
                GamePlayer.Instance.SyncServerTime(error.T);
            }
            // The loading indicator is hidden on both the success and the error path; the catch
            // block also hides it before returning false.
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
