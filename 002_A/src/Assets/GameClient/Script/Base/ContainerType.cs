/*
 * Numeric codes for containers, object kinds, currencies and the word ids of currency names, with
 * every member's value set explicitly. Containers run 1 to 6, and CONTAINER_ETC stands apart at
 * 99. Currency values skip 12 to 15, and the three event currencies sit at 101 to 103.
 */
namespace Assets.GameClient.Script.Base
{
	public enum ContainerType
	{
		CONTAINER_HERO					= 1,
		CONTAINER_INVENTORY				= 2, 
		CONTAINER_EQUIPMENT				= 3,
		CONTAINER_POSTBOX				= 4,
		CONTAINER_STRATEGYCARD			= 5,
        CONTAINER_SKIN                  = 6,

        CONTAINER_ETC = 99,
	}

	public enum ObjectKind
	{
		KIND_HERO							= 1,
		KIND_CURRENCY						= 2,
		KIND_TOWN_XP						= 3,
		KIND_GACHA_TICKET					= 4,
		KIND_HERO_XP						= 5,
		KIND_EQUIPMENT						= 6,
		KIND_ELEVATION_MATERIAL				= 7,
		KIND_HERO_SKILL_UPGRADE_MATERIAL	= 8,
		KIND_HERO_MAX_LEVEL_UP				= 9,
		KIND_HERO_CONDITION_UP				= 10,
		KIND_USABLE_ITEM_INVENTORY_SLOT		= 11,
		KIND_EQUIPMENT_INVENTORY_SLOT		= 12,
		KIND_STRATEGYCARD					= 13,
		KIND_RANDOM_BOX						= 14,
		KIND_ENCHANT_MAX_UP_MATERIAL		= 15,
		KIND_PACKAGE_BOX                    = 16,
        KIND_RUNEPIECE						= 17,
		KIND_SKIN							= 18,
        KIND_SELECT_TICKET                  = 19,
		// Kinds that only the shop and message screens name: no table row has them.
		KIND_POSSESIONFORCEWING             = 20,
		KIND_ENERGYBELT                     = 21,
		KIND_CHAT                           = 22,
		
	}


	/// <summary>
	/// CURRENCY_NONE is 0, so a default-initialised CurrencyType reads as none.
	/// </summary>
	public enum CurrencyType
	{
		CURRENCY_NONE						= 0,
		CURRENCY_GOLD						= 1,
		CURRENCY_CASH						= 2,
		CURRENCY_CASH_MAIN					= 3,
		CURRENCY_CASH_BONUS					= 4,
		CURRENCY_ENERGY						= 5,
		CURRENCY_SOCIAL_POINT				= 6,
		CURRENCY_ARENA_MEDAL				= 7,
		CURRENCY_TREASURE_GACHA_TICKET		= 8,
		CURRENCY_ARENA_TICKET				= 9,
		CURRENCY_RESEARCH_POINT				= 10,
        CURRENCY_RUNE_PIECE					= 11,
		CURRENCY_MAGICSTONEPOINT			= 16,
		CURRENCY_SKINPOINT					= 17,
		CURRENCY_EVENT_1					= 101,
		CURRENCY_EVENT_2					= 102,
		CURRENCY_EVENT_3					= 103,
	}

	/// <summary>
	/// These ids are not CurrencyType values: gold is 1 there but 10400 here, and no member holds
	/// 10402.
	/// </summary>
	public enum CurrencyTypeWordId
	{
		CURRENCY_GOLD_WORD					= 10400,
		CURRENCY_CASH_WORD					= 10401,
		CURRENCY_ENERGY_WORD				= 10403,
		CURRENCY_SOCIAL_POINT_WORD			= 10404,
		CURRENCY_TREASURE_GACHA_TICKET_WORD = 10405,
		CURRENCY_RESEARCH_POINT_WORD		= 10406,
		/// <summary>
		/// Shares its name with CurrencyType.CURRENCY_ARENA_MEDAL but holds 10407, not 7; the enum
		/// type decides which is meant.
		/// </summary>
		CURRENCY_ARENA_MEDAL				= 10407,
		CURRENCY_MAGICSTONE					= 10408,
	}
}
