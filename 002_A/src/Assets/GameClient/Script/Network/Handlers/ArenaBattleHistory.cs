/*
 * Maps one arena battle history entry from JSON, with a JsonProperty attribute on each serialized
 * property. The BattleTime setter also fills BattleDateTime, so the two stay in step whenever the
 * deserializer or a caller sets the timestamp.
 */
using System.Collections.Generic;
using Assets.GameClient.Script.Network.Handlers;
using VALMEBEX.GameLogic.Services;
using Newtonsoft.Json;
using System;

namespace Assets.GameClient.Script.Network.Handlers
{
    public class ArenaBattleHistory
    {
        [JsonProperty("UserName")]
        public string UserName { get; set; }

        [JsonProperty("WinLose")]
        public string WinLose { get; set; }

        [JsonProperty("LevelUpDown")]
        public int LevelUpDown { get; set; }

        [JsonProperty("AccountNo")]
        public int AccountNo { get; set; }

        [JsonProperty("IsFriend")]
        public bool IsFriend { get; set; }

        private int battleTime;
        [JsonProperty("BattleTime")]
        public int BattleTime
        {
            get
            {
                return battleTime;
            }
            set
            {
                this.battleTime = value;
                // Converted with UnixTimeStampToServerTime, unlike ClearInfo, which converts its
                // timestamp to local time.
                this.BattleDateTime = TimeService.UnixTimeStampToServerTime(value);
            }
        }

        /// <summary>
        /// Written only by the BattleTime setter; assigning it directly puts it out of step with
        /// BattleTime.
        /// </summary>
        public DateTime BattleDateTime;

        /// <summary>
        /// Same shape as ArenaBattleResult.BattleWinner: int keys mapped to int values.
        /// </summary>
        [JsonProperty("BattleWinner")]
        public Dictionary<int, int> BattleWinner { get; set; }

        [JsonProperty("ThumbnailHeroId")]
        public int ThumbnailHeroId { get; set; }

        [JsonProperty("ProfileImageURL")]
        public string ProfileImageURL { get; set; }

        [JsonProperty("Rank")]
        public int Rank { get; set; }

        [JsonProperty("LastConnect")]
        public int LastConnect { get; set; }

        [JsonProperty("ArenaTeamList")]
        public List<List<ArenaHEROLIST>> ArenaTeamList { get; set; }
    }
}
