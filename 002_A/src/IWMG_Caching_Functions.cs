/**
 * @file IWMG_Caching_Functions.cs
 * the interface for caching functions
 */

using UnityEngine;
using System.Collections.Generic;

///the interface for caching functions
public interface IWMG_Caching_Functions {
	//! creates the update cache and flag lists
	void updateCacheAndFlagList<T> (ref List<T> cache, List<T> val, ref bool flag);
	//! creates the update cache and flag
	void updateCacheAndFlag<T> (ref T cache, T val, ref bool flag);

	//! swaps the given values
	void SwapVals<T> (ref T val1, ref T val2);
	//! swaps the given values for lists
	void SwapValsList<T> (ref List<T> val1, ref List<T> val2);
}
