namespace Battle
{
    using System;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;

    /// <summary>
    /// 스킬이 발동되었을 때.
    /// </summary>
    public class SkillEventArgs : EventArgs
    {
        /// <summary>
        /// 생성자.
        /// </summary>
        public SkillEventArgs(EntityId entityId, int skillId)
            : this(entityId, skillId, SkillTypes.None)
        {
        }

        /// <summary>
        /// 생성자.
        /// </summary>
        public SkillEventArgs(EntityId entityId, int skillId, SkillTypes skillType)
        {
            EntityId = entityId;
            SkillId = skillId;
            SkillType = skillType;
        }

        /// <summary>
        /// 스킬 사용자.
        /// </summary>
        public EntityId EntityId
        {
            get;
            // Unlike most event data here, these setters are public, so any handler can rewrite
            // the values that later handlers see.
            set;
        }

        /// <summary>
        /// 스킬 ID.
        /// </summary>
        public int SkillId
        {
            get;
            set;
        }

        /// <summary>
        /// 스킬 종류
        /// </summary>
        public SkillTypes SkillType
        {
            // Holds None whenever the shorter constructor is used, so handlers should not count on
            // a real type being set.
            get;
            set;
        }
    }
}
