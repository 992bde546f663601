/// <summary>
/// Timing values shared by the battle scenes.
/// </summary>
public static class SceneGlobalValueDic
{
	/// <summary>
	/// Seconds of the game start animation: the combat start panel stays up for 3 seconds
	/// (BattleUIComponent.ShowCombatStartUIPanel).
	/// </summary>
	public const float BATTLE_GAME_START_ANIM_TIME = 3.0f;
}
