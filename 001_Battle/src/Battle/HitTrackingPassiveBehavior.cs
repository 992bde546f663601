/*
 * Passive behavior that keeps a set of entity ids. The set compares ids with EntityIdComparer, so
 * ids that the comparer treats as equal are stored once.
 */
namespace Battle {
internal partial class HitTrackingPassiveBehavior : Battle.PassiveBehavior {
    private System.Collections.Generic.HashSet<VALMEBEX.GameLogic.Logic.EntityId> hitTargets;
    public HitTrackingPassiveBehavior(Battle.Hero2 source, int priority, int index, VALMEBEX.GameLogic.Data.PassiveExecutionData data) : base(source, priority, index, data) {
        this.hitTargets = new System.Collections.Generic.HashSet<VALMEBEX.GameLogic.Logic.EntityId>(new Battle.EntityIdComparer());
    }
}
}
