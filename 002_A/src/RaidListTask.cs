/*
 * Requests the raid list from the server and feeds the reply into the player's raid component.
 * ProcessSession sends the request with HandleMessage as the reply handler and waits until the
 * session reports it has finished. It then sets the task to Success when SessionState is Finished
 * and to Failed for any other state.
 */
using System.Collections;
using System.Collections.Generic;
using Protocols;
using UnityEngine;

internal class RaidListTask : SessionTask
{
    public RaidListTask()
    {
    }

    protected override IEnumerator ProcessSession()
    {
        State = TaskState.Started;
        SessionId = SendRaidListReq();

        yield return new WaitUntil(() => SessionFinished);

        State = SessionState == global::SessionState.Finished ? TaskState.Success : TaskState.Failed;

        yield return null;
    }

    private int SendRaidListReq()
    {
        return SendManager.SendRaidList(HandleMessage);
    }

    private bool HandleMessage(Protocol p, string strMessage, byte[] bytes)
    {
        PrintReceivedMessage(strMessage);

        try
        {
            // Null JSON values are ignored, so absent fields keep their defaults. A null result
            // returns false.
            var resData =
                Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandlerRaidList.RootObject>(strMessage,
                    new Newtonsoft.Json.JsonSerializerSettings
                    {
                        NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                    });

            if (resData == null)
                return false;

            if (resData.IsSuccess() == true)
            {
                GamePlayer.Instance.RaidComponent.SyncRaidList(resData.Data.RaidList, resData.Data.RaidListBeforeData);

                return true;
            }
            else
            {
                // A failure reply is parsed again as an error object, and its S and C fields go to
                // the shared error display.
                var errData = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);

                NetworkHandler.ShowNetworkErrorMessage(p, errData.S, errData.C);

                return false;
            }
        }
        catch (System.Exception ex)
        {
            // Any exception from parsing or syncing shows a popup, hides the network loading
            // indicator and reports false.
            SceneManager.Instance.ShowExceptionPopup(this.ToString(), ex);
            SceneManager.Instance.ShowNetLoading(false, false, string.Empty);

            return false;
        }
    }
}
