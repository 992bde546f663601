/*
 * Turns each ConquestCSV row into a ConquestTable ready for use. It converts the int flag to a
 * bool and selects the reopen fields by reopen type. It also parses weakness names into hero types
 * and keeps only the valid reward slots. The LocaleCSVRepository base loads the rows and calls
 * Translate. This class supplies the per-row locale query and the fallback text used when a
 * localized column has no entry. One shared instance comes from the nested holder.
 */
using System;
using System.Linq;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;

namespace Assets.GameClient.Script.Data.DataRepository
{
    public class ConquestRepository : LocaleCSVRepository<int, ConquestCSV, ConquestTable>
    {
        private ConquestRepository()
        {
        }

        /// <summary>
        /// Builds a new ConquestTable for every row, so rows share no lists.
        /// </summary>
        public override ConquestTable Translate(ConquestCSV clientCsv)
        {
            ConquestTable table = new ConquestTable();
            
            table.Name = clientCsv.Name;
            table.ImagePath = clientCsv.ImagePath;
            
            // Any nonzero IsEnabled counts as enabled. For example, 1 or 2 give true and 0 gives
            // false.
            table.IsEnabled = clientCsv.IsEnabled == 0 ? false : true;

            table.OpenRank = clientCsv.OpenRank;
            table.OpenTimeInMinute = clientCsv.OpenTime;
            
            table.ReopenType = (ConquestReopenType)clientCsv.ReopenType;
            // For any reopen type other than Normal or Daily, ReopenTimeInMinute stays 0 and
            // ReopenDay stays at its default, Sunday.
            switch (table.ReopenType)
            {
                case ConquestReopenType.Normal:
                    table.ReopenTimeInMinute = clientCsv.ReopenTime;
                    table.ReopenDay = DayOfWeek.Sunday;
                    break;
                case ConquestReopenType.Daily:
                    table.ReopenTimeInMinute = 0;
                    // For Daily, ReopenTime holds a day number, not minutes. The fraction is
                    // dropped, so 3.0 or 3.7 both give Wednesday. The cast does not check the
                    // range, so 9 yields a DayOfWeek value with no name.
                    table.ReopenDay = (DayOfWeek)((int)clientCsv.ReopenTime);
                    break;
            }

            table.MaxHeroCount = clientCsv.MaxHeroCount;
            // The CSV Power column becomes EnemyBattlepower.
            table.EnemyBattlepower = clientCsv.Power;
            table.PlayTime = clientCsv.PlayTime;
            table.WeakHeroes.Clear();
            if (!string.IsNullOrEmpty(clientCsv.Weakness1))
            {
                // Enum.Parse needs the exact HeroTypes name or a number string. Other text throws,
                // which stops Translate for this row.
                table.WeakHeroes.Add((HeroTypes)Enum.Parse(typeof(HeroTypes), clientCsv.Weakness1));
            }
            if (!string.IsNullOrEmpty(clientCsv.Weakness2))
            {
                table.WeakHeroes.Add((HeroTypes)Enum.Parse(typeof(HeroTypes), clientCsv.Weakness2));
            }

            table.MaxFriendCount = clientCsv.MaxFriendCount;
            table.HeroExp = clientCsv.HeroExp;

            table.RewardList.Clear();
            // The three reward slots are kept in order, and a slot is dropped when its object's
            // Kind is UsableType.Invalid. For example, if only slot 2 is valid, RewardList holds
            // one entry.
            CommonItemObject obj1 = new CommonItemObject(clientCsv.Reward1_Kind, clientCsv.Reward1_ObjectId, clientCsv.Reward1_Amount);
			CommonItemObject obj2 = new CommonItemObject(clientCsv.Reward2_Kind, clientCsv.Reward2_ObjectId, clientCsv.Reward2_Amount);
			CommonItemObject obj3 = new CommonItemObject(clientCsv.Reward3_Kind, clientCsv.Reward3_ObjectId, clientCsv.Reward3_Amount);
            if (obj1.Kind != (int)UsableType.Invalid)
            {
                table.RewardList.Add(obj1);
            }
            if (obj2.Kind != (int)UsableType.Invalid)
            {
                table.RewardList.Add(obj2);
            }
            if (obj3.Kind != (int)UsableType.Invalid)
            {
                table.RewardList.Add(obj3);
            }

            table.SocialPoint = clientCsv.SocialPoint;

            table.Rank = clientCsv.Rank;
            table.MinutePerCash = clientCsv.MinutePerCash;

            return table;
        }

        public override string LocaleQuery(LocaleCSVData sourceCSV)
        {
            ConquestCSV csv = sourceCSV as ConquestCSV;
            if(csv != null)
            {
                // For ConquestId 12, this gives "select * from <localeTable> where ConquestId =
                // 12".
                return string.Format("select * from {0} where ConquestId = {1}", localeTable, csv.ConquestId);
            }

            return string.Empty;
        }

        public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
        {
            ConquestCSV csv = sourceCSV as ConquestCSV;
            if (csv != null)
            {
                // For the Name column of ConquestId 12, this gives "<ConquestCSV:Name.12>".
                return string.Format("<{0}:{1}.{2}>", typeof(ConquestCSV).Name, column, csv.ConquestId);
            }

            return string.Empty;
        }

        public static ConquestRepository Instance
        {
            get
            {
                return InstanceHolder.instance;
            }
        }

        private class InstanceHolder
        {
            internal static readonly ConquestRepository instance;

            static InstanceHolder()
            {
                instance = new ConquestRepository();
            }

            public InstanceHolder()
            {
            }
        }
    }
}
