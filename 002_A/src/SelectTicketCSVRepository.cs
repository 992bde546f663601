/*
 * Singleton list of choice box rows that can be filled from a CSV file through Load and queried by
 * box id. GetSelectableItemList builds a new CommonItemObject list from every row whose
 * selectTicketId matches.
 */
using System.Linq;
using VALMEBEX.Core.IO;
using VALMEBEX.GameLogic.Data;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;

public class SelectTicketCSVRepository : SQLiteRepository<SelectTicketCSV>, IDataRepository
{
    private SelectTicketCSVRepository() { }

    public static SelectTicketCSVRepository Instance
    {
        get { return Nested.instance; }
    }

    public void Load(string filePath)
    {
        // Old rows are dropped before parsing; setting onTheFlyCompleted afterwards marks the rows
        // as loaded, the same flag the OnTheFly overrides here test before querying.
        dataList.Clear();
        var contents = TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);

        var csvList = Battle.CsvParser.Parse<SelectTicketCSV>(contents);

        dataList = csvList.ToList();
        onTheFlyCompleted = true;
    }

    /// <summary>
    /// 선택 상자 아이디에 해당하는 상자를 모두 가져와 리스트로 반환
    /// </summary>
    /// <param name="selectTicketId">선택 상자 아이디</param>
    /// <returns>리스트</returns>
    public List<CommonItemObject> GetSelectableItemList(int selectTicketId)
    {
        OnTheFly();

        // An unknown id yields an empty list, never null, and matches come in row order.
        List<CommonItemObject> rewardList = new List<CommonItemObject>();

        foreach (var csv in dataList)
        {
            if (csv.selectTicketId == selectTicketId)
            {
                CommonItemObject commObj = new CommonItemObject();

                commObj.Kind = csv.Kind;
                commObj.ObjectId = csv.ObjectId;
                commObj.Amount = csv.Amount;

                rewardList.Add(commObj);
            }
        }

        return rewardList;
    }

    private class Nested
    {
        static Nested()
        {
            instance = new SelectTicketCSVRepository();
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        internal static readonly SelectTicketCSVRepository instance;
    }

}
