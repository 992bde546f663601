/*
 * Serves UI strings from UITextCSV rows by TextId through LocaleCSVRepository<int, UITextCSV>,
 * which holds the rows in dataTable. GetText loads just the requested id and formats its Contents
 * with any arguments. Keys triggers the full load first.
 */
using VALMEBEX.GameLogic.Data;

namespace GameData
{
    // === UITextCSV Original Data Interface === //
    using SQLite;
    public class UITextRepository : LocaleCSVRepository<int, UITextCSV> 
	{
		private UITextRepository()
		{
			
		}        

		public override string LocaleQuery(LocaleCSVData sourceCSV)
		{
			var sourceData = sourceCSV as UITextCSV;
			if (sourceData != null)
			{
				return string.Format("select * from {0} where TextId = {1}", localeTable, sourceData.TextId);
			}
			return string.Empty;
		}
		
		public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
		{
			var source = sourceCSV as UITextCSV;
			if (source != null)
			{
				// For TextId 1001 and column Contents this gives <UITextCSV:Contents.1001>, and
				// GetText returns the same text for an id that has no row.
				return string.Format("<{0}:{1}.{2}>", typeof(UITextCSV).Name, column, source.TextId);	
			}
			return string.Empty;
		}

		public System.Collections.Generic.ICollection<int> Keys
		{
			get {
				OnTheFly();
				return dataTable.Keys;
			}
		}

		/// <summary>
		/// The UI text with this id, its {0}, {1}… filled with args. An id with no row gives the
		/// placeholder that DefaultLocaleText builds.
		/// </summary>
		public string GetText(int textId, params object[] args)
		{
			UITextCSV csv;
			OnTheFly(textId);
			if (!dataTable.TryGetValue(textId, out csv))
				return DefaultLocaleText(new UITextCSV { TextId = textId }, "Contents");
			// Without arguments, Contents is returned as it is, so braces in the text are not read
			// as format items and cannot make string.Format throw.
			if (args == null || args.Length == 0)
				return csv.Contents;
			return string.Format(csv.Contents, args);
		}

		public static UITextRepository Instance
		{
			get {
				return SingletonHolder.instance;
			}
		}

		private class SingletonHolder
		{
			internal static readonly UITextRepository instance;

			static SingletonHolder()
			{
				instance = new UITextRepository();
			}
		}
	}
}
