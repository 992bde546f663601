using System.IO;
using System.Text;

namespace VALMEBEX.Core.IO
{
	/// <summary>
	/// Reads and writes whole text files (table data, dumps, saved summaries).
	/// </summary>
	public static class TextFileHelper
	{
		public static string Load(string filePath)
		{
			return Load(filePath, Encoding.UTF8);
		}

		public static string Load(string filePath, Encoding encoding)
		{
			return File.ReadAllText(filePath, encoding);
		}

		public static void Save(string filePath, string text)
		{
			var directory = Path.GetDirectoryName(filePath);
			if (string.IsNullOrEmpty(directory) == false)
				Directory.CreateDirectory(directory);

			File.WriteAllText(filePath, text, new UTF8Encoding(false));
		}
	}
}
