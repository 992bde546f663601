/*
 * Holds a list of reserved words read from an encrypted text file and answers whether a word is
 * one of them or whether a text contains one. Load must run before the checks, which only see what
 * the last Load read.
 */
using System.Collections.Generic;
using System.Linq;

public class ReservedWordRepository : VALMEBEX.GameLogic.Data.IDataRepository
{
    public List<string> cReservedWords;

    private ReservedWordRepository()
    {
        cReservedWords = new List<string>();
    }

    public static ReservedWordRepository Instance
    {
        get { return Nested.instance; }
    }

    private class Nested
    {
        static Nested()
        {
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        internal static readonly ReservedWordRepository instance = new ReservedWordRepository();
    }

  public void CheckValidity()
  {
  }

  public bool HasData
  {
      get { return cReservedWords != null && cReservedWords.Count > 0; }
  }

  public void Load(string rootPath)
  {
      // Clearing first means a repeated Load replaces the list rather than adding to it.
      cReservedWords.Clear();
      var filePath = System.IO.Path.Combine(rootPath, "reserved_kr.csv");
      var contents = VALMEBEX.Core.IO.TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);
      // The file's text is decrypted through StringCipher before being split, one reserved word
      // per line.
      string decrypted = VALMEBEX.Core.IO.StringCipher.Decrypt(contents, "dkfdntmxhxlq123");
      var sr = new System.IO.StringReader(decrypted);
      string line;
      while ((line = sr.ReadLine()) != null)
      {
          cReservedWords.Add(line);
      }
  }

  public bool IsReservedWord(string word)
  {
      // Only the input is trimmed, and the comparison is exact and case-sensitive, while
      // ContainsReservedWord ignores case and matches substrings.
      word = word.Trim();
      if (string.IsNullOrEmpty(word)) return false;

      for (int i = 0; i < cReservedWords.Count; i++)
      {
          if (word == cReservedWords[i]) return true;
      }

      return false;
  }

  public bool ContainsReservedWord(string text)
  {
      if (string.IsNullOrEmpty(text)) return false;

      for (int i = 0; i < cReservedWords.Count; i++)
      {
          if (text.ToLower().Contains(cReservedWords[i].ToLower())) return true;
      }

      return false;
  }
}
