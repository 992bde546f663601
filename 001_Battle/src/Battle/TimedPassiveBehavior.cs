/*
 * Passive behavior built from execution data that holds an integer timer starting at 0.
 */
namespace Battle {
internal partial class TimedPassiveBehavior : Battle.PassiveBehavior {
    private int timer;
    public TimedPassiveBehavior(Battle.Hero2 source, int priority, int index, VALMEBEX.GameLogic.Data.PassiveExecutionData data) : base(source, priority, index, data) {
    }
}
}
