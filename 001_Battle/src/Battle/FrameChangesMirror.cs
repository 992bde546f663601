namespace VALMEBEX.GameLogic.Replay
{
	using System.Collections.Generic;
	using Battle;

	public static class FrameChangesMirror
	{
		/// <summary>
		/// The frame as seen from the other side (a league match shown from the right team's seat):
		/// every recorded position and direction is mirrored in place.
		/// </summary>
		public static void SwapLeftAndRight(this FrameChanges changes)
		{
			Mirror(changes.PlacementChanges);
			Mirror(changes.BehaviorChanges);
			Mirror(changes.SkillDestChanges);
			Mirror(changes.StatusAddedSnapshots);
			Mirror(changes.GameObjectCreatedSnapshots);
			Mirror(changes.SummonHeroSnapshots);
		}

		private static void Mirror<T>(IList<T> items) where T : IMirrorable<T>
		{
			for (int i = 0; i < items.Count; i++)
			{
				items[i] = items[i].Mirror();
			}
		}
	}
}
