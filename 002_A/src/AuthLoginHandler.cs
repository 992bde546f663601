/*
 * Declares the JSON shapes of a login reply: RootObject adds a Data payload to RootObjectBase, and
 * Data holds the account fields, a list of GameplayFileInfo entries and a list of BuyListData
 * purchase records. NetworkHandlerAuth has no HandleMessage of its own and is not a BaseHandler.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;
using System.Collections.Generic;

public class BuyListData {
	public int PaymentNo { get; set; }
	public int ProductId { get; set; }
	public int DayStart { get; set; }
	public int DayEnd { get; set; }
	public int DayExpire { get; set; }
	public int BuyTime { get; set; }
	public int Count { get; set; }
}

public class NetworkHandlerAuth {

	public class Data {
		public int AccountNo { get; set; }
		public bool isSignUp { get; set; }
		public bool isReturn { get; set; }
		public string Nickname { get; set; }
		public string LoginKey { get; set; }
		public string RawDataURL { get; set; }
		public string RawDataCRC { get; set; }
		public List<GameplayFileInfo> RawDataInfo { get; set; }
		/// <summary>
		/// LastLogin is a long while the BuyListData fields are int, so it can hold values past the
		/// int range.
		/// </summary>
		public long LastLogin { get; set; }
		public List<BuyListData> BuyList { get; set; }
		public string XignCodeSeed { get; set; }
	}

	public class RootObject : RootObjectBase {
		public Data Data { get; set; }
	}
}
