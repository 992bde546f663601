namespace VALMEBEX.GameLogic.Data
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Newtonsoft.Json;
    using Battle;
    using VALMEBEX.GameLogic.Character;
    using VALMEBEX.GameLogic.Logic;

    /// <summary>
    /// 전투에 필요한 팀 정보
    /// </summary>
    [System.Serializable]
    public class TeamSetting
    {
        private Dictionary<int, int> guildSupport;
        private Dictionary<int, HeroSetting> squad;
        private List<int> cards;

        /// <summary>
        /// Constructs an empty team setting.
        /// </summary>
        public TeamSetting()
        {
            // A fresh setting carries sentinel ids (-1, Invalid) until filled in.
            this.InvokerId = EntityId.Invalid;
            this.AccountId = -1;
            this.TeamId    = -1;

            this.InitialTarget = -1;
            this.InitialOrder = HeroOrder.None;

            this.Formation = FormationTypes.None;
            this.FormationBuffFront = 0;
            this.FormationBuffRear = 0;
            this.FormationBuffCommon = 0;

            this.TeamName  = string.Empty;

            this.squad = new Dictionary<int, HeroSetting>();

            this.cards = new List<int>();

            this.guildSupport = new Dictionary<int, int>();
        }

        /// <summary>
        /// Constructs the teamsetting from team object
        /// </summary>
        /// <param name="team">
        /// Instance of <see cref="Team"/>
        /// </param>
        public TeamSetting(Team team)
        {
            this.InvokerId = team.TeamInvoker.EntityId;
            this.TeamId = team.Id;
            this.AccountId = team.AccountId;

            this.InitialTarget = team.InitialTarget;
            this.InitialOrder = team.InitialOrder;

            this.Formation = team.Formation.Type;

            this.FormationBuffCommon = team.GetFormationBuff(FormationBuffPositionType.Common);
            this.FormationBuffFront = team.GetFormationBuff(FormationBuffPositionType.Front);
            this.FormationBuffRear = team.GetFormationBuff(FormationBuffPositionType.Rear);

            // Guild support is never copied from the team here, so it always starts empty.
            this.guildSupport = new Dictionary<int, int>();

            this.TeamName = team.Name;

            this.squad = new Dictionary<int, HeroSetting>();

            foreach (var item in team.MemberMap)
            {
                // Token members are skipped and never serialized with the squad.
                if (item.Value.Token == true) continue;

                HeroSetting setting = new HeroSetting(item.Value);

                // Keys keep the team's member slot numbers, so gaps in slots stay as gaps.
                this.squad.Add(item.Key, setting);
            }

            this.cards = new List<int>();

            // Card ids are kept in the order of the team's slots.
            foreach (var item in team.Slots)
            {
                this.cards.Add(item.Id);
            }
        }

        /// <summary>
        /// Gets or sets the invoker's entity id.
        /// </summary>
        public EntityId InvokerId { get; set; }

        /// <summary>
        /// Gets or sets the account id.
        /// </summary>
        public int AccountId { get; set; }

        /// <summary>
        /// Gets or sets the team id.
        /// </summary>
        public int TeamId { get; set; }

        /// <summary>
        /// Gets or sets the initial target.
        /// </summary>
        [DefaultValue(-1)]
        public int InitialTarget { get; set; }

        /// <summary>
        /// Gets or sets the initial order.
        /// </summary>
        [DefaultValue(HeroOrder.None)]
        public HeroOrder InitialOrder { get; set; }

        /// <summary>
        /// Gets or sets the formation.
        /// </summary>
        [DefaultValue(FormationTypes.None)]
        public FormationTypes Formation { get; set; }

        /// <summary>
        /// Team's formation buff for Front position.
        /// </summary>
        public int FormationBuffFront {get; set;}

        /// <summary>
        /// Team's formation buff for Rear position.
        /// </summary>
        public int FormationBuffRear { get; set; }

        /// <summary>
        /// Team's formation buff for Common.
        /// </summary>
        public int FormationBuffCommon {get; set;}

        /// <summary>
        /// 팀의 길드지원효과 목록
        /// </summary>
        public IDictionary<int, int> GuildSupport
        {
            get { return this.guildSupport; }
        }

        /// <summary>
        /// The name of team.
        /// </summary>
        public string TeamName { get; set; }

        /// <summary>
        /// The dictionary of HeroSettings by index
        /// </summary>
        public IDictionary<int, HeroSetting> SquadWithFormationSlot
        {
            // The same live dictionary is handed out, so callers can change the squad directly.
            get { return this.squad; }
        }

        /// <summary>
        /// Null이 들어있지 않은 HeroSetting 컬렉션
        /// </summary>
        [JsonIgnore]
        public IEnumerable<HeroSetting> Squad
        {
            // Values only; slot keys are lost, and the order follows the dictionary, not the slot
            // number.
            get { return squad.Values; }
        }

        /// <summary>
        /// The collection of strategy cards.
        /// </summary>
        public IList<int> StrategyCards
        {
            get { return cards; }
        }

        /// <summary>
        /// The add hero setting.
        /// </summary>
        /// <param name="setting">
        /// The setting.
        /// </param>
        public void AddHeroSetting(HeroSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // 다음 인덱스 계산
            int nextIndex = 0;

            // Picks the last key in enumeration order whose successor is free; with keys 0,1,3 it
            // may return 2 or 4, and with an empty squad it returns 0.
            foreach (int index in this.squad.Keys)
            {
                if (!this.squad.ContainsKey(index + 1))
                {
                    nextIndex = index + 1;
                }
            }

            this.DeployHeroSetting(nextIndex, setting);
        }

        /// <summary>
        /// 지정된 인덱스에 영웅을 배치한다.
        /// 이미 영웅이 배치돼 있다면 대체한다.
        /// </summary>
        /// <param name="slot">
        /// The slot.
        /// </param>
        /// <param name="setting">
        /// The setting.
        /// </param>
        public void DeployHeroSetting(int slot, HeroSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // Removing first lets Add replace an existing hero without throwing.
            if (this.squad.ContainsKey(slot))
            {
                this.squad.Remove(slot);
            }

            this.squad.Add(slot, setting);
        }

        /// <summary>
        /// The remove hero setting.
        /// </summary>
        /// <param name="slot">
        /// The slot.
        /// </param>
        public void RemoveHeroSetting(int slot)
        {
            this.squad.Remove(slot);
        }

        /// <summary>
        /// The get hero setting.
        /// </summary>
        /// <param name="slot">
        /// The slot.
        /// </param>
        /// <returns>
        /// Instance of <see cref="HeroSetting"/>
        /// </returns>
        public HeroSetting GetHeroSetting(int slot)
        {
            HeroSetting setting;

            if (this.squad.TryGetValue(slot, out setting))
            {
                return setting;
            }

            return null;
        }

        /// <summary>
        /// List 컨테이너 내에서 유효하지 않은 데이터(-1)를 제거한다.
        /// </summary>
        public void RemoveInvalid()
        {
            // Keys are gathered first because a dictionary cannot be changed while it is
            // enumerated.
            List<int> removeList = new List<int>();

            foreach (KeyValuePair<int, HeroSetting> KVP in this.squad)
            {
                // A null entry or a hero id of -1 counts as an empty slot.
                if (KVP.Value == null || KVP.Value.HeroId == -1)
                {
                    removeList.Add(KVP.Key);
                }
            }

            foreach (int key in removeList)
            {
                this.RemoveHeroSetting(key);
            }

            // Cards with id -1 are dropped.
            this.cards.RemoveAll((id) => { return (id == -1) ? true : false; });

            // Runs after the null entries are removed, so no setting here is null.
            foreach (HeroSetting setting in this.squad.Values)
            {
                setting.RemoveInvalid();
            }
        }
    }
}
