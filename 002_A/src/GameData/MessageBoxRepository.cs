/*
 * Serves MessageBoxCSV rows through one shared repository keyed by MessageBoxId. It supplies the
 * locale lookup query, the placeholder text for a row's localized columns, and the loaded ids.
 */
namespace GameData
{
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class MessageBoxRepository : LocaleCSVRepository<int, MessageBoxCSV>
{
	#region Singleton.Class

	private static class Nested
	{
		internal static readonly MessageBoxRepository instance = new MessageBoxRepository();
	}

	private MessageBoxRepository()
	{
	}

	public static MessageBoxRepository Instance
	{
		get { return Nested.instance; }
	}

	#endregion Singleton.Class

	#region Overriding

	public override string LocaleQuery(LocaleCSVData sourceCSV)
	{
		var csv = sourceCSV as MessageBoxCSV;
		if (csv != null)
		{
			// For id 7 this gives "select * from <localeTable> where MessageBoxId = 7". A null
			// row, or one of another type, yields an empty string.
			return string.Format("select * from {0} where MessageBoxId = {1}", localeTable, csv.MessageBoxId);
		}

		return string.Empty;
	}

	public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
	{
		var csv = sourceCSV as MessageBoxCSV;
		if (csv != null)
		{
			// The placeholder is built from the type, column and id, so column c of row 7 becomes
			// "<MessageBoxCSV:c.7>".
			return string.Format("<{0}:{1}.{2}>", typeof(MessageBoxCSV).Name, column, csv.MessageBoxId);
		}

		return string.Empty;
	}

	#endregion Overriding

	#region Member

	public System.Collections.Generic.ICollection<int> Ids
	{
		get
		{
			OnTheFly();
			return dataTable.Keys;
		}
	}

	#endregion Member
}

}
