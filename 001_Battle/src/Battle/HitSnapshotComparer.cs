/*
 * An equality comparer that defers entirely to SkillEffectInfo's own Equals and GetHashCode, as
 * used for FrameChanges' hit set.
 */
using System;
using System.Collections.Generic;

namespace Battle
{
	public class HitSnapshotComparer : IEqualityComparer<SkillEffectInfo>
	{
		#region IEqualityComparer implementation

		public bool Equals( SkillEffectInfo x, SkillEffectInfo y )
		{
			return x.Equals( y );
		}

		public int GetHashCode( SkillEffectInfo obj )
		{
			return obj.GetHashCode();
		}

		#endregion
	}
}
