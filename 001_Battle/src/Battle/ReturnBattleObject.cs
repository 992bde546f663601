/*
 * Projectile that also carries return settings taken from a BoomerangProjectileSkill: the return
 * speed, a return delay read from EndWaitFrame, a reverse flag that starts false and a return
 * frame counter that starts at 0.
 */
using UnityEngine;

namespace Battle
{
    public sealed class ReturnBattleObject : ProjectileSkill
    {
        private readonly bool _isReverse; // 반환중 인지
        private readonly int _returnDelay; // 반환 딜레이

        private readonly float _returnSpeed; // 반환 스피드
        private int _returnElapedFrame;

        public ReturnBattleObject(Hero2 invoker, BoomerangProjectileSkill skill, Vector2 direction, Vector2 position)
            : base(invoker, skill, direction, position)
        {
            if (skill == null)
            {
                throw new System.ArgumentNullException("skill");
            }

            _isReverse = false;
            _returnSpeed = skill.ReturnSpeed;
            _returnDelay = skill.EndWaitFrame;
            _returnElapedFrame = 0;
        }
    } //class
} //namespace
