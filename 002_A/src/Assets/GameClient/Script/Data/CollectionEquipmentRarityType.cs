/*
 * Equipment rarity categories: None is 0, and the others run 1 to 4.
 */
namespace Assets.GameClient.Script.Data
{
	public enum CollectionEquipmentRarityType
	{
		None = 0,
		Legendary = 1,
		Mileage = 2,
		Raid = 3,
		PveStage = 4,
	}
}
