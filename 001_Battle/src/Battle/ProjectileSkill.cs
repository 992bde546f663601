/*
 * Circular projectile fired in a given direction from a start position. The constructor rejects a
 * null invoker and a zero-length direction. It records the start centre for subclasses as
 * InitialCenter and prepares two hero sets, confirmed and potential, exposing the confirmed set as
 * HitUnits.
 */
using System.Collections.Generic;
using System.Globalization;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Logic;
using UnityEngine;

namespace Battle
{
    public partial class ProjectileSkill : CircleSkillBase
    {
        private readonly Vector2 _initialCenter;

        // managing member
        private readonly HashSet<Hero2> _confirmedTarget;
        private readonly HashSet<Hero2> _potentialTarget;

        /// <summary>
        /// 생성자
        /// </summary>
        public ProjectileSkill(Hero2 invoker, ProjectileSkill2 skill, Vector2 direction, Vector2 position)
            : base(invoker, skill, position)
        {
            if (invoker == null)
            {
                throw new System.ArgumentNullException("invoker");
            }

            Direction = direction;
            // Read after the base constructor has placed the circle, so it equals the position
            // that was passed in.
            _initialCenter = Position;

            _confirmedTarget = new HashSet<Hero2>();
            _potentialTarget = new HashSet<Hero2>();

            // The error message gives the invoker's name, its target's entity id (EntityId.Invalid
            // when it has no target), the skill id and the invoker's direction to four decimals.
            if (MathHelper.EpsilonEqual(direction, 0))
            {
                string err = string.Format(CultureInfo.InvariantCulture,
                    "영웅 [{0}] [{3}] 이 [{1}]에게 발사한 스킬 [{2}]의 발사체 direction 크기가 0입니다.", invoker.Name, invoker.Target == null
                        ? EntityId.Invalid
                        : invoker.Target.EntityId, skill.SkillId, invoker.Direction.ToString("F4"));
                throw new System.ArgumentException(err);
            }
        }

        protected Vector2 InitialCenter => _initialCenter;

        protected HashSet<Hero2> HitUnits => _confirmedTarget;
    }
}
