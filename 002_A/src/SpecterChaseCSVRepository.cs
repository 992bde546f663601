/*
 * Holds stage settings keyed by StageId. Each stage has a previous stage, team name, map and
 * direction ids, an open flag, hero limits, a continue cost, three clear rewards, the weekdays it
 * runs and the allowed hero classes. Load parses a UTF-8 CSV file and passes each row through
 * Translate. GetValidStageList returns the stages open on a given weekday, and Find and
 * TryGetValue return one stage after asking for it to be loaded.
 */
using SQLite;
using System.Collections.Generic;
using System.Text;
using VALMEBEX.Core.IO;
using VALMEBEX.GameLogic.Data;

public class SpecterChaseCSVRepository : SQLiteRepository<int, SpecterChaseCSV, SpecterChaseTable>, IDataRepository
{
    private SpecterChaseCSVRepository()
    {
    }

    public static SpecterChaseCSVRepository Instance
    {
        get { return Nested.instance; }
    }

    public void Load(string filePath)
    {
        // Replaces whatever was loaded before. Rows with StageId 0 are skipped, and on a repeated
        // StageId the first row is kept.
        dataTable.Clear();

        var csv = TextFileHelper.Load(filePath, Encoding.UTF8);

        var tables = Battle.CsvParser.Parse<SpecterChaseCSV>(csv);

        foreach (var data in tables)
        {
            if (data.StageId == 0)
            {
                continue;
            }

            if (dataTable.ContainsKey(data.StageId))
            {
                continue;
            }

            var table = Translate(data);

            dataTable.Add(data.StageId, table);
        }
        onTheFlyCompleted = true;
    }

    public override SpecterChaseTable Translate(SpecterChaseCSV csv)
    {
        SpecterChaseTable data = new SpecterChaseTable();

        data.StageId = csv.StageId;
        data.prev_stage_id = csv.prev_stage_id;
		data.team_name_id = csv.team_name_id;
        data.IsOpened = csv.IsOpened;
		data.map_id = csv.map_id;
		data.direction_id = csv.direction_id;
		data.UsableHeroCount = csv.UsableHeroCount;
		data.MinimumUsableHeroGrade = csv.MinimumUsableHeroGrade;
		data.ContinueCostCurrencyType = csv.ContinueCostCurrencyType;
		data.ContinueCostCurrencyAmount = csv.ContinueCostCurrencyAmount;

		// All three clear slots are always added, even when a kind or item is zero, so ClearItem
		// holds exactly three entries afterwards.
		data.ClearItem.Clear();
		CommonItemObject ClearItem1 = new CommonItemObject(csv.clear_kind_01, csv.clear_item_01, csv.clear_item_count_01);
		data.ClearItem.Add(ClearItem1);
		CommonItemObject ClearItem2 = new CommonItemObject(csv.clear_kind_02, csv.clear_item_02, csv.clear_item_count_02);
		data.ClearItem.Add(ClearItem2);
		CommonItemObject ClearItem3 = new CommonItemObject(csv.clear_kind_03, csv.clear_item_03, csv.clear_item_count_03);
		data.ClearItem.Add(ClearItem3);

		List<System.DayOfWeek> runDayList = new List<System.DayOfWeek>();
		if (!string.IsNullOrEmpty(csv.RunDay))
		{
		    // RunDay is a comma-separated list of DayOfWeek numbers, where 0 is Sunday. For
		    // example, "1,3,5" gives Monday, Wednesday and Friday. Parts that are not integers are
		    // skipped.
		    string[] container = csv.RunDay.Split(',');

		    int resultInt;
		    foreach (var dayNum in container)
		    {
		        if (int.TryParse(dayNum, out resultInt))
		        {
		            runDayList.Add((System.DayOfWeek)resultInt);
		        }
		    }
		}
		data.RunDayList = runDayList;
        
        data.AllowedHeroClass.Clear();
        if (!string.IsNullOrEmpty(csv.AllowedHeroClass))
        {
            // Splits the names on '|' and trims them, then parses each as a HeroTypes name. Blank
            // parts are skipped, and a name that is not a member makes Enum.Parse throw.
            string[] listAllowedHeroClass = csv.AllowedHeroClass.Split('|');

            if (listAllowedHeroClass != null)
            {
                for (int arrIndex = 0; arrIndex < listAllowedHeroClass.Length; arrIndex++)
                {
                    string element = listAllowedHeroClass[arrIndex].Trim();
                    if (string.IsNullOrEmpty(element))
                    {
                        continue;
                    }
                    VALMEBEX.GameLogic.Character.HeroTypes allowedHeroClass =
                        (VALMEBEX.GameLogic.Character.HeroTypes)System.Enum.Parse(typeof(VALMEBEX.GameLogic.Character.HeroTypes), element);
                    data.AllowedHeroClass.Add(allowedHeroClass);
                }
            }
        }

        return data;
    }

    public ICollection<int> Ids
    {
        get
        {
            OnTheFly();

            return dataTable.Keys;
        }
    }


	public ICollection<int> GetValidStageList(System.DayOfWeek today)
	{
		var validIndexList = new List<int>();

		OnTheFly();

		foreach (var data in dataTable)
		{
			var table = data.Value;

            // A stage counts only when IsOpened is exactly 1 and today is one of its run days. The
            // result is a new list of stage ids.
            if (table.IsOpened == 1 &&
                table.RunDayList.Contains(today))
            {
                validIndexList.Add(table.StageId);
            }
		}

		return validIndexList;
	}

	public SpecterChaseTable Find(int id)
	{
		SpecterChaseTable result;

		return TryGetValue(id, out result) ? result : null;
	}

	public bool TryGetValue(int id, out SpecterChaseTable data)
	{
		// Asks for this one id to be loaded before the lookup. A missing id gives false, which
		// Find turns into null.
		OnTheFly(id);
		return dataTable.TryGetValue(id, out data);
	}

    private class Nested
    {
        internal static readonly SpecterChaseCSVRepository instance = new SpecterChaseCSVRepository();
    }
}
