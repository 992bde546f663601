/*
 * Maps a tag id to how the tag is shown: a color type number, a localized tag name, and icons for
 * the activated and disabled states. The repository singleton adds only two things: how to find a
 * row's locale text, and the placeholder text for a column.
 */
using SQLite;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

public class TagRepresentationCsv : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
	[PrimaryKey]
	public int Id { get; set; }
	
	public int ColorType { get; set; }
	
	[LocaleText]
	public string TagName { get; set; }
	
	public string IconActivated { get; set; }
	
	public string IconDisabled { get; set; }

    [Ignore]
    public int PrimaryKey { get { return Id; } }

    [Ignore]
    public bool IsValid { get { return Id != 0; } }
}



namespace A
{
    public class _J_TagRepresentationCsvRepositories : LocaleCSVRepository<int, TagRepresentationCsv>
    {
        private _J_TagRepresentationCsvRepositories()
        {
        }
		
		public override string LocaleQuery(LocaleCSVData sourceCSV)
        {
            var csv = sourceCSV as TagRepresentationCsv;
            if (csv != null)
            {
                // Selects the locale row through its Id column, for example "where Id = 12".
                return string.Format("select * from {0} where Id = {1}", localeTable, csv.Id);
            }

            return string.Empty;
        }
		
		public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
        {
            var csv = sourceCSV as TagRepresentationCsv;
            if (csv != null)
            {
                // For column TagName of tag 12 this gives <TagRepresentationCsv:TagName.12>. Any
                // other row type gets an empty string.
                return string.Format("<{0}:{1}.{2}>", typeof(TagRepresentationCsv).Name, column, csv.Id);
            }

            return string.Empty;
        }
		
        public static _J_TagRepresentationCsvRepositories instance
        {
            get { return Nested.instance; }
        }

        private class Nested
        {
            internal static readonly _J_TagRepresentationCsvRepositories instance = new _J_TagRepresentationCsvRepositories();
        }
    }
}
