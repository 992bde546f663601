namespace Battle
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using VALMEBEX.Core.NMath;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Logic;
    using UnityEngine;

    /// <summary>
    /// Base for an area of effect spawned by a skill. Each instance takes a fresh entity id and
    /// keeps the caster and skill it was built from.
    /// </summary>
    public abstract partial class SkillArea
    {

        #region Fields

        // Initial position of the area when created.
        protected Vector2 Origin;

        // The shape that defines the area of effect (e.g., RectangleShape, CircleShape).
        protected VALMEBEX.Core.NMath.IContainable Shape;

        // The unit the area takes its position from, if any.
        protected Hero2 PositionSourceUnit;

        /// <summary>
        /// Starts at int.MaxValue, so an area gets no practical tick limit unless a subclass lowers
        /// it.
        /// </summary>
        protected int Lifespan;

        /// <summary>
        /// Starts at zero in the base constructor; subclasses may set another starting tick.
        /// </summary>
        protected int StartElapsed;

        // Function delegate that returns the current position of the area.
        protected System.Func<Vector2> GetPosition;

        /// <summary>
        /// Takes an int and returns whether that candidate is accepted; null until a subclass
        /// assigns it.
        /// </summary>
        protected System.Func<int, bool> TargetFilter;

        /// <summary>
        /// Yields a shape for an int argument; null until a subclass assigns it.
        /// </summary>
        protected System.Func<int, VALMEBEX.Core.NMath.IContainable> GetShape;

        // Skill definition this area was created from.
        protected AreaSkill SkillData;

        /// <summary>
        /// Not initialised here, so it stays null until something assigns a set.
        /// </summary>
        private HashSet<Hero2> affectedHeroes;

        // Handlers of the Expired event
        private EventHandler<EventArgs> expiredHandler;

        // The entity who invoked this area.
        private Hero2 invoker;

        // Unique identifier of the area instance
        private EntityId entityId;

        // Total number of battle ticks that have passed during this area's lifetime.
        private int elapsed;

        // Has the area been marked for removal?
        private bool isExpired;

        #endregion


        #region Constructor

        /// <summary>
        /// Throws on a null skill or a skill whose Duration is zero. The caster may be null,
        /// because it is stored without a check.
        /// </summary>
        protected SkillArea(Hero2 caster, AreaSkill skill)
        {
            if (skill == null)
            {
                // Checked first because Duration, SkillId and PositionSource all read SkillData.
                throw new ArgumentNullException("skill");
            }

            // The id is taken before the Duration check, so a constructor that throws on zero
            // Duration has still drawn one id from the counter.
            this.EntityId = EntityTypeCounter.Instance.GenerateEntityId(BattleEntityType.BattleObject);
            this.Invoker = caster;
            this.SkillData = skill;
            // int.MaxValue means no limit until a subclass narrows it.
            this.Lifespan = int.MaxValue;
            this.StartElapsed = 0;

            // Runs after SkillData is set, since Duration reads it; a null skill has already
            // thrown, so this catches only a real zero.
            if (this.Duration == 0)
            {
                throw new ArgumentException("skill.Duration cannot be zero", "skill");
            }
        }

        #endregion


        #region Properties

        // Current position of the area.
        public abstract Vector2 Position { get; }


        // Current direction of the area.
        public abstract Vector2 Direction { get; }


        // Property to access the OBB (Oriented Bounding Box) shape.
        public abstract OBB RectangleShape { get; }


        // Property to access the Circle shape.
        public abstract Circle CircleShape { get; }


        // Property to access the Fan shape (sector).
        public abstract Fan FanShape { get; }


        // Property to get the ShapeType of the current area.
        // This defines which shape is used for the area of effect (OBB, Circle, or Fan).
        public abstract ShapeTypes ShapeType { get; }


        // Property that provides access to the public event
        public event System.EventHandler<System.EventArgs> Expired
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // cannot lose a handler from the multicast delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.expiredHandler += value;
            }
            // Uses the same instance lock as add, so a removal cannot race an addition.
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.expiredHandler -= value;
            }
        }


        // The entity who invoked this area.
        // It is set once when the area is created and cannot be changed afterward.
        public Hero2 Invoker { get => this.invoker; private set => this.invoker = value; }


        // Unique identifier of the area.
        public EntityId EntityId { get => this.entityId; private set => this.entityId = value; }


        // Identifier of the skill this area was created from.
        public int SkillId => this.SkillData.SkillId;


        // Where the area takes its position from.
        public PositionSourceTypes PositionSource => this.SkillData.PositionSource;


        // Duration of the area, or zero without a skill.
        public int Duration => this.SkillData?.Duration ?? 0;


        // Total number of battle ticks that have passed during the area's lifetime.
        public int Elapsed { get => this.elapsed; protected set => this.elapsed = value; }


        // Determines if this area has been marked for removal from the simulation.
        public bool IsExpired { get => this.isExpired; private set => this.isExpired = value; }


        // Property to access the shape of the area based on its ShapeType.
        // Returns the appropriate shape based on the ShapeType.
        public VALMEBEX.Core.NMath.IContainable Shape2
        {
            // Goes through the virtual shape properties, so a subclass that throws
            // NotSupportedException for an unused shape is never asked for it. ShapeTypes.None, as
            // in EmptySkillArea, returns null, and callers must handle that null.
            get
            {
                // Use a switch expression to return the right shape based on ShapeType
                return ShapeType switch
                {
                    // Return a Circle shape if ShapeType is Circle
                    ShapeTypes.Circle => (VALMEBEX.Core.NMath.IContainable)CircleShape,

                    // Return a Fan shape if ShapeType is Fan
                    ShapeTypes.Fan => (VALMEBEX.Core.NMath.IContainable)FanShape,

                    // Return a Rectangle shape if ShapeType is Rectangle
                    ShapeTypes.Rectangle => (VALMEBEX.Core.NMath.IContainable)RectangleShape,

                    // Return null if no valid shape is found
                    _ => null
                };
            }
        }

        #endregion
    }
}
