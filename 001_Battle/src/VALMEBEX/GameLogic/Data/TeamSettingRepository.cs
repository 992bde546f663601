namespace VALMEBEX.GameLogic.Data
{
    using System.Collections.Generic;
    using System.Text;

    using VALMEBEX.GameLogic.Character;
    using VALMEBEX.GameLogic.Logic;

    /// <summary>
    /// 3줄팀, 4줄팀, 오른쪽 위에 있는 팀들의 정보가 쌓이는 곳. 해당 Battle 정보를 담고 있는 전투 서버에서 가져다 사용함.
    /// 컨텐츠에 따라 필요하리라 예상은 함.
    /// </summary>
    public class TeamSettingRepository
    {
        /// <summary>
        /// The team setting cache.
        /// </summary>
        private Dictionary<string, TeamSetting> teamSettingCache;

        /// <summary>
        /// Prevents a default instance of the <see cref="TeamSettingRepository"/> class from being created.
        /// </summary>
        private TeamSettingRepository()
        {
            // Keys come from CreateKey or a team name; one cache is shared by the whole process.
            this.teamSettingCache = new Dictionary<string, TeamSetting>();
        }

        /// <summary>
        /// The get instance.
        /// </summary>
        /// <returns>
        /// Instance of <see cref="TeamSettingRepository"/>
        /// </returns>
        public static TeamSettingRepository Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        /// <summary>
        /// Create key for TeamSettingRepository
        /// </summary>
        /// <param name="matchType">
        /// The match type.
        /// </param>
        /// <param name="stageId">
        /// Current team's belonging stage id.
        /// </param>
        /// <param name="waveIndex">
        /// Current team's belonging wave index in stage.
        /// </param>
        /// <returns>
        /// Key for TeamSettingRepository.
        /// </returns>
        public static string CreateKey(MatchTypes matchType, int stageId, int waveIndex)
        {
            StringBuilder key = new StringBuilder();

            // Raid, RaidDragon and RaidEfreet share the "raid" prefix, and unlisted types fall
            // back to "pve", so they share keys. For example, PvE stage 101 wave 2 gives
            // "pve_101_2".
            switch (matchType)
            {
                case MatchTypes.PvE:
                    key.Append("pve");
                    break;

                case MatchTypes.Raid:
                case MatchTypes.RaidDragon:
                case MatchTypes.RaidEfreet:
                    key.Append("raid");
                    break;

                case MatchTypes.SkillPreset:
                    key.Append("skill");
                    break;

                case MatchTypes.Chase:
                    key.Append("specterchase");
                    break;

                default:
                    key.Append("pve");
                    break;
            }

            key.Append("_");
            key.Append(stageId);
            key.Append("_");
            key.Append(waveIndex);

            return key.ToString();
        }

        /// <summary>
        /// The replace.
        /// </summary>
        /// <param name="teamName">
        /// The team name.
        /// </param>
        /// <param name="teamSetting">
        /// The team setting.
        /// </param>
        public void Replace(string teamName, TeamSetting teamSetting)
        {
            // Overwrites unconditionally; a null name throws from the dictionary.
            if (this.teamSettingCache.ContainsKey(teamName))
            {
                this.teamSettingCache.Remove(teamName);
            }

            this.teamSettingCache.Add(teamName, teamSetting);
        }

        /// <summary>
        /// The caching.
        /// </summary>
        /// <param name="teamName">
        /// The team name.
        /// </param>
        /// <param name="cTeamSetting">
        /// The c team setting.
        /// </param>
        public void Caching(string teamName, TeamSetting cTeamSetting)
        {
            // Keeps the first setting stored under a name; later calls are ignored.
            if (this.teamSettingCache.ContainsKey(teamName))
            {
                return;
            }

            this.teamSettingCache.Add(teamName, cTeamSetting);
        }

        /// <summary>
        /// The find.
        /// </summary>
        /// <param name="teamName">
        /// The team name.
        /// </param>
        /// <returns>
        /// Instance of <see cref="TeamSetting"/>
        /// </returns>
        public TeamSetting Find(string teamName)
        {
            TeamSetting teamSetting = null;

            if (this.teamSettingCache.TryGetValue(teamName, out teamSetting))
            {
                return teamSetting;
            }

            return null;
        }

        /// <summary>
        /// Clear all informations.
        /// </summary>
        public void Clear()
        {
            // The dictionary is created in the constructor, so this check only guards.
            if (this.teamSettingCache != null)
            {
                this.teamSettingCache.Clear();
            }
        }

        /// <summary>
        /// Private Nested class. Initialize by CLR.
        /// </summary>
        private class Nested
        {
            internal static readonly TeamSettingRepository instance = new TeamSettingRepository();
        }
    }    
}
