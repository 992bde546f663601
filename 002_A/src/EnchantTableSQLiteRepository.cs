/*
 * Turns each enchant table row into an EnchantTable by copying its type id and its twenty-five
 * Enchant columns into MaxTable. The repository is a single instance, built lazily on first access
 * through Instance.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

public class EnchantTableSQLiteRepository : SQLiteRepository<int, EnchantTableCSV, EnchantTable>
{
	private EnchantTableSQLiteRepository() {}

	static public EnchantTableSQLiteRepository Instance { get { return Nested.instance; } }

	/// <summary>
	/// Each column number becomes its own MaxTable key, so levels run from 1 to 25. For example,
	/// MaxTable[7] holds csv.Enchant7. Any level outside 1 to 25 has no key in MaxTable.
	/// </summary>
	override public EnchantTable Translate(EnchantTableCSV csv)
	{
		EnchantTable newTable = new EnchantTable();

		// Only the type id is copied as a field. Every other value in the row goes into MaxTable.
		newTable.EnchantTypeId = csv.EnchantTypeId;
		newTable.MaxTable.Add(1, csv.Enchant1);
		newTable.MaxTable.Add(2, csv.Enchant2);
		newTable.MaxTable.Add(3, csv.Enchant3);
		newTable.MaxTable.Add(4, csv.Enchant4);
		newTable.MaxTable.Add(5, csv.Enchant5);
		newTable.MaxTable.Add(6, csv.Enchant6);
		newTable.MaxTable.Add(7, csv.Enchant7);
		newTable.MaxTable.Add(8, csv.Enchant8);
		newTable.MaxTable.Add(9, csv.Enchant9);
		newTable.MaxTable.Add(10, csv.Enchant10);
		newTable.MaxTable.Add(11, csv.Enchant11);
		newTable.MaxTable.Add(12, csv.Enchant12);
		newTable.MaxTable.Add(13, csv.Enchant13);
		newTable.MaxTable.Add(14, csv.Enchant14);
		newTable.MaxTable.Add(15, csv.Enchant15);
		newTable.MaxTable.Add(16, csv.Enchant16);
		newTable.MaxTable.Add(17, csv.Enchant17);
		newTable.MaxTable.Add(18, csv.Enchant18);
		newTable.MaxTable.Add(19, csv.Enchant19);
		newTable.MaxTable.Add(20, csv.Enchant20);
		newTable.MaxTable.Add(21, csv.Enchant21);
		newTable.MaxTable.Add(22, csv.Enchant22);
		newTable.MaxTable.Add(23, csv.Enchant23);
		newTable.MaxTable.Add(24, csv.Enchant24);
		newTable.MaxTable.Add(25, csv.Enchant25);

		return newTable;
	}

	class Nested
	{
		static Nested() {}
		/// <summary>
		/// Created on the first read of Instance, and shared by every later caller.
		/// </summary>
		static internal readonly EnchantTableSQLiteRepository instance = new EnchantTableSQLiteRepository();
	}
}
