/*
 * Condition slots ordered Previous, Current, Next, with None last at 3.
 */
namespace Assets.GameClient.Script.Data
{
	public enum ConditionIDType
	{
		Previous = 0,
		Current = 1,
		Next = 2,
		None = 3,
	}
}
