/*
 * One selectable item of a choice box; rows that share a selectTicketId together form that box's
 * choices.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;

/// <summary>
/// 택1 상자 정보 CSV
/// </summary>
public class SelectTicketCSV : ISQLiteData
{
	public int selectTicketId { get; set; }
	public int Kind { get; set; }
	public int ObjectId { get; set; }
	public int Amount { get; set; }

    [Ignore]
    public bool IsValid
    {
        get { return selectTicketId != 0; }
    }
}
