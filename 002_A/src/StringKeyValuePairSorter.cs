/*
 * Orders string-keyed pairs by key with culture-sensitive string.Compare, descending when
 * constructed with false; values are ignored, and a null key sorts first.
 */
using System.Collections.Generic;

public class StringKeyValuePairSorter : IComparer<KeyValuePair<string, int>>
{
	private bool bAsc;

	public StringKeyValuePairSorter(bool _bAsc)
	{
		bAsc = _bAsc;
	}

	public int Compare(KeyValuePair<string, int> c1, KeyValuePair<string, int> c2)
	{
		if (bAsc)
		{
			return string.Compare(c1.Key, c2.Key);
		}
		return string.Compare(c2.Key, c1.Key);
	}
}
