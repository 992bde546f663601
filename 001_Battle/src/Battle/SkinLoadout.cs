using VALMEBEX.GameLogic.Data;
using System;

namespace Battle
{
    /// <summary>
    /// 스킨 정보 클래스
    /// </summary>
    public class SkinLoadout : IComparable<SkinLoadout>, IEquatable<SkinLoadout>
    {
        /// <summary>
        /// Builds a loadout with no enchant options, no tag and an empty option list. Skin index
        /// and enchant counts stay 0.
        /// </summary>
        public SkinLoadout(int heroId, int skinId)
        {
            HeroId = heroId;
            SkinId = skinId;
            Option1 = SkinOptionData.Invalid;
            Option2 = SkinOptionData.Invalid;
            Option3 = SkinOptionData.Invalid;
            TagId = 0;
            ItemOptions = new ItemOptionList();
        }

        /// <summary>
        /// 스킨 정보로 생성
        /// </summary>
        public SkinLoadout(SkinData data, SkinSetting setting)
        {
            // Only data is checked here; setting is read without a null check.
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // Ids and tag come from data, while the index and enchant counts come from setting.
            SkinIndex = setting.Index;
            HeroId = data.HeroId;
            SkinId = data.SkinId;
            Option1 = data.SkinOption1;
            EnchantCount1 = setting.EnchantCount1;
            Option2 = data.SkinOption2;
            EnchantCount2 = setting.EnchantCount2;
            Option3 = data.SkinOption3;
            EnchantCount3 = setting.EnchantCount3;
            TagId = data.TagId;
            ItemOptions = new ItemOptionList();

            // An option whose OptionType is 0 adds nothing to ItemOptions. Filled options are
            // added in order 1, 2, 3, each scaled by its own enchant count.
            if (Option1.OptionType != 0)
            {
                ItemOptions.AddOption(Option1.OptionType, SkinOptionCalculator.Calculate(Option1, EnchantCount1));
            }

            if (Option2.OptionType != 0)
            {
                ItemOptions.AddOption(Option2.OptionType, SkinOptionCalculator.Calculate(Option2, EnchantCount2));
            }

            if (Option3.OptionType != 0)
            {
                ItemOptions.AddOption(Option3.OptionType, SkinOptionCalculator.Calculate(Option3, EnchantCount3));
            }
        }

        /// <summary>
        /// The shared empty loadout has SkinId 0. Because equality is by SkinId alone, any loadout
        /// with SkinId 0 counts as empty.
        /// </summary>
        private static readonly SkinLoadout empty = new SkinLoadout(0, 0);

        /// <summary>
        /// 빈 스킨 정보
        /// </summary>
        public static SkinLoadout Empty => empty;

        /// <summary>
        /// 유효한 스킨 정보 인지 여부
        /// </summary>
        public bool IsNotEmpty => !Equals(Empty);

        /// <summary>
        /// 영웅 번호
        /// </summary>
        public int HeroId { get; private set; }

        /// <summary>
        /// 스킨 번호
        /// </summary>
        public int SkinId { get; private set; }

        /// <summary>
        /// 스킨 인덱스
        /// </summary>
        public int SkinIndex { get; private set; }

        /// <summary>
        /// 인챈트 1
        /// </summary>
        public SkinOptionData Option1 { get; private set; }

        /// <summary>
        /// 인창트 강화 단계 1
        /// </summary>
        public int EnchantCount1 { get; private set; }

        /// <summary>
        /// 인챈트 2
        /// </summary>
        public SkinOptionData Option2 { get; private set; }

        /// <summary>
        /// 인챈트 강화 단계 2
        /// </summary>
        public int EnchantCount2 { get; private set; }

        /// <summary>
        /// 인챈트 3
        /// </summary>
        public SkinOptionData Option3 { get; private set; }

        /// <summary>
        /// 인챈트 강화 단계 3
        /// </summary>
        public int EnchantCount3 { get; private set; }

        /// <summary>
        /// 태그 아이디
        /// </summary>
        public int TagId { get; private set; }

        /// <summary>
        /// 착용중인 스킨 여부
        /// </summary>
        public bool HasTag => TagId != 0;

        /// <summary>
        /// 아이템에서 발생하는 총 옵션
        /// </summary>
        public ItemOptionList ItemOptions { get; private set; }

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is SkinLoadout other && Equals(other);

        /// <inheritdoc />
        public override int GetHashCode() => SkinId;

        /// <inheritdoc />
        public int CompareTo(SkinLoadout other)
        {
            // A null other returns -1, so a non-null loadout sorts before null.
            if (other == null)
            {
                return -1;
            }

            int num;
            // Order is by hero, then skin. Equals and GetHashCode use SkinId alone, so equal skins
            // on different heroes still compare as unequal in ordering.
            num = HeroId.CompareTo(other.HeroId);
            return num != 0 ? num : SkinId.CompareTo(other.SkinId);
        }

        /// <inheritdoc />
        public bool Equals(SkinLoadout other) => other != null && SkinId == other.SkinId;
    }
}
