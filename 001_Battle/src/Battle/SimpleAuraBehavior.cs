/*
 * Aura behavior that adds nothing to the base class beyond a public constructor.
 */
namespace Battle {
internal class SimpleAuraBehavior : Battle.AuraBehavior {
    public SimpleAuraBehavior(Battle.Hero2 source, int priority, int index, VALMEBEX.GameLogic.Data.AuraPassiveExecutionData data) : base(source, priority, index, data) {
    }
}
}
