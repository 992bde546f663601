/*
 * Game states are bit flags so they can combine; InProgress with Paused is 10.
 */
namespace VALMEBEX.GameLogic.Logic
{
	using System;

	[Flags]
	public enum GameStates
	{
		None		= 0,
		Preparing	= 1 << 0,
		InProgress	= 1 << 1,
		Finished	= 1 << 2,
		Paused		= 1 << 3,
	}
}
