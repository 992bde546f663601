/// <summary>
/// Groups small enums for object lifetime scope, flocking distance modes and hero visual condition
/// effects.
/// </summary>
public enum GameObjectLifecycle
{
	None,
	Game,
	Scene
}

public enum FlockModes
{
	Default,
	Near,
	Far
}

public enum HeroConditions
{
	fx_con_null = -1,
	fx_con_base,
	fx_con_enemy,
	fx_con_ourteam,
	fx_con_default,
	fx_con_hit,
	fx_con_berserk,
	fx_con_burn,
	fx_con_freeze,
	fx_con_poison,
	fx_con_darken,
	fx_con_boss,
	/// <summary>
	/// Values jump to 201 here, and the outline entries below restart at 100.
	/// </summary>
	fx_minota_ult = 201,
	fx_minota_die,
	fx_kenta_freeze,
	fx_dracula_victory_00,
	fx_dracula_victory_01,
	fx_con_goliath_dash,
	fx_outline_default = 100,
	fx_outline_ourteam,
	fx_outline_enemyteam,
	fx_outline_thin,
	fx_outline_hit,
	fx_outline_MaxSpeed_Add
}
