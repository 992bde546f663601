/*
 * Handles the server reply to an arena battle. On success it syncs new objects, stores the result
 * as both the arena info and the battle result, reports every set that has both a replay time and
 * a winner to Tapjoy, caches a history entry and requests the replay of set 1. On a server error
 * it shows the message, syncs server time and hides the loading indicator. An exception shows a
 * popup, hides the indicator and returns false.
 */
using A;
using Assets.GameClient.Script.Network.Handlers;
using UnityEngine;
using System;
using Newtonsoft.Json;

public class NetworkHandlerArenaBattle : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public ArenaBattleResult Data { get; set; }
    }

    /// <summary>
    /// Returns true once the reply is handled, for success and server errors alike; it returns
    /// false only from the catch block.
    /// </summary>
    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            var settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;
            RootObject root = JsonConvert.DeserializeObject<RootObject>(strMessage);

            if (root.IsSuccess())
            {
                root.LogMessage(protocol.ToString());

                GamePlayer.Instance.SyncCommonObjects(root.Data.NewObjectList);
                GamePlayer.Instance.ArenaComponent.MyArenaInfo = root.Data;
                GamePlayer.Instance.ArenaComponent.SetBattleResult(root.Data);

                // Labels for sets 1 to 3, indexed by set number minus one.
                string[] order = new string[] { "1st", "2nd", "3rd" };
                for (int i = 1; i <= 3; ++i)
                {
                    var idx = i - 1;
                    // A set is skipped unless both dictionaries have its key; with keys 1 and 2
                    // only, two events of each kind are sent.
                    if (idx < 0 || idx >= order.Length || !root.Data.ReplayTime.ContainsKey(i) || !root.Data.BattleWinner.ContainsKey(i))
                        continue;

                    TapjoyManager.TrackTapjoyCustomEventPVP(root.Data.BattleNo, i, root.Data.TargetAccountNo);
                    // A set counts as won when its winner equals this player's AccountId.
                    var isWin = root.Data.BattleWinner[i] == GamePlayer.Instance.AccountId;
                    // Korean words for win and loss, placed into the event text as they are.
                    var disp = isWin ? "승리" : "패배";

                    // For a set-2 win in battle 57 with replay time 41.2, this gives
                    // "2nd;C_57;승리;42".
                    var parameter = string.Format("{0};{1};{2};{3}", order[idx], "C_" + root.Data.BattleNo, disp, Math.Ceiling(root.Data.ReplayTime[i]));
                    TapjoyManager.TrackScenarioEvent(TapjoyManager.CustomEventScenarioCategory.PVP, GamePlayer.Instance.PlayerRank.ToString(), parameter);
                }

                // Keyed by opponent, battle time and set 1, the same values the replay request
                // below sends.
                ArenaBattleHistoryCache.SetArenaBattleHistory(root.Data.TargetAccountNo, root.Data.BattleTime, 1);
                // The battle is shown from its first set's replay (its handler changes to the battle scene).
                SendManager.SendArenaReplay(root.Data.TargetAccountNo, root.Data.BattleTime, 1);
            }
            else
            {
                // The same message is parsed again as an error object: S and C go to the error
                // display, and T goes to the server time sync.
                var error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
 				GamePlayer.Instance.SyncServerTime(error.T);

                SceneManager.Instance.ShowNetLoading(false);
            }
            return true;
        }
        catch (System.Exception ex)
        {
            // A null Data or a null dictionary above also ends here, as an exception.
            SceneManager.Instance.ShowExceptionPopup(ToString(), ex);

            SceneManager.Instance.ShowNetLoading(false);
            return false;
        }
    }
}
