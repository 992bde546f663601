/*
 * Hero role filter: All is 0, and five specific roles run 1 to 5.
 */
namespace Assets.GameClient.Script.Data
{
	public enum CollectionHeroType
	{
		All = 0,
		Tanker = 1,
		MeleeDealer = 2,
		RangeDealer = 3,
		MagicDealer = 4,
		Supporter = 5,
	}
}
