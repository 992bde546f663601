/*
 * Collection kinds; Hero and StrategyCard follow Equipment implicitly as 2 and 3.
 */
namespace Assets.GameClient.Script.Data
{
	public enum CollectionType
	{
		Equipment = 1,
		Hero,
		StrategyCard,
	}
}
