/*
 * Stores, for each hero grade key, only the PointPerHeroGrade float from its ConquestGradeInfoCSV
 * row. The SQLiteRepository base does the loading and keying, and one shared instance serves all
 * callers.
 */
using VALMEBEX.GameLogic.Data;

namespace Assets.GameClient.Script.Data.DataRepository
{
    public class ConquestGradeInfoRepository : SQLiteRepository<int, ConquestGradeInfoCSV, float>, IDataRepository
    {
        private ConquestGradeInfoRepository()
        {
        }

        /// <summary>
        /// The rest of the row is dropped; callers receive just this number.
        /// </summary>
        public override float Translate(ConquestGradeInfoCSV csv)
        {
            return csv.PointPerHeroGrade;
        }

        public static ConquestGradeInfoRepository Instance
        {
            get
            {
                return InstanceHolder.instance;
            }
        }

        private class InstanceHolder
        {
            internal static readonly ConquestGradeInfoRepository instance;

            static InstanceHolder()
            {
                instance = new ConquestGradeInfoRepository();
            }

            public InstanceHolder()
            {
            }
        }
    }
}
