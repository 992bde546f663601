/*
 * Handles the reply to receiving one postbox mail. On success it first checks whether the mail is
 * a raid invite and, if so, switches to the raid scene. Gacha-tab mail then plays a cutscene,
 * after which the mail is removed locally, the last-index markers are updated, the removal is
 * broadcast and the mail content popup is refreshed. Any new objects are finally synced and shown
 * in a received-objects cutscene. The mail must be read before RemoveMail, because the raid check
 * and the gacha branch both look it up in the component.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class NetworkHandlerPostboxReceive : BaseHandler
{
    public class Data
    {
        public List<CommonObjectInfo> NewObjectList { get; set; }
        public List<PostBoxLastIdx> PostBoxLastIdx { get; set; }
        public int RemovePostBoxIdx { get; set; }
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
            // A null reply returns false at once, before any logging or UI update.
            if (root == null)
            {
                return false;
            }
            if (root.IsSuccess() == true)
            {
                root.LogMessage(protocol.ToString(), true, false);

                this.CheckReceiveException(root.Data.RemovePostBoxIdx);

                Mail mail = GamePlayer.Instance.PostBoxComponent.GetMail(root.Data.RemovePostBoxIdx);
                if (mail != null && mail.Category == (int)ScenePostbox.PostboxTab.Tab_Gacha)
                {
                    if (mail.IsSelectTicketIncluded() == true)
                    {
                        // Builds a comma-separated list of item names. For items A, B and C the
                        // loop appends ", " after A and B but not after the last entry, giving "A,
                        // B, C".
                        string objectNames = string.Empty;
                        for (int i = 0; i < root.Data.NewObjectList.Count; ++i)
                        {
                            objectNames += GameDataUtility.GetItemName(root.Data.NewObjectList[i]);
                            if (i != (root.Data.NewObjectList.Count - 1))
                            {
                                objectNames += ", ";
                            }
                        }

                        // Select-ticket gacha mail shows the received-objects cutscene with the
                        // joined names; other gacha mail opens the gacha open cutscene popup
                        // instead.
                        SceneManager.Instance.ShowReceivedObjectsCutscenes(root.Data.NewObjectList, 19006, objectNames, false);
                    }
                    else
                    {
                        SceneManager.Instance.ShowPopup<Postbox_UI_Open_Control>(PopupType.PostboxGachaOpenCutscene, (cutscene) =>
                        {
                            if (null != cutscene)
                            {
                                cutscene.ShowPostboxGachaOpen(root.Data.NewObjectList);
                            }
                        });
                    }
                }

                GamePlayer.Instance.PostBoxComponent.RemoveMail(root.Data.RemovePostBoxIdx);

                GamePlayer.Instance.PostBoxComponent.SetPostboxLastIdx(root.Data.PostBoxLastIdx);

                MessagingSystem.Instance.TriggerMessage(new PostboxReceiveRewardMessage(root.Data.RemovePostBoxIdx));

                SceneManager.Instance.ShowPopup<SceneMailContent>(PopupType.Mail, (SceneMailContent popup) =>
                {
                    if (null != popup && popup.isActiveAndEnabled == true)
                    {
                        popup.ShowMailContents(false);
                    }
                });

                // This runs for every mail category, including gacha mail handled above. Only a
                // non-null, non-empty object list is synced to the player and shown.
                if (null != root.Data.NewObjectList && 0 < root.Data.NewObjectList.Count)
                {
                    GamePlayer.Instance.SyncCommonObjects(root.Data.NewObjectList);
                    SceneManager.Instance.ShowReceivedObjectsCutscenes(root.Data.NewObjectList, 0, string.Empty);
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
    /// Looks up the mail by index. If it is a raid invite whose number parses as an int, the scene
    /// changes to the raid scene with an info request; a missing mail or an unparsable number does
    /// nothing.
    /// </summary>
    private void CheckReceiveException(int postboxIdx)
    {
        var mail = GamePlayer.Instance.PostBoxComponent.GetMail(postboxIdx);
        if (mail == null)
        {
            return;
        }

        string raidNoString;
        if (mail.IsRaidInvite(out raidNoString) == true)
        {
            int tempRaidNo;
            if (int.TryParse(raidNoString, out tempRaidNo) == true)
            {
                SceneManager.Instance.ChangeToRaidSceneWithInfoReq(tempRaidNo);
            }
        }
    }
}
