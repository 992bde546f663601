public class CommonItemObject
{
	public const int InvalidObjectId = 0;

	/// <summary>
	/// Default object is Invalid kind with ObjectId 0 and Amount 0.
	/// </summary>
	public CommonItemObject()
	{
		Kind = (int)UsableType.Invalid;
		ObjectId = InvalidObjectId;
		Amount = 0;
	}
	public CommonItemObject(int kind, int objectId, int amount)
	{
		Kind = kind;
		ObjectId = objectId;
		Amount = amount;
	}
	/// <summary>
	/// A null source yields the same invalid object as the default constructor, not an exception.
	/// </summary>
	public CommonItemObject(CommonItemObject item)
	{
		if (item != null)
		{
			Kind = item.Kind;
			ObjectId = item.ObjectId;
			Amount = item.Amount;
		}
		else
		{
			Kind = (int)UsableType.Invalid;
			ObjectId = InvalidObjectId;
			Amount = 0;
		}
	}

	public int Kind { get; set; }
	public int ObjectId { get; set; }
	public int Amount { get; set; }

	public override string ToString()
	{
		return string.Format("Kind [{0}], ObjectId [{1}], Amount [{2}]", Kind.ToString(), ObjectId.ToString(), Amount.ToString());
	}

	/// <summary>
	/// Usable items look up their grade in the item repository, other kinds in the common object
	/// table; grades 5 and above count as high, and an unknown id returns false.
	/// </summary>
	public bool ShowHighGrade()
	{
		if (Kind == (int)UsableType.UsableItem)
		{
			VALMEBEX.GameLogic.Data.ItemData itemData = VALMEBEX.GameLogic.Data.ItemDataRepository.Instance.Find(ObjectId);

			if (itemData != null)
				return (int)itemData.Grade > 4;
		}
		else
		{
			CommonObjectTableCSV csvRow = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(Kind, ObjectId);

			if (csvRow != null)
				return csvRow.Grade > 4;
		}
		return false;
	}
}
