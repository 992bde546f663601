/*
 * Outcome of a behavior tree step: failed, succeeded, or still running.
 */
namespace VALMEBEX.GameLogic.AI.BehaviorTree {
    public enum BehaviorResult {
        Failure,
        Success,
        Running
    }
}
