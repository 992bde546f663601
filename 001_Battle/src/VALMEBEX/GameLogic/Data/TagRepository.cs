namespace VALMEBEX.GameLogic.Data
{
    using System.Collections.Generic;
    using System.Linq;
    using Battle;
    using VALMEBEX.Core.IO;

    /// <summary>
    /// The tag repository.
    /// </summary>
    public class TagRepository : SQLiteRepository<int, TagCSV, TagData>, IDataRepository
    {
        private TagRepository()
        {
        }

        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static TagRepository Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        /// <summary>
        /// Gets the ids.
        /// </summary>
        public IEnumerable<int> Ids
        {
            get
            {
                // Runs the base class's on-the-fly loading before the table is read, so ids come
                // from a populated table.
                this.OnTheFly();

                // Keys are returned in ascending order, independent of the dictionary's insertion
                // order.
                return this.dataTable.Keys.OrderBy(item => item);
            }
        }

        /// <summary>
        /// The load.
        /// </summary>
        /// <param name="filePath">
        /// The file path.
        /// </param>
        public void Load(string filePath)
        {
            // Reloading replaces every entry rather than merging with what was loaded before.
            if (this.dataTable.Count > 0)
            {
                this.dataTable.Clear();
            }

            string text = TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);

            IList<TagCSV> list = CsvParser.Parse<TagCSV>(text);

            foreach (TagCSV csv in list)
            {
                // Dictionary.Add throws on a duplicate id, so a file with a repeated id aborts the
                // load partway.
                this.dataTable.Add(csv.Id, new TagData(csv));
            }

            // Marks loading as done after a full file load.
            this.onTheFlyCompleted = true;
        }

        /// <summary>
        /// The find.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// Instance of <see cref="TagData"/>
        /// </returns>
        public TagData Find(int id)
        {
            if (this.dataTable == null)
            {
                return null;
            }

            // Gives the base class a chance to load this single id before the lookup.
            this.OnTheFly(id);

            TagData data = null;

            if (this.dataTable.TryGetValue(id, out data))
            {
                return data;
            }

            return null;
        }

        /// <summary>
        /// The encode.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <returns>
        /// Instance of <see cref="TagCSV"/>
        /// </returns>
        public override TagCSV Encode(TagData data)
        {
            return new TagCSV(data);
        }

        /// <summary>
        /// The translate.
        /// </summary>
        /// <param name="csv">
        /// The csv.
        /// </param>
        /// <returns>
        /// Instance of <see cref="TagData"/>
        /// </returns>
        public override TagData Translate(TagCSV csv)
        {
            return new TagData(csv);
        }

        /// <summary>
        /// The add.
        /// </summary>
        /// <param name="csv">
        /// The csv.
        /// </param>
        public void Add(TagCSV csv)
        {
            if (csv == null)
            {
                return;
            }

            // 중복데이터 제거, 덮어씌우기만 함.
            if (this.dataTable.ContainsKey(csv.Id))
            {
                this.dataTable.Remove(csv.Id);
            }

            this.dataTable.Add(csv.Id, new TagData(csv));
        }

        /// <summary>
        /// Private Nested class, initialize by CLR.
        /// </summary>
        private class Nested
        {
            internal static readonly TagRepository instance = new TagRepository();
        }
    }   
}
