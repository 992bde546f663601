/*
 * Orders int-keyed pairs by key alone, descending when constructed with false; values never affect
 * the order.
 */
using System.Collections.Generic;

public class KeyValuePairSorter : IComparer<KeyValuePair<int, int>>
{
	private bool bAsc;

	public KeyValuePairSorter(bool _bAsc)
	{
		bAsc = _bAsc;
	}

	public int Compare(KeyValuePair<int, int> c1, KeyValuePair<int, int> c2)
	{
		if (bAsc)
		{
			return c1.Key - c2.Key;
		}
		return c2.Key - c1.Key;
	}
}
