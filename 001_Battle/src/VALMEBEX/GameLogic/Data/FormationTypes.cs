/*
 * Numbers formations in blocks: row layouts at 1000, tournament and chase in the 2000s, raid boss
 * at 3000, named raids in the 4000s, presets and prologue sides in the 9000s. Invalid is -1, apart
 * from None at 0.
 */
namespace VALMEBEX.GameLogic.Data
{
	public enum FormationTypes
	{
		None,
		Two_Three = 1000,
		Three_Two = 1001,
		One_Four = 1002,
		Four_One = 1003,
		Tournament = 2000,
		SpecterChase = 2100,
		Raid_Boss = 3000,
		Raid_Dragon = 4000,
		Raid_Ifrit = 4001,
		Raid_Minotaur = 4002,
		Raid_Centaur = 4003,
		Raid_SkeletonKing = 4004,
		Raid_Kerberos = 4005,
		SkillPreset_Caster = 9000,
		SkillPreset_Enemy = 9001,
		Prologue_PvE_Player = 9002,
		Prologue_PvE_Enemy = 9003,
		Prologue_Raid_Player = 9004,
		Prologue_Raid_Enemy = 9005,
		Invalid = -1,
	}
}
