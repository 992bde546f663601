/*
 * Passive behavior built from execution data that adds no state of its own.
 */
namespace Battle {
internal partial class SimplePassiveBehavior : Battle.PassiveBehavior {
    public SimplePassiveBehavior(Battle.Hero2 source, int priority, int index, VALMEBEX.GameLogic.Data.PassiveExecutionData data) : base(source, priority, index, data) {
    }
}
}
