/*
 * Passive behavior built from execution data that holds an integer count starting at 0.
 */
namespace Battle {
internal partial class CountingPassiveBehavior : Battle.PassiveBehavior {
    private int count;
    public CountingPassiveBehavior(Battle.Hero2 source, int priority, int index, VALMEBEX.GameLogic.Data.PassiveExecutionData data) : base(source, priority, index, data) {
    }
}
}
