/*
 * Tracks, for one owning hero, an ordered list of targets, a player target and a timed lock keyed
 * by entity id. Release resets all three but keeps the owner and the same list object.
 */
namespace Battle
{
    //  玩家瞄准动作
    public partial class TargetTracker
    {
        private Hero2 owner;
        private System.Collections.Generic.List<Hero2> targets;
        private TimedEffect<VALMEBEX.GameLogic.Logic.EntityId> lockTarget;
        private Hero2 g_PlayerTarget;

        public TargetTracker(Hero2 a)
        {   
            owner = a;
            lockTarget = null;
            targets = new System.Collections.Generic.List<Hero2>();
        }
        
        public Hero2 PlayerTarget
        {
            get
            {
                return g_PlayerTarget;
            }
            private set
            {
                g_PlayerTarget = value;
            }
        }
        
        /// <summary>
        /// Gives the head of the target list, or null when the list is empty, so callers need no
        /// count check.
        /// </summary>
        public Hero2 FirstTarget
        {
            get
            {
                if (targets != null && targets.Count > 0)
                    return targets[0];
                else
                    return null;
            }
        }

        public System.Collections.Generic.IEnumerable<Hero2> Targets
        {
            get
            {
                return targets;
            }
        }

        /// <summary>
        /// The list is cleared in place, so an enumerable already handed out by Targets becomes
        /// empty.
        /// </summary>
        internal void Release()
        {
            this.lockTarget = null;
            this.PlayerTarget = null;
            this.targets.Clear();
        }
    }
}
