/*
 * Fetches the shop's purchase conditions, stores them on the player's shop component and announces
 * the change. ProcessSession sends the request with HandleMessage as the reply handler and waits
 * for the session to finish. It sets the task to Success only when SessionState is Finished, and
 * to Failed otherwise.
 */
using System.Collections;
using Protocols;
using UnityEngine;

internal class ShopPurchaseConditionTask : SessionTask
{
    public ShopPurchaseConditionTask()
    {
    }

    protected override IEnumerator ProcessSession()
    {
        State = TaskState.Started;
        SessionId = SendShopPurchaseCondition();

        yield return new WaitUntil(() => SessionFinished);

        State = SessionState == global::SessionState.Finished ? TaskState.Success : TaskState.Failed;

        yield return null;
    }

    private int SendShopPurchaseCondition()
    {
        return SendManager.SendShopPurchasingCondition(HandleMessage);
    }

    private bool HandleMessage(Protocol p, string strMessage, byte[] bytes)
    {
        PrintReceivedMessage(strMessage);

        try
        {
            // Null JSON values are skipped, so absent fields keep their defaults. A null result
            // returns false.
            var resData =
                Newtonsoft.Json.JsonConvert
                    .DeserializeObject<NetworkHandlerShopPurchasingCondition.RootObject>(strMessage,
                        new Newtonsoft.Json.JsonSerializerSettings
                        {
                            NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                        });

            if (resData == null)
                return false;

            if (resData.IsSuccess() == true)
            {
                GamePlayer.Instance.ShopComponent.SyncPurchasingCondition(resData.Data);
                // The message is triggered after the sync so that listeners read the updated
                // conditions.
                MessagingSystem.Instance.TriggerMessage(new ShopPurchasingConditionMessage());
                return true;
            }
            else
            {
                // A failure reply is parsed again as an error object, and its S and C fields are
                // passed to the shared error display.
                var errData = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);

                NetworkHandler.ShowNetworkErrorMessage(p, errData.S, errData.C);

                return false;
            }
        }
        catch (System.Exception ex)
        {
            // Exceptions from parsing or syncing show a popup and hide the network loading
            // indicator.
            SceneManager.Instance.ShowExceptionPopup(this.ToString(), ex);
            SceneManager.Instance.ShowNetLoading(false, false, string.Empty);

            return true;
        }
    }
}
