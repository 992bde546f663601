/*
 * Defines the search goals as an integer enum, split into a self entry, ally entries and enemy
 * entries, each ranking candidates by a stat, distance or chance and sometimes narrowed to a role
 * or type. The attribute below makes Newtonsoft.Json write and read members by name, so JSON
 * carries the names rather than the numbers.
 */
namespace VALMEBEX.GameLogic.Character
{
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;

	/// <summary>
	/// Because JSON stores names, renaming a member changes the text the converter expects, while
	/// renumbering a member leaves existing JSON text unchanged.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum SearchGoal
	{
		/// <summary>
		/// None is -1 so that it stays apart from Self, which takes 0.
		/// </summary>
		None							= -1,

		// Self
		Self							=	000,

		// Ally
		Ally_HighestAttack				=	11100,
		/// <summary>
		/// Values follow one pattern: the ten-thousands digit is 1 for ally goals and 2 for enemy
		/// goals, the thousands digit groups the ordering, the hundreds digit picks the compared
		/// value inside that group and the last two digits a variant; for example 11101 is ally,
		/// highest, attack, first variant.
		/// </summary>
		AllyExceptSelf_HighestAttack	=	11101,

		Ally_HighestAttack_MeleeType	=	11102,
		Ally_HighestAttack_RangeType	=	11103,

		Ally_HighestPhysical			=	11200,
		Ally_HighestPhysical_MeleeType	=	11201,

		Ally_HighestMagic				=	11300,
		Ally_HighestMagic_MagicDealer	=	11301,

		Ally_HighestHitPoint			=	11400,
		Ally_HighestHitPoint_Tanker		=	11401,
		Ally_HighestHitPoint_MeleeDealer=	11402,
		Ally_HighestHitPoint_MagicDealer=	11403,
		Ally_HighestHitPoint_RangeDealer=	11404,
		Ally_HighestHitPoint_Supporter	=	11405,
		Ally_HighestHitPoint_MeleeType  =	11406,
		Ally_HighestHitPoint_RangeType  =	11407,

		Ally_HighestTargeted			=	11500,
		Ally_HighestTargeted_ByMeleeType=	11501,
		Ally_HighestTargeted_ByMagicType=	11502,

		/// <summary>
		/// The thousands digit 2 marks the lowest-value group, so ally lowest HP rate opens a new
		/// block at 12100 instead of continuing the 11xxx block.
		/// </summary>
		Ally_LowestHPRate				=	12100,
		AllyExceptSelf_LowestHPRate		=	12101,

		Ally_Nearest					=	13100,
		Ally_Nearest_PhysicalType		=	13101,
		/// <summary>
		/// Members inside a block are numbered by hand, so a new variant needs the next free
		/// number; a duplicate value would give two names one number, and serializing that value
		/// could produce either name.
		/// </summary>
		Ally_ExceptSelf_OrderBy_Distance_ASC=	13102,

		// Enemy
		Enemy_HighestAttack				=	21100,
		Enemy_HighestAttack_Select_3	=	21101,
		Enemy_HighestAttack_Tanker		=	21102,
		Enemy_HighestAttack_MeleeDealer	=	21103,
		Enemy_HighestAttack_MagicDealer	=	21104,
		Enemy_HighestAttack_RangeDealer	=	21105,
		Enemy_HighestAttack_Supporter	=	21106,
		Enemy_HighestAttack_MeleeType	=	21107,
		Enemy_HighestAttack_RangeType	=	21108,
		Enemy_HighestAttack_MagicType	=	21109,
		Enemy_HighestAttack_RangeAttacker	=	21110,

		Enemy_HighestPhysical			=	21200,
		Enemy_HighestPhysical_Tanker	=	21201,
		Enemy_HighestPhysical_MeleeDealer=	21202,
		Enemy_HighestPhysical_RangeDealer=	21203,
		Enemy_HighestPhysical_PhysicalAttacker=	21204,
		Enemy_HighestPhysical_PhysicalType	=	21205,

		Enemy_HighestMagic				=	21300,
		Enemy_HighestMagic_MagicDealer	=	21301,
		Enemy_HighestMagic_MagicType		=	21302,

		Enemy_HighestArmor				=	21400,
		Enemy_HighestArmor_MeleeType	=	21401,

		Enemy_HighestMagicResist		=	21500,

		Enemy_HighestHPRate				=	21600,
		Enemy_HighestHPRate_MeleeType	=	21601,
		Enemy_HighestHPRate_RangeType	=	21602,

		Enemy_HighestHitPoint			=	21700,

		Enemy_HighestMaxHitPoint		=	21800,

		/// <summary>
		/// The hundreds digit is local to its group: armor is 4 among the highest goals (21400) but
		/// 1 among the lowest goals (22100).
		/// </summary>
		Enemy_LowestArmor				=	22100,
		Enemy_LowestArmor_Tanker		=	22101,
		Enemy_LowestArmor_MeleeDealer	=	22102,
		Enemy_LowestArmor_Supporter		=	22103,
		Enemy_LowestArmor_PhysicalAttacker		=	22104,
		Enemy_LowestArmor_RangeAttacker	=	22105,
		Enemy_LowestArmor_MeleeType		=	22106,
		Enemy_LowestArmor_RangeType		=	22107,
		Enemy_LowestArmor_PhysicalType	=	22108,
		Enemy_LowestArmor_MagicType		=	22109,
		Enemy_LowestArmor_RangeDealerAndSupporter	=	22110,

		Enemy_LowestMagicResist			=	22200,
		Enemy_LowestMagicResist_Tanker	=	22201,
		Enemy_LowestMagicResist_Supporter=	22202,
		Enemy_LowestMagicResist_MeleeDealer	=	22203,
		Enemy_LowestMagicResist_RangeAttacker =	22204,
		Enemy_LowestMagicResist_PhysicalAttacker =	22205,
		Enemy_LowestMagicResist_MeleeType =	22206,
		Enemy_LowestMagicResist_RangeType =	22207,

		Enemy_LowestHPRate				=	22300,
		Enemy_LowestHPRate_Tanker		=	22301,
		Enemy_LowestHPRate_MeleeDealer	=	22302,
		Enemy_LowestHPRate_MeleeType	=	22303,
		Enemy_LowestHPRate_RangeType	=	22304,

		Enemy_LowestHitPoint			=	22400,
		Enemy_LowestHitPoint_MeleeType	=	22401,
		Enemy_LowestHitPoint_RangeType	=	22402,
		Enemy_LowestHitPoint_Tanker		=	22403,
		Enemy_LowestHitPoint_Supporter	=	22404,
		Enemy_LowestHitPoint_MeleeDealer	=	22405,
		Enemy_LowestHitPoint_RangeDealer	=	22406,
		Enemy_LowestHitPoint_MagicDealer	=	22407,

		Enemy_LowestMaxHitPoint			=	22500,

		Enemy_Nearest					=	23100,
		Enemy_Nearest_Tanker			=	23101,
		Enemy_Nearest_MeleeDealer		=	23102,
		Enemy_Nearest_MagicDealer		=	23103,
		Enemy_Nearest_RangeDealer		=	23104,
		Enemy_Nearest_Supporter			=	23105,
		Enemy_Nearest_MeleeType			=	23106,
		Enemy_Nearest_RangeType			=	23107,
		Enemy_Nearest_PhysicalType		=	23108,

		Enemy_Farthest					=	24100,
		Enemy_Farthest_Tanker			=	24101,
		Enemy_Farthest_MeleeDealer		=	24102,
		Enemy_Farthest_MagicDealer		=	24103,
		Enemy_Farthest_RangeDealer		=	24104,
		Enemy_Farthest_Supporter		=	24105,
		Enemy_Farthest_MeleeType		=	24106,
		Enemy_Farthest_RangeType		=	24107,

		Enemy_Random						=	25100,
		Enemy_Random_Tanker				=	25101,
		Enemy_Random_MeleeDealer			=	25102,
		Enemy_Random_MagicDealer			=	25103,
		Enemy_Random_RangeDealer			=	25104,
		Enemy_Random_Supporter			=	25105,
		Enemy_Random_MeleeType			=	25106,
		Enemy_Random_RangeType			=	25107,
		Enemy_Random_RangeAttacker		=	25108,

		/// <summary>
		/// Enemy_All, at 29999, is the one enemy member outside the digit pattern.
		/// </summary>
		Enemy_All = 29999,
	}
}
