/*
 * Lists area changes (size up or down, ObbCenter up or down, clockwise or counter-clockwise turn),
 * written to JSON by name.
 */
namespace VALMEBEX.GameLogic.Data
{
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;

	[JsonConverter(typeof(StringEnumConverter))]
	public enum AreaTransformTypes
	{
		None,
		SizeIncrement,
		SizeDecrement,
		ObbCenterIncrement,
		ObbCenterDecrement,
		ClockWise,				// 시계방향.
		CounterClockWise,		// 반시계방향.
	}
}
