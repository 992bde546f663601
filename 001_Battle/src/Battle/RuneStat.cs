using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Items;
using Newtonsoft.Json;
using System;

namespace Battle
{
    using VALMEBEX.GameLogic.Data;

    /// <summary>
    /// 룬 정보 클래스
    /// </summary>
    public class RuneStat : IComparable<RuneStat>, IEquatable<RuneStat>
    {
        /// <summary>
        /// Shared instance with hero 0, rune 0, no stat type, value 0 and no grade; HasStat is
        /// false for it.
        /// </summary>
        private static readonly RuneStat empty = new RuneStat(0, 0, ItemStatType.None, 0f, RuneGrade.None);

        /// <summary>
        /// 빈 룬 얻기
        /// </summary>
        public static RuneStat Empty => empty;

        /// <summary>
        /// 유효한 룬인지
        /// </summary>
        public bool HasStat => StatType != ItemStatType.None;

        // 영웅번호
        private int heroId;

        // 룬 인덱스
        private int runeIndex;

        // 룬 스탯 타입
        private ItemStatType statType;

        // 룬 스탯 값
        private float statValue;

        // 룬 등급 
        private RuneGrade grade;

        // 고유번호
        // 값 비교 속도 개선을 위해 미리 생성
        private int uniqueId;

        // 룬 타입
        private RuneType runeType;

        /// <summary>
        /// 기본 생성자
        /// </summary>
        public RuneStat() : this(ItemStatType.None, 0)
        {
        }

        /// <summary>
        /// 룬 타입, 값으로 생성
        /// </summary>
        public RuneStat(ItemStatType statType, float value) : this(0, 0, statType, value, RuneGrade.None)
        {
        }

        /// <summary>
        /// 모든 값을 지정해서 생성
        /// </summary>
        public RuneStat(int heroId, int runeIndex, ItemStatType statType, float value, RuneGrade grade)
        {
            // Every field is assigned before UniqueId is taken, because GetHashCode reads them
            // all.
            HeroId = heroId;
            RuneIndex = runeIndex;
            StatType = statType;
            Value = value;
            Grade = grade;
            // UniqueId is captured once here, and Equals checks it before the fields; setting a
            // property later does not update it.
            UniqueId = GetHashCode();
            // RuneType is derived from the stat type only at construction; setting StatType later
            // does not update it.
            RuneType = RuneTypeResolver.Resolve(statType);
        }

        /// <summary>
        /// 영웅 번호
        /// </summary>
        public int HeroId { get => heroId; set => heroId = value; }

        /// <summary>
        /// 룬 인덱스
        /// </summary>
        public int RuneIndex { get => runeIndex; set => runeIndex = value; }

        /// <summary>
        /// 스탯 타입
        /// </summary>
        public ItemStatType StatType { get => statType; set => statType = value; }

        /// <summary>
        /// 스탯 값
        /// </summary>
        public float Value { get => statValue; set => statValue = value; }

        /// <summary>
        /// 룬 등급
        /// </summary>
        public RuneGrade Grade { get => grade; set => grade = value; }

        /// <summary>
        /// 고유 번호
        /// </summary>
        [JsonIgnore]
        public int UniqueId { get => uniqueId; private set => uniqueId = value; }

        /// <summary>
        /// 룬 타입
        /// </summary>
        [JsonIgnore]
        public RuneType RuneType { get => runeType; private set => runeType = value; }

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is RuneStat other && Equals(other);

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Fields are folded in by multiplying by 397 and XOR-ing. For example, RuneIndex 1
            // then HeroId 2 gives 0*397^1 = 1, then 1*397^2 = 399.
            int num = 0;
            num = num * 397 ^ RuneIndex;
            num = num * 397 ^ HeroId;
            num = num * 397 ^ (int)StatType;
            // The float value goes through MathHelper.ToInt32, so values that map to the same
            // integer hash alike.
            num = num * 397 ^ MathHelper.ToInt32(Value);
            return num * 397 ^ Convert.ToInt32(Grade);
        }

        /// <inheritdoc />
        public int CompareTo(RuneStat other)
        {
            if (other == null)
            {
                return 0;
            }

            // Order is by hero first, then rune type, grade and stat type. Value and RuneIndex
            // never take part, so two runes can compare as 0 while not being Equal.
            int num = HeroId.CompareTo(other.HeroId);
            if (num == 0)
            {
                num = RuneType.CompareTo(other.RuneType);
                if (num != 0)
                {
                    return num;
                }

                num = Grade.CompareTo(other.Grade);
                if (num != 0)
                {
                    return num;
                }

                return StatType.CompareTo(other.StatType);
            }

            return num;
        }

        /// <inheritdoc />
        public bool Equals(RuneStat other) => other != null && UniqueId == other.UniqueId && HeroId == other.HeroId && RuneIndex == other.RuneIndex
            && StatType == other.StatType && Value == other.Value && Grade == other.Grade;

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            UniqueId = GetHashCode();
            RuneType = RuneTypeResolver.Resolve(StatType);
        }
    }
}
