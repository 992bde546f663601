/*
 * Loads loading-screen tips once from the SQLite store and picks a random tip for a scene
 * category. OnTheFly calls ApplyLocale on each row before Add, so tipTexts stores Text as it
 * stands after that call. tipTable keeps the row itself for its SceneTypes.
 * GetRandomLoadingTipByCategory loads on demand, filters tips by category, then reads the chosen
 * text from tipTexts.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

namespace A
{
  /// <summary>
  /// 로딩 팁 저장소
  /// </summary>
  public partial class LoadingTipRepository : LocaleCSVRepository, IDataRepository
  {
    private Dictionary<int, Loading_TipCSV> tipTable;
    private Dictionary<int, string> tipTexts;

    private LoadingTipRepository()
    {
      tipTable = new Dictionary<int, Loading_TipCSV>();
      tipTexts = new Dictionary<int, string>();
    }

    public override void OnTheFly()
    {
      if (onTheFlyCompleted)
        return;

      var SceneTips = Battle.SqliteStore.Instance.Query<Loading_TipCSV>();
      if (SceneTips == null)
        return;

      foreach (Loading_TipCSV locale in SceneTips)
      {
        if (locale == null || !locale.IsValid)
          continue;

        // A LoadingId already seen is skipped, so the first row for each id wins.
        if (tipTexts.ContainsKey(locale.LoadingId))
          continue;

        ApplyLocale(locale);

        Add(locale);
      }

      onTheFlyCompleted = true;
    }

    protected override string LocaleQuery<T>(T sourceCSV)
    {
      var csv = sourceCSV as Loading_TipCSV;
      if (csv != null)
      {
        return string.Format("select * from {0} where LoadingId = {1}", localeTable, csv.LoadingId);
      }
      return string.Empty;
    }

    protected override string DefaultLocaleText<T>(T sourceCSV, string column)
    {
      var csv = sourceCSV as Loading_TipCSV;
      if (csv != null)
      {
        return string.Format("<{0}:{1}.{2}>", typeof (Loading_TipCSV).Name, column, csv.LoadingId);
      }
      return string.Empty;
    }

    private void Add(Loading_TipCSV tip)
    {
      tipTable[tip.LoadingId] = tip;
      tipTexts[tip.LoadingId] = tip.Text;
    }

    /// <summary>
    /// A random tip among those whose SceneTypes list (';'-separated) holds the category, or an
    /// empty string when none does.
    /// </summary>
    public string GetRandomLoadingTipByCategory(int category)
    {
      OnTheFly();
      List<int> ids = new List<int>();
      foreach (Loading_TipCSV tip in tipTable.Values)
      {
        // Matching is on whole entries after splitting on ';'. For example, SceneTypes "1;12"
        // matches category 12 but not 2, and whitespace around an entry prevents a match.
        if (tip.SceneTypes != null && System.Array.IndexOf(tip.SceneTypes.Split(';'), category.ToString()) >= 0)
          ids.Add(tip.LoadingId);
      }
      if (ids.Count == 0)
        return string.Empty;
      // UnityEngine.Random.Range with int arguments excludes the upper bound, so the index is
      // always a valid position in ids.
      return tipTexts[ids[UnityEngine.Random.Range(0, ids.Count)]];
    }

    public static LoadingTipRepository Instance
    {
      get { return Holder.instance; }
    }

    public void CheckValidity()
    {
    }

    public bool HasData
    {
      get { return tipTexts != null && tipTexts.Count > 0; }
    }

    private class Holder
    {
      internal static readonly LoadingTipRepository instance;

      static Holder()
      {
        instance = new LoadingTipRepository();
      }
    }
  }
}
