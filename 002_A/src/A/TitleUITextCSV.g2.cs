using System.Collections.Generic;

namespace A
{
    public partial class _J_TitleUITextCsvRepositories
    {
        /// <summary>
        /// The title text of this id in the language chosen in the options (Contents_EN for EN,
        /// Contents_CN for CN, else Contents). The rows are read from the store on first use; an id
        /// with no row gives an empty string.
        /// </summary>
        public string GetText(int textId)
        {
            if (!HasData)
            {
                string locale = DSLocaleManager.Instance.GetLocaleSuffix();
                List<TitleUITextCSV> rows = Battle.SqliteStore.Instance.Query<TitleUITextCSV>();
                if (rows != null)
                {
                    foreach (TitleUITextCSV row in rows)
                    {
                        string contents = (locale == "EN") ? row.Contents_EN : (locale == "CN") ? row.Contents_CN : row.Contents;
                        textIdDic[row.TextId] = new TitleUITextEntry { TextId = row.TextId, Contents = contents };
                    }
                }
            }

            TitleUITextEntry entry;
            return textIdDic.TryGetValue(textId, out entry) ? entry.Contents : string.Empty;
        }
    }
}
