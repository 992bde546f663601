/**
 * @file WMG_Enums.cs
 * contains the various enumerations for this library
 */

using UnityEngine;

//! contains the various enumerations for this library
public static class WMG_Enums {
	//! Contains enums representing the various label options for the link meters
	public enum labelTypes {None, Labels_Only, Labels_Percents, Labels_Values, Labels_Values_Percents, Values_Only, Percents_Only, Values_Percents};
}
