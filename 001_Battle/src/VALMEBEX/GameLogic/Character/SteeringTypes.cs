/*
 * Defines steering behaviors as bit flags, one bit each from bit 0 to bit 15, so a set of
 * behaviors fits in one int; All is -1, which has every bit set.
 */
namespace VALMEBEX.GameLogic.Character
{
	using System;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;

	[Flags]
	public enum SteeringTypes
	{
		None			= 0,
		Seek			= 1,
		Flee			= 1 << 1,
		Forward			= 1 << 2,
		Backward		= 1 << 3,
		Wander			= 1 << 4,
		Separation		= 1 << 5,
		Alignment		= 1 << 6,
		Cohesion		= 1 << 7,
		AvoidObstacle	= 1 << 8,
		AvoidWall		= 1 << 9,
		Pursuit			= 1 << 10,
		Evade			= 1 << 11,
		Arrive			= 1 << 12,
		InterPose		= 1 << 13,
		Breakthrough	= 1 << 14,
		Stop			= 1 << 15,

		All				= -1,
	}
}
