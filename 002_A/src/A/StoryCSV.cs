/*
 * Loads story rows, each a page of localized content with character, position and type numbers.
 * Their ids are grouped under the key StoryId / 100, so a whole sequence of pages can be fetched
 * at once. The full OnTheFly and the single-id OnTheFly(int) both apply the locale, add the row to
 * dataTable and then record it in the group index, so the two stay in step. GetData runs the full
 * load before it reads the index.
 */
using System.Collections.Generic;
using System.Linq;

using SQLite;
using VALMEBEX.GameLogic.Data;

public class StoryCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
	[PrimaryKey]
	public int StoryId { get; set; }
	
	public int CharacterId { get; set; }
	
	public int BackCharacterId { get; set; }
	
	public int Position { get; set; }
	
	public int DisappearCharacterId { get; set; }
	
	public int DisappearPosition { get; set; }
	
	public int ClearNPC { get; set; }
	
	public int Type { get; set; }
	
	[LocaleText]
	public string Content { get; set; }

    [Ignore]
    public int PrimaryKey { get { return StoryId; } }

    [CSVDelimiter(";")]
    [Ignore]
    public bool IsValid { get { return StoryId != 0; } }
}


namespace A
{
    public partial class _J_StoryCsvRepositories : LocaleCSVRepository<int, StoryCSV>
    {
        /// <summary>
        /// Maps a group key to its story ids. Every id here is also a key of dataTable, because
        /// both are added in the same step.
        /// </summary>
        private Dictionary<int, List<int>> stageIdByChapterDic;

        private _J_StoryCsvRepositories()
        {
            stageIdByChapterDic = new Dictionary<int, List<int>>();
        }

        public override void OnTheFly()
        {
            if (onTheFlyCompleted)
            {
                return;
            }

			var csvs = Battle.SqliteStore.Instance.Query<StoryCSV>();
			
			// On a null result the completed flag stays false, so the next call runs the query
			// again.
			if (csvs == null)
			{
			    return;
			}

            foreach (var data in csvs)
            {
                if (data == null || !data.IsValid)
                {
                    continue;
                }

                // Skips rows already loaded, whether by an earlier single-id load or through a
                // repeated StoryId. This also keeps an id from being listed twice in its group.
                if (dataTable.ContainsKey(data.StoryId))
                {
                    continue;
                }
				
				ApplyLocale(data);
				
				dataTable.Add(data.StoryId, data);
                InitStoryByChapter(data);
            }

            onTheFlyCompleted = true;
        }
		
        public override void OnTheFly(int id)
        {
            if (dataTable.ContainsKey(id))
            {
                return;
            }
		
			var data = Battle.SqliteStore.Instance.Find<StoryCSV>((object)id);

			if (data == null || !data.IsValid)
			{
			    return;
			}
		
			ApplyLocale(data);
			
            dataTable.Add(data.StoryId, data);
            InitStoryByChapter(data);
        }
		
        /// <summary>
        /// A story belongs to the key StoryId / 100 (stage id * 10 + position, as StoryManager
        /// reads it); its ids are kept in the order added.
        /// </summary>
        private void InitStoryByChapter(StoryCSV data)
        {
            // Integer division drops the last two digits, so story 10312 goes under key 103.
            int chapter = data.StoryId / 100;
            List<int> storyIds;
            if (!stageIdByChapterDic.TryGetValue(chapter, out storyIds))
            {
                storyIds = new List<int>();
                stageIdByChapterDic.Add(chapter, storyIds);
            }
            // A story loaded earlier through OnTheFly(int) sits ahead of the ids added later by
            // the full load in its group.
            storyIds.Add(data.StoryId);
        }

        public override string LocaleQuery(LocaleCSVData sourceCSV)
        {
            var csv = sourceCSV as StoryCSV;
            if (csv != null)
            {
                return string.Format("select * from {0} where StoryId = {1}", localeTable, csv.StoryId);
            }

            return string.Empty;
        }

        public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
        {
            var csv = sourceCSV as StoryCSV;
            if (csv != null)
            {
                return string.Format("<{0}:{1}.{2}>", typeof(StoryCSV).Name, column, csv.StoryId);
            }

            return string.Empty;
        }

        public static _J_StoryCsvRepositories instance
        {
            get { return Nested.instance; }
        }

        private class Nested
        {
            internal static readonly _J_StoryCsvRepositories instance = new _J_StoryCsvRepositories();
        }

        /// <summary>
        /// The story pages of a key (stage id * 10 + position) in the order added, or null when
        /// that key has no story.
        /// </summary>
        public List<StoryCSV> GetData(int key)
        {
            OnTheFly();
            List<int> storyIds;
            if (!stageIdByChapterDic.TryGetValue(key, out storyIds))
            {
                return null;
            }
            // Builds a new list on each call. The indexer cannot miss, because every grouped id
            // was added to dataTable in the same step.
            return storyIds.Select(id => dataTable[id]).ToList();
        }
    }
}
