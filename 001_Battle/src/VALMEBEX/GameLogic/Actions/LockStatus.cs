/*
 * Two-state lock flag visible only inside its assembly; Locked is value 0.
 */
namespace VALMEBEX.GameLogic.Actions {
    internal enum LockStatus {
        Locked,
        Unlocked
    }
}
