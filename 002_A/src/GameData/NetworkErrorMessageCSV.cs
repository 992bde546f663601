/*
 * Defines the network error message rows in SQLite, where main category, sub category and message
 * are localized but HandlerCode is not. They are served from one shared repository keyed by
 * MessageId. An extra Find overload takes a Protocol together with the error code, so callers
 * holding a reply can look up its message directly.
 */
using SQLite;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class NetworkErrorMessageCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
	#region ISQLiteData

	[PrimaryKey] public int MessageId { get; set; }

	[LocaleText]
	public string MainCategory { get; set; }
	[LocaleText]
	public string SubCategory { get; set; }
	public int HandlerCode { get; set; }
	[LocaleText]
	public string Message { get; set; }

	[IgnoreAttribute]
	public bool IsValid { get { return MessageId != 0; } }
	[IgnoreAttribute]
	public int PrimaryKey { get { return MessageId; } }

	#endregion ISQLiteData
}

namespace GameData
{
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class NetworkErrorMessageRepository : LocaleCSVRepository<int, NetworkErrorMessageCSV>
{
	#region Singleton.Class

	private static class Nested
	{
		internal static readonly NetworkErrorMessageRepository instance = new NetworkErrorMessageRepository();
	}

	private NetworkErrorMessageRepository()
	{
	}

	public static NetworkErrorMessageRepository Instance
	{
		get { return Nested.instance; }
	}

	#endregion Singleton.Class

	/// <summary>
	/// The message for the error code of a reply to protocol; the table keys its messages by the
	/// error code alone.
	/// </summary>
	public NetworkErrorMessageCSV Find(Protocol protocol, int errorCode)
	{
		// The protocol is not consulted. The error code is passed to the base Find as the
		// MessageId key, so code 300 maps to the same row for every protocol.
		return Find(errorCode);
	}

	#region Overriding

	public override string LocaleQuery(LocaleCSVData sourceCSV)
	{
		var csv = sourceCSV as NetworkErrorMessageCSV;
		if (csv != null)
		{
			// Matches the locale row on MessageId. A null row or a row of another type yields an
			// empty string.
			return string.Format("select * from {0} where MessageId = {1}", localeTable, csv.MessageId);
		}

		return string.Empty;
	}

	public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
	{
		var csv = sourceCSV as NetworkErrorMessageCSV;
		if (csv != null)
		{
			// For example, the Message column of row 300 becomes
			// "<NetworkErrorMessageCSV:Message.300>".
			return string.Format("<{0}:{1}.{2}>", typeof(NetworkErrorMessageCSV).Name, column, csv.MessageId);
		}

		return string.Empty;
	}

	#endregion Overriding
}

}
