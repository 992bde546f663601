/*
 * Holds story title rows, each giving a localized title and name for the story ids from
 * StartStoryId to EndStoryId. Callers can list the loaded ids or find the title that covers a
 * given story. Both ids and GetData load the whole table before reading it.
 */
using System.Collections.Generic;
using System.Linq;

using SQLite;
using VALMEBEX.GameLogic.Data;

public class StoryTitleCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
	[PrimaryKey]
	public int StoryTitleId { get; set; }
	
	public int StartStoryId { get; set; }
	
	public int EndStoryId { get; set; }
	
	[LocaleText]
	public string Title { get; set; }
	
	[LocaleText]
	public string Name { get; set; }

    [Ignore]
    public int PrimaryKey { get { return StoryTitleId; } }

    [CSVDelimiter(";")]
    [Ignore]
    public bool IsValid { get { return StoryTitleId != 0; } }
}


namespace A
{
    public class _J_StoryTitleUITextRepositories : LocaleCSVRepository<int, StoryTitleCSV>
    {
        private _J_StoryTitleUITextRepositories()
        {
        }

        public override string LocaleQuery(LocaleCSVData sourceCSV)
        {
            var csv = sourceCSV as StoryTitleCSV;
            if (csv != null)
            {
                // Fetches the locale row with the same StoryTitleId.
                return string.Format("select * from {0} where StoryTitleId = {1}", localeTable, csv.StoryTitleId);
            }

            return string.Empty;
        }

        public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
        {
            var csv = sourceCSV as StoryTitleCSV;
            if (csv != null)
            {
                // For column Title of row 3 this gives <StoryTitleCSV:Title.3>. Any other row type
                // gets an empty string.
                return string.Format("<{0}:{1}.{2}>", typeof(StoryTitleCSV).Name, column, csv.StoryTitleId);
            }

            return string.Empty;
        }

        public IEnumerable<int> ids
        {
            get
            {
                OnTheFly();

                return dataTable.Keys;
            }
        }

        public static _J_StoryTitleUITextRepositories instance
        {
            get { return Nested.instance; }
        }

        private class Nested
        {
            internal static readonly _J_StoryTitleUITextRepositories instance = new _J_StoryTitleUITextRepositories();
        }

        /// <summary>
        /// The title row whose StartStoryId..EndStoryId range holds this story, or null.
        /// </summary>
        public StoryTitleCSV GetData(int storyId)
        {
            OnTheFly();
            // Both ends are inclusive, and the rows are scanned one by one. With a row spanning
            // 1000 to 1099, story 1099 matches but 1100 does not. When ranges overlap, the row
            // found first in the table's enumeration wins.
            return dataTable.Values.FirstOrDefault(title => title.StartStoryId <= storyId && storyId <= title.EndStoryId);
        }
    }
}
