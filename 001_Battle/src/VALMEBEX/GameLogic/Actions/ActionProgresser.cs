/*
 * Action progress with explicit values 0 to 2, and action phases from Default through Phase07.
 */
using VALMEBEX.GameLogic.Data;

namespace VALMEBEX.GameLogic.Actions {
    public enum ActionProgress
    {
        None      = 0,
        Running   = 1,
        Finished  = 2
    }

    public enum ActionState {
        Default,
        Phase01,
        Phase02,
        Phase03,
        Phase04,
        Phase05,
        Phase06,
        Phase07
    }
}
