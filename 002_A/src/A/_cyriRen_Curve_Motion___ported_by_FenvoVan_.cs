/*
 * Moves a point from a start MotionPoint toward an end MotionPoint, with one Move(deltaTime) call
 * per update. The variants step at a speed, fly straight for a computed time, go out and come
 * back, follow a timed line plus a curve offset, or follow an arc. MotionPoint gives each motion
 * either a fixed position or a live Transform position, so a point that is re-read each call can
 * track a moving object. MotionBase holds the shared state: From, To, Speed, the start directions,
 * CurrentPosition, Arrived and the elapsed time. Every Move override adds deltaTime to the elapsed
 * time before it works out the new position, and callers keep calling Move until Arrived turns
 * true.
 */
using System;
using VALMEBEX.Core.NMath;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Timed motion whose path is TimedMotion's straight line plus an offset built from three
    /// AnimationCurves, a per-axis scale and a sideways axis.
    /// </summary>
    public class TimedCurveMotion : TimedMotion
    {
        private AnimationCurve curveX = null;
        private AnimationCurve curveY = null;
        private AnimationCurve curveZ = null;
        private Vector3 startPosition = Vector3.zero;
        private Vector3 sideDirection = Vector3.zero;
        private Vector3 curveScale = Vector3.one;

        public TimedCurveMotion(MotionPoint from, MotionPoint to, float duration, AnimationCurve curveX, AnimationCurve curveY, AnimationCurve curveZ, Vector3 curveScale)
            : base(from, to, duration)
        {
            this.curveX = curveX;
            this.curveY = curveY;
            this.curveZ = curveZ;
            this.curveScale = curveScale;

            this.startPosition = from.Position;
            // A cross product with world up has no y part, so this is a horizontal vector at right
            // angles to DirectionXZ, used as the side axis of the curve offset.
            this.sideDirection = Vector3.Cross(this.DirectionXZ, Vector3.up);
        }

        /// <summary>
        /// TimedMotion.Move calls this with the same clamped t it uses for the lerp, so the curve
        /// offset and the progress along the line stay in step.
        /// </summary>
        protected override Vector3 Offset(float t)
        {
            return CurveOffset(this.sideDirection, this.curveX, this.curveY, this.curveZ, this.curveScale, t);
        }
    }

    /// <summary>
    /// Position source for a motion: Position is the full 3D point, and PositionXZ gives only its
    /// ground-plane x and z, which several motions below use to measure distances.
    /// </summary>
    public abstract class MotionPoint
    {
        public abstract Vector3 Position
        {
            get;
        }

        public abstract Vector2 PositionXZ
        {
            get;
        }
    }

    /// <summary>
    /// Follows a Transform plus a fixed offset and keeps the last position it saw, so it still
    /// answers after the Transform is destroyed and Unity's null check fails.
    /// </summary>
    public class TransformMotionPoint : MotionPoint
    {
        private Transform target = null;
        private Vector3 offset = Vector3.zero;
        private Vector3 lastPosition = Vector3.zero;

        public TransformMotionPoint(Transform target, Vector3 offset)
        {
            this.target = target;
            this.offset = offset;
            // The target must be non-null here, since its position is read at once.
            this.lastPosition = target.position;
        }

        public override Vector3 Position
        {
            get
            {
                if (this.target != null)
                {
                    // Each read refreshes lastPosition, so the fallback below is the position from
                    // the latest read before the Transform went away.
                    this.lastPosition = this.target.position;
                    return this.target.position + this.offset;
                }
                else
                {
                    return this.lastPosition + this.offset;
                }
            }
        }

        public override Vector2 PositionXZ
        {
            get
            {
                if (this.target != null)
                {
                    this.lastPosition = this.target.position;
                    // Unlike Position, the XZ value leaves out the offset, so distances measured
                    // with it run from the Transform itself.
                    return new Vector2(this.target.position.x, this.target.position.z);
                }
                else
                {
                    return new Vector2(this.lastPosition.x, this.lastPosition.z);
                }

            }
        }
    }

    /// <summary>
    /// Point at a constant position; its XZ pair is computed once in the constructor.
    /// </summary>
    public class FixedMotionPoint : MotionPoint
    {
        private Vector3 position;
        private Vector2 positionXZ;

        public FixedMotionPoint(Vector3 position)
        {
            this.position = position;
            this.positionXZ = new Vector2(position.x, position.z);
        }

        public override Vector3 Position
        {
            get { return this.position; }
        }

        public override Vector2 PositionXZ
        {
            get { return this.positionXZ; }
        }
    }

    /// <summary>
    /// Speed-based curve motion: it turns ground distance and speed into a duration, then moves
    /// like a timed motion from the captured start toward the live end point, adding the curve
    /// offset.
    /// </summary>
    public class CurveMotion : LinearMotion
    {
        private AnimationCurve curveX = null;
        private AnimationCurve curveY = null;
        private AnimationCurve curveZ = null;
        private Vector3 curveScale = Vector3.one;
        private Vector3 startPosition = Vector3.zero;
        private Vector3 sideDirection = Vector3.zero;
        private float duration = 0;

        public CurveMotion(MotionPoint from, MotionPoint to, float speed, AnimationCurve curveX, AnimationCurve curveY, AnimationCurve curveZ, Vector3 curveScale)
            : base(from, to, speed)
        {
            this.curveX = curveX;
            this.curveY = curveY;
            this.curveZ = curveZ;
            this.curveScale = curveScale;

            // The start is captured once, unlike TimedMotion, so only the far end of the line
            // follows a moving target.
            this.startPosition = from.Position;
            // Example: a ground distance of 10 at speed 5 gives a duration of 2 seconds.
            this.duration = MathHelper.Distance(to.PositionXZ, from.PositionXZ) / speed;
            this.sideDirection = Vector3.Cross(this.DirectionXZ, Vector3.up);
        }

        public override void Move(float deltaTime)
        {
            this.timeElapsed += deltaTime;
            // In that example t is 0.25 after 0.5 seconds; once the elapsed time passes the
            // duration, t stays at 1 and Arrived becomes true.
            float t = Mathf.Clamp01(this.timeElapsed / this.duration);
            this.MoveTo(Vector3.Lerp(this.startPosition, this.To.Position, t) + CurveOffset(this.sideDirection, this.curveX, this.curveY, this.curveZ, this.curveScale, t));
            this.Arrived = t >= 1f;
        }
    }

    public abstract partial class MotionBase
    {
        private MotionPoint from = null;
        private MotionPoint to = null;
        private float speed = 0;
        private Vector3 direction = Vector3.zero;
        private Vector3 directionXZ = Vector3.zero;
        private Vector3 currentPosition = Vector3.zero;
        private bool arrived = false;
        private float elapsedTime = 0.0f;

        /// <summary>
        /// The order matters: SetStartDirection runs last, after From, To, Speed and
        /// CurrentPosition already hold their values.
        /// </summary>
        protected MotionBase(MotionPoint from, MotionPoint to, float speed)
        {
            this.From = from;
            this.To = to;
            this.Speed = speed;
            this.Arrived = false;
            this.CurrentPosition = from.Position;
            this.timeElapsed = 0;

            this.SetStartDirection();
        }

        protected MotionPoint From
        {
            get { return this.from; }
            private set { this.from = value; }
        }

        protected MotionPoint To
        {
            get { return this.to; }
            set { this.to = value; }
        }

        protected float Speed
        {
            get { return this.speed; }
            set { this.speed = value; }
        }

        protected Vector3 Velocity
        {
            // Speed times Direction; when Direction has unit length, this is Speed units per
            // second along it.
            get { return this.Speed * this.Direction; }
        }

        public Vector3 Direction
        {
            get { return this.direction; }
            private set { this.direction = value; }
        }

        public Vector3 DirectionXZ
        {
            get { return this.directionXZ; }
            private set { this.directionXZ = value; }
        }

        public Vector3 CurrentPosition
        {
            get { return this.currentPosition; }
            protected set { this.currentPosition = value; }
        }

        public bool Arrived
        {
            get { return this.arrived; }
            protected set { this.arrived = value; }
        }

        /// <summary>
        /// Wraps elapsedTime; each Move override adds deltaTime here before using it.
        /// </summary>
        protected float timeElapsed
        {
            get { return this.elapsedTime; }
            set { this.elapsedTime = value; }
        }

        public abstract void Move(float deltaTime);
    }

    public class LinearMotion : MotionBase
    {
        public LinearMotion(MotionPoint from, MotionPoint to, float speed)
            : base(from, to, speed)
        {
        }

        /// <summary>
        /// Homes in on the target point at the speed.
        /// </summary>
        public override void Move(float deltaTime)
        {
            this.timeElapsed += deltaTime;
            // Arrived takes whatever StepToward returns, and To.Position is read on every call, so
            // a moving target is followed.
            this.Arrived = this.StepToward(this.To.Position, this.Speed, deltaTime);
        }
    }

    /// <summary>
    /// Flies along Velocity, set from the start direction, and stops by time rather than by
    /// reaching To.
    /// </summary>
    public class TravelMotion : MotionBase
    {
        private float travelTime = 0;

        public TravelMotion(MotionPoint from, MotionPoint to, float speed)
            : base(from, to, speed)
        {
            // Example: a ground distance of 12 at speed 4 gives 3 seconds of travel.
            this.travelTime = MathHelper.Distance(this.To.PositionXZ, this.From.PositionXZ) / speed;
        }

        /// <summary>
        /// Flies straight along the launch direction for the travel time.
        /// </summary>
        public override void Move(float deltaTime)
        {
            this.timeElapsed += deltaTime;
            // To is not read after construction, so the path does not bend toward a target that
            // moves.
            this.CurrentPosition += this.Velocity * deltaTime;
            this.Arrived = this.timeElapsed >= this.travelTime;
        }
    }

    public class BoomerangMotion : TravelMotion
    {
        private float distance = 0.0f;
        private float outwardTime = 0.0f;
        private float returnTime = 0.0f;
        private float delay = 0.0f;
        private bool returning = false;
        private MotionPoint returnPoint = null;

        public BoomerangMotion(MotionPoint from, MotionPoint to, MotionPoint returnPoint, float speed, float returnSpeed, int delayFrames)
            : base(from, to, speed)
        {
            // This is the full 3D distance to the given target, and it sets both the outbound end
            // point and the timing.
            this.distance = Vector3.Distance(this.To.Position, this.From.Position);
            this.returnPoint = returnPoint;
            // To is replaced by a fixed point at that distance along the start direction, so the
            // outbound leg ends on the launch line even if the target moves.
            this.To = new FixedMotionPoint(this.From.Position + this.Direction * this.distance);
            this.outwardTime = this.distance / speed;
            this.returnTime = this.distance / returnSpeed;
            // Each frame adds 333333 ticks of 100 ns, about 0.0333 s. For example, 3 frames give
            // 999999 ticks, about 0.1 s.
            TimeSpan span = new TimeSpan(delayFrames * 333333L);
            this.delay = (float)span.TotalSeconds;
        }

        /// <summary>
        /// Out to the end point, a wait of the delay, then back to the return point.
        /// </summary>
        public override void Move(float deltaTime)
        {
            this.timeElapsed += deltaTime;
            if (!this.returning)
            {
                // The outbound leg is timed by outwardTime, and StepToward's result is ignored
                // here.
                if (this.timeElapsed < this.outwardTime)
                {
                    this.StepToward(this.To.Position, this.Speed, deltaTime);
                    return;
                }
                // Once outwardTime has passed, the position snaps to the end point and holds there
                // until the delay has also passed.
                this.CurrentPosition = this.To.Position;
                if (this.timeElapsed < this.outwardTime + this.delay)
                {
                    return;
                }
                // There is no return here, so the same call goes on to take the first step back.
                this.returning = true;
            }
            // distance / returnTime equals returnSpeed whenever distance is non-zero. For example,
            // distance 6 and returnSpeed 3 give returnTime 2 and a step speed of 3. Arrived is
            // only set on the way back.
            this.Arrived = this.StepToward(this.returnPoint.Position, this.distance / this.returnTime, deltaTime);
        }
    }

    public class ReturnMotion : TravelMotion
    {
        private float distance = 0.0f;
        private float outwardTime = 0.0f;
        private float returnTime = 0.0f;
        private bool returning = false;
        private TransformMotionPoint targetPoint = null;

        public ReturnMotion(MotionPoint from, MotionPoint to, float speed, float returnSpeed)
            : base(from, to, speed)
        {
            this.distance = Vector3.Distance(this.To.Position, this.From.Position);
            this.outwardTime = this.distance / speed;
            this.returnTime = this.distance / returnSpeed;
            this.targetPoint = to as TransformMotionPoint;
        }

        /// <summary>
        /// Out to the target, then back to where it was launched.
        /// </summary>
        public override void Move(float deltaTime)
        {
            this.timeElapsed += deltaTime;
            if (!this.returning)
            {
                // The outbound leg ends when StepToward reports reaching the live To position, and
                // the return starts on the next call.
                this.returning = this.StepToward(this.To.Position, this.Speed, deltaTime);
                return;
            }
            // Heads back to From's current position, so a moving launcher is followed, at
            // returnSpeed (distance / returnTime).
            this.Arrived = this.StepToward(this.From.Position, this.distance / this.returnTime, deltaTime);
        }
    }

    public class TimedMotion : MotionBase
    {
        private float duration = 0;
        protected float inverseDuration = 0;

        public TimedMotion(MotionPoint from, MotionPoint to, float duration)
            : base(from, to, 0)
        {
            this.duration = duration;
            // Example: a duration of 0.5 gives 2, so t is 0.4 after 0.2 seconds. A duration of 0
            // gives infinity, which Clamp01 turns into t = 1 on the first Move with a positive
            // deltaTime.
            this.inverseDuration = 1 / this.duration;
        }

        /// <summary>
        /// From start to end in the duration, whatever the distance.
        /// </summary>
        public override void Move(float deltaTime)
        {
            this.timeElapsed += deltaTime;
            float t = Mathf.Clamp01(this.timeElapsed * this.inverseDuration);
            // Both ends are read on every call, so the line follows moving points, and Offset adds
            // any extra shape on top.
            this.MoveTo(Vector3.Lerp(this.From.Position, this.To.Position, t) + this.Offset(t));
            this.Arrived = t >= 1f;
        }

        /// <summary>
        /// Subclass hook; returning zero leaves a straight line.
        /// </summary>
        protected virtual Vector3 Offset(float t)
        {
            return Vector3.zero;
        }
    }

    public class TimedCircularMotion : MotionBase
    {
        private float duration = 0.0f;
        private float inverseDuration = 0.0f;
        private float angleRad = 0.0f;
        private float firstAmount = 0.0f;
        private float secondAmount = 0.0f;
        private Vector2 originXZ = Vector2.zero;
        private Vector2 offsetXZ = Vector2.zero;

        public TimedCircularMotion(MotionPoint from, MotionPoint to, float duration, float angleDegree, bool useFirst, float amount)
            : base(from, to, 0)
        {
            this.duration = duration;
            this.inverseDuration = 1 / this.duration;
            // Degrees to radians; for example, 90 becomes about 1.5708.
            this.angleRad = angleDegree * Mathf.PI / 180f;
            // Ground position of the start, captured once.
            this.originXZ = new Vector2(this.From.Position.x, this.From.Position.z);

            // useFirst picks which of the two amounts gets the value; the other stays 0, and
            // ArcPoint receives both.
            if (useFirst)
            {
                this.firstAmount = amount;
                this.secondAmount = 0;
            }
            else
            {
                this.firstAmount = 0;
                this.secondAmount = amount;
            }
        }

        /// <summary>
        /// An arc from start to end in the duration.
        /// </summary>
        public override void Move(float deltaTime)
        {
            this.timeElapsed += deltaTime;
            float t = Mathf.Clamp01(this.timeElapsed * this.inverseDuration);
            this.MoveTo(this.ArcPoint(t, this.angleRad, this.firstAmount, this.secondAmount));
            this.Arrived = t >= 1f;
        }
    }

    public class CircularMotion : MotionBase
    {
        private float angleRad = 0;
        private float firstAmount = 0;
        private float secondAmount = 0;
        private Vector2 originXZ = Vector2.zero;
        private Vector2 offsetXZ = Vector2.zero;

        public CircularMotion(MotionPoint from, MotionPoint to, float speed, float angleDegree, bool useFirst, float amount)
            : base(from, to, speed)
        {
            this.angleRad = angleDegree * Mathf.PI / 180f;
            // Ground position of the start, captured once and used as the distance origin in Move.
            this.originXZ = new Vector2(this.From.Position.x, this.From.Position.z);

            if (useFirst)
            {
                this.firstAmount = amount;
                this.secondAmount = 0;
            }
            else
            {
                this.firstAmount = 0;
                this.secondAmount = amount;
            }
        }

        /// <summary>
        /// An arc from start to end at the speed over the ground.
        /// </summary>
        public override void Move(float deltaTime)
        {
            this.timeElapsed += deltaTime;
            // The divisor is the ground distance from the start to the live target, floored at
            // 0.0001 so a zero distance cannot divide by zero. For example, speed 5 and distance
            // 10 give t = 0.5 after 1 second.
            float t = Mathf.Clamp01(this.timeElapsed * this.Speed / Mathf.Max(MathHelper.Distance(this.To.PositionXZ, this.originXZ), 0.0001f));
            this.MoveTo(this.ArcPoint(t, this.angleRad, this.firstAmount, this.secondAmount));
            this.Arrived = t >= 1f;
        }
    }
}
