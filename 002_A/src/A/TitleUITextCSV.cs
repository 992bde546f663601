/*
 * Serves UI text by id. Each row holds a description and the contents in three languages. The
 * repository keeps one entry per id, holding only the chosen language's contents. GetText fills
 * that map on first use, while ids and HasData only report what has been loaded so far.
 */
using System.Collections.Generic;

using VALMEBEX.GameLogic.Data;

public class TitleUITextCSV
{
	public int TextId { get; set; }
	
	public string Description { get; set; }
	
	public string Contents { get; set; }
	
	public string Contents_EN { get; set; }
	
	public string Contents_CN { get; set; }
}

namespace A
{
    public class _J_TitleUITextCsvRepositories : IDataRepository
    {
		/// <summary>
		/// Holds one id and the single language string picked for it at load time.
		/// </summary>
		public class TitleUITextEntry
		{
			int textId;
			string contents;
			
			public int TextId
			{
				get { return textId; }
				set { textId = value; }
			}
			
			public string Contents
			{
				get { return contents; }
				set { contents = value; }
			}
		}
		
		private Dictionary<int, TitleUITextEntry> textIdDic;
		
		private _J_TitleUITextCsvRepositories()
        {
			textIdDic = new Dictionary<int, TitleUITextEntry>();
        }
		
        public ICollection<int> ids
        {
            get { return textIdDic.Keys; }
        }
		
        public bool HasData
        {
            get { return textIdDic != null && textIdDic.Count > 0; }
        }

        public static _J_TitleUITextCsvRepositories instance
        {
            get { return Nested.instance; }
        }

        public void CheckValidity()
        {
        }
		
        private class Nested
        {
            internal static readonly _J_TitleUITextCsvRepositories instance = new _J_TitleUITextCsvRepositories();
        }

        /// <summary>
        /// The title text of this id in the language chosen in the options (Contents_EN for EN,
        /// Contents_CN for CN, else Contents). The rows are read from the store on first use; an id
        /// with no row gives an empty string.
        /// </summary>
        public string GetText(int textId)
        {
            // The map is filled only while it is empty, so the language read here stays in effect
            // even if the locale suffix changes later. If the query returns no rows, the next call
            // queries again.
            if (!HasData)
            {
                string locale = DSLocaleManager.Instance.GetLocaleSuffix();
                List<TitleUITextCSV> rows = Battle.SqliteStore.Instance.Query<TitleUITextCSV>();
                if (rows != null)
                {
                    foreach (TitleUITextCSV row in rows)
                    {
                        string contents = (locale == "EN") ? row.Contents_EN : (locale == "CN") ? row.Contents_CN : row.Contents;
                        // Assigning by index lets a later row with a repeated TextId replace the
                        // earlier one instead of throwing.
                        textIdDic[row.TextId] = new TitleUITextEntry { TextId = row.TextId, Contents = contents };
                    }
                }
            }

            TitleUITextEntry entry;
            return textIdDic.TryGetValue(textId, out entry) ? entry.Contents : string.Empty;
        }
    }
}
