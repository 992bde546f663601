/*
 * Row type for the text of a tutorial step, keyed by the TutorialId and StepId pair. IsValid needs
 * a nonzero TutorialId and a StepId of zero or more, so step 0 counts as valid.
 */
namespace Assets.GameClient.Script.Data
{
    using VALMEBEX.GameLogic.Data;
    using GameData;
    using SQLite;

    public class TutorialTextCSV : LocaleCSVData, ISQLiteData
    {
        [CompositePrimaryKey]
        public int TutorialId { get; set; }

        [CompositePrimaryKey]
        public int StepId { get; set; }

        [LocaleText]
        public string TextData { get; set; }

        [Ignore]
        [Battle.Computed]
        [CSVDelimiter(";")]
        public bool IsValid
        {
            get { return TutorialId != 0 && StepId >= 0; }
        }
    }
}
