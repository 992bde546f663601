using VALMEBEX.Core;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Items;
using Battle;

namespace VALMEBEX.GameLogic.Data
{
    /// <summary>
    /// 아이템 세트 정보
    /// </summary>
    public class ItemSetData
    {
        /// <summary>
        /// 생성자
        /// </summary>
        public ItemSetData()
        {
            SetMembers = new List<int>();
            ItemOptions = new ItemOptionList();
            SetName = string.Empty;
        }

        /// <summary>
        /// 세트 고유 id
        /// </summary>
        public int ItemSetId { get; set; }

        /// <summary>
        /// 세트에 속한 아이템 id 집합
        /// </summary>
        public IList<int> SetMembers { get; private set; }

        /// <summary>
        /// 세트 효과 옵션
        /// </summary>
        public ItemOptionList ItemOptions { get; private set; }

        /// <summary>
        /// 세트 효과 설명
        /// </summary>
        public string SetName { get; set; }

        /// <summary>
        /// 세트 옵션을 추가한다.
        /// </summary>
        public void AddOption(ItemStatType stat, float value)
        {
            ItemOptions.AddValue(stat, value);
        }

        /// <summary>
        /// 연결된 아이템 수에 대응하는 세트 효과 옵션
        /// </summary>
        public IEnumerable<ItemOption> GetSetOptions(int setElementCount)
        {
            // Returns null, not an empty sequence, below two pieces, so callers must check for
            // null.
            if (setElementCount < 2)
            {
                return null;
            }

            // Option index k applies at k+2 pieces. Example: 3 pieces take the first two options
            // and keep only the active ones.
            return ItemOptions.Take(setElementCount - 1).Where(option => option.IsActive);
        }

        /// <summary>
        /// 입력된 ID 집합에 대해 세트 ID에 매칭되는 세트 개수를 반환한다
        /// </summary>
        public int GetSetElementCount(IEnumerable<int> equipments)
        {
            IEnumerable<int> setElements = SetMembers.Intersect(equipments);

            // Zero ids are excluded so that empty equipment slots and empty member columns are not
            // counted. Intersect also removes duplicates.
            return setElements.Count(item => item != 0);
        }


        /// <summary>
        /// 착용 장비에 따른 세트 효과 옵션
        /// </summary>
        public IEnumerable<ItemOption> GetSetOptions(IEnumerable<int> equipments)
        {
            var setElementCount = GetSetElementCount(equipments);
            return GetSetOptions(setElementCount);
        }

        /// <summary>
        /// 세트 효과를 발동시키는 최소 아이템 개수
        /// </summary>
        public int MinOptionSetPieceCount
        {
            get
            {
                for (int optionedSetCount = 0; optionedSetCount < ItemOptions.Count; ++optionedSetCount)
                {
                    if (ItemOptions[optionedSetCount].IsActive)
                    {
                        // Index 0 means two pieces, hence the +2. Returns 0 when no option is
                        // active.
                        return optionedSetCount + 2;
                    }
                }

                return 0;
            }

        }

        /// <summary>
        /// 세트 효과를 발동시키는 최대 아이템 개수
        /// </summary>
        public int MaxOptionSetPieceCount
        {
            get
            {
                for (int optionedSetCount = ItemOptions.Count - 1; optionedSetCount >= 0; --optionedSetCount)
                {
                    if (ItemOptions[optionedSetCount].IsActive)
                    {
                        // Same index-to-piece mapping as the minimum, but scanning from the end.
                        return optionedSetCount + 2;
                    }
                }

                return 0;
            }
        }
    }
}
