/*
 * Signed playback directions: Reverse below zero, Forward above, Toggle zero.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
