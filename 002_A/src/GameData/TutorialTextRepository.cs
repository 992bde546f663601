/*
 * Supplies the locale lookup for tutorial text rows to LocaleCSVRepository. LocaleQuery builds SQL
 * that selects the localeTable row with the same TutorialId and StepId, and DefaultLocaleText
 * builds a placeholder naming the type, the column and both ids. Either method returns an empty
 * string when given anything other than a TutorialTextCSV. Instance creates the single repository
 * on first use.
 */
namespace GameData
{
    using VALMEBEX.GameLogic.Data;
    using System.Collections.Generic;

    // === TutorialTextCSV Original Data Interface === //
    using Assets.GameClient.Script.Data;
    using SQLite;
    
    /// <summary>
    /// TutorialTextCSV 원본 데이터로부터 Locale 가능한 데이터를 생성하는 구조를 가진 클래스
    /// </summary>
    internal class TutorialTextRepository : LocaleCSVRepository 
    {
        private readonly Dictionary<KeyValuePair<int, int>, string> dataInUsed = new Dictionary<KeyValuePair<int, int>, string>();

        /// <summary>
        /// Locale 할 데이터를 찾는 쿼리를 만들어준다.
        /// </summary>
        protected override string LocaleQuery<T>(T sourceCSV)
        {
            var sourceData = sourceCSV as TutorialTextCSV;
            if (sourceData != null)
            {
                return string.Format("select * from {0} where TutorialId = {1} and StepId = {2}", localeTable, sourceData.TutorialId, sourceData.StepId);
            }
            return string.Empty;            
        }

        protected override string DefaultLocaleText<T>(T sourceCSV, string column)
        {
            var source = sourceCSV as TutorialTextCSV;
            if (source != null)
            {
                // For TutorialId 3, StepId 0 and column TextData this gives
                // <TutorialTextCSV:TextData.3/0>.
                return string.Format("<{0}:{1}.{2}/{3}>", typeof(TutorialTextCSV).Name, column, source.TutorialId, source.StepId);   
            }
            return string.Empty;
        }

        public static TutorialTextRepository Instance
        {
            get {
                return SingletonHolder.instance;
            }
        }

        private class SingletonHolder
        {
            internal static readonly TutorialTextRepository instance;

            static SingletonHolder()
            {
                instance = new TutorialTextRepository();
            }
        }
    }
}
