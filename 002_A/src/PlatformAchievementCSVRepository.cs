/*
 * Loads platform achievement rows from a UTF-8 CSV file and maps completed mission ids to
 * achievement ids. Load replaces any rows already held and marks on-the-fly loading as done.
 * Lookups call the inherited OnTheFly first.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.Core.IO;
using VALMEBEX.Core;

using VALMEBEX.GameLogic.Data;

public class PlatformAchievementCSVRepository : SQLiteRepository<int, PlatformAchievementCSV>, IDataRepository
{
    PlatformAchievementCSVRepository() { }

    public static PlatformAchievementCSVRepository Instance
    {
        get { return Nested.instance; }
    }

    /// <summary>
    /// Rows are keyed by Id, and existing data is cleared first so a reload does not mix two files.
    /// </summary>
    public void Load(string filePath)
    {
        if (HasData)
        {
            dataTable.Clear();
        }

        var allText = TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);
        var list = Battle.CsvParser.Parse<PlatformAchievementCSV>(allText);
        foreach (var data in list)
        {
            dataTable.Add(data.Id, data);
        }

        onTheFlyCompleted = true;
    }

    public List<string> GetCompletedPlatformAchievementIds( List<int> completedMissionIds )
    {
        OnTheFly();

        List<string> list = new List<string>();
        foreach( var item in dataTable )
        {
            // Only GoogleId is collected, and AppleId is not read here; Contains scans the list
            // once for each row.
            if (completedMissionIds.Contains(item.Value.RelatedMissionId))
                list.Add(item.Value.GoogleId);
        }

        return list;
    }

    public PlatformAchievementCSV Find(int id)
    {
        PlatformAchievementCSV returnData;
        if ( TryGetValue( id, out returnData ) )
        {
            return returnData;
        }
        // Null when the id is not found.
        return null;
    }

    public bool TryGetValue(int id, out PlatformAchievementCSV data )
    {
        OnTheFly( id );
        return dataTable.TryGetValue( id, out data );
    }

    class Nested
    {
        static internal readonly PlatformAchievementCSVRepository instance = new PlatformAchievementCSVRepository();
    }
}
