/*
 * Passive behavior that keeps a set of recorded entity ids. EntityIdComparer decides which ids
 * count as equal, and each such id appears once.
 */
namespace Battle {
internal partial class RecordedTargetPassiveBehavior : Battle.PassiveBehavior {
    private System.Collections.Generic.HashSet<VALMEBEX.GameLogic.Logic.EntityId> recordedTargets;
    public RecordedTargetPassiveBehavior(Battle.Hero2 source, int priority, int index, VALMEBEX.GameLogic.Data.PassiveExecutionData data) : base(source, priority, index, data) {
        this.recordedTargets = new System.Collections.Generic.HashSet<VALMEBEX.GameLogic.Logic.EntityId>(new Battle.EntityIdComparer());
    }
}
}
