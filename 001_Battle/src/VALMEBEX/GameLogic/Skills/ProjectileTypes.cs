namespace VALMEBEX.GameLogic.Skills
{
	public enum ProjectileTypes
	{
		None,					// 파워볼.
		TargetProjectile,		// 화룡의 숨결.
		NontargetProjectile,		// 트리스탄의 사격.
		TargetPullingProjectile,	// 아르마딜로의 말린 몸.
		NontargetPullingProjectile,	// 스켈레톤 키의 장창.
		Boomerang,
		/// <summary>
		/// Max is 6, the member count including None.
		/// </summary>
		Max,

		// Client-only members (item/skill texts): the battle logic does not use them.
		Straight,
		Parabolic,
	}
}
