namespace Battle
{
    using VALMEBEX.GameLogic.Logic;

    public partial class Hero2
    {
        /// <summary>
        /// Direct control (the battle tool's CombatTool): the hero keeps to the given hero as its
        /// player target while that one lives; an id of no hero (EntityId.Invalid) releases it.
        /// </summary>
        public void SetTarget(EntityId targetId)
        {
            Hero2 target = this.battle.FindHero(targetId);
            if (target == null)
            {
                this.targetTracker.Release();
                return;
            }
            this.LockTarget(target, int.MaxValue);
        }
    }

    public partial class TargetTracker
    {
        internal void Release()
        {
            this.lockTarget = null;
            this.PlayerTarget = null;
            this.targets.Clear();
        }
    }
}
