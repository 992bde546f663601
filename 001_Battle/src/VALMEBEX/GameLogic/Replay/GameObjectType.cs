/*
 * Names object kinds in the replay namespace: creature, projectile, active prop and effect area.
 */
namespace VALMEBEX.GameLogic.Replay
{
	public enum GameObjectType
	{
		None,
		Creature,
		Projectile,
		ActiveProp,
		EffectArea
	}
}
