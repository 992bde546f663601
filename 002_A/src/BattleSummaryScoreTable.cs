/*
 * Holds one translated battle summary score entry: a category index, text fields, and two parallel
 * lists filled position by position from comma-separated CSV columns.
 */
using System.Collections.Generic;

public class BattleSummaryScoreTable
{
    private List<int> value;
    private List<string> titleName;

    public BattleSummaryScoreTable()
    {
        value = new List<int>();
        titleName = new List<string>();
    }

    public BattleSummaryScoreCategory Index { get; set; }
    public IList<int> Value { get { return value; } }
    public IList<string> TitleName { get { return titleName; } }
    public string description { get; set; }
    public string background { get; set; }
}
