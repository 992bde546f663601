/*
 * Four card colours numbered from 1; no member has the default 0.
 */
namespace Assets.GameClient.Script.Data
{
	public enum CollectionStrategyCardType
	{
		Red = 1,
		Blue = 2,
		White = 3,
		Yellow = 4,
	}
}
