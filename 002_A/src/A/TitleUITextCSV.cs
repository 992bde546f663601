using System.Collections.Generic;

using VALMEBEX.GameLogic.Data;

/// <summary>
/// Text row carrying a separate column per language.
/// </summary>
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
    /// <summary>
    /// Singleton store of title screen texts keyed by TextId.
    /// </summary>
    public partial class _J_TitleUITextCsvRepositories : IDataRepository
    {
		/// <summary>
		/// One text entry in the language chosen for the title screen.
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
		
        /// <summary>
        /// False until at least one text has been added.
        /// </summary>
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
    }
}
