/*
 * Wraps a game actor's transforms as separate layers for position, offset, rotation, scale,
 * animation and bip, each falling back lazily to the actor's own transform until another is
 * assigned. Position, Direction and UpdateScale write through those layers. Changes to
 * LocalTimeScale or ActorSpeed, including ones arriving as a TimeScaleChangedMessage, call the
 * SetComponentSpeed hook that subclasses override to apply the new speed.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Logic;

public class ActorBase : MonoBehaviour
{
    private EffectComponent effectComponent;

	private Transform positionLayer;	// 액터의 위치와 방향을 담당하는 레이어.
	private Transform offsetLayer;		// 액션의 중심 위치를 오프셋 하는 레이어.
	private Transform rotationLayer;	// 액터가 바라보는 방향을 담당하는 레이어.
	private Transform scaleLayer;		// 액터의 크기를 담당하는 레이어.
	private Transform animationLayer;	// 액터의 액션을 담당하는 레이어.
	private Animation animCache;
    private Transform bipLayer;

	[SerializeField]
	private float localTimeScale = 1.0f;
	private float actorSpeed = 1.0f;

	public VALMEBEX.GameLogic.Logic.EntityId EntityId { get; set; }
	public bool Entry { get; set; }
	public bool Token { get; set; }
	public virtual Vector3 Position
	{
		get
		{
			return PositionLayer.localPosition;
		}
		
		set
		{
			PositionLayer.localPosition = value;
		}
	}
	public virtual Vector3 Direction
	{
		get
		{
			return RotationLayer.eulerAngles;
		}
		set
		{
			// The getter returns world Euler angles in degrees, but the setter treats the value as
			// a forward vector for LookRotation and sets the local rotation, so a value read here
			// is not meant to be assigned back.
			RotationLayer.localRotation = Quaternion.LookRotation( value );
		}
	}

	public Transform PositionLayer
	{
		get
		{
			// Unity's overloaded null check also treats a destroyed Transform as null, so the
			// fallback to the actor's own transform applies again after the assigned layer is
			// destroyed.
			if ( null == positionLayer )
			{
				positionLayer = gameObject.transform;
			}
			
			return positionLayer;
		}
		set
		{
			positionLayer = value;
		}
	}
	public Transform OffsetLayer
	{
		get
		{
			if ( null == offsetLayer )
			{
				offsetLayer = gameObject.transform;
			}
			
			return offsetLayer;
		}
		set
		{
			offsetLayer = value;
		}
	}
	public Transform RotationLayer
	{
		get
		{
			if ( null == rotationLayer )
			{
				rotationLayer = gameObject.transform;
			}
			
			return rotationLayer;
		}
		set
		{
			rotationLayer = value;
		}
	}
	public Transform ScaleLayer
	{
		get
		{
			if ( null == scaleLayer )
			{
				scaleLayer = gameObject.transform;
			}
			
			return scaleLayer;
		}
		set
		{
			scaleLayer = value;
		}
	}
	public Transform AnimationLayer
	{
		get
		{
			if ( null == animationLayer )
			{
				animationLayer = gameObject.transform;
			}
			
			return animationLayer;
		}
		set
		{
			animationLayer = value;
			// Refreshing the cache here keeps AnimationComponent pointing at the Animation on the
			// new layer instead of the previous one.
			animCache = AnimationLayer.GetComponent<Animation>();
		}
	}
	
	protected Animation AnimationComponent
	{
		get
		{
			if (null == animCache)
			{
				animCache = AnimationLayer.GetComponent<Animation>();
			}

			return animCache;
		}
	}

	public virtual void UpdateScale(Vector3 scale)
	{
		ScaleLayer.localScale = scale;
    }

    public Transform BipLayer
	{
		get
		{
			if ( null == bipLayer )
			{
				return bipLayer = gameObject.transform;
			}
			
			return bipLayer;
		}
		set
		{
			bipLayer = value;
		}
	}


    public float LocalTimeScale {
        get { return localTimeScale; }
        set {
            // Exact float comparison: SetComponentSpeed runs only when the stored value actually
            // changes, so repeating the same scale does nothing.
            if (value != localTimeScale) {
                localTimeScale = value;
                SetComponentSpeed();
            }
        }
    }

    public float ActorSpeed {
        get { return actorSpeed; }
        set {
            if (value != actorSpeed) {
                actorSpeed = value;
                SetComponentSpeed();
            }
        }
    }

    private void OnDestroy() {
        // Removes this actor's handler so the messaging system stops delivering time-scale
        // messages to a destroyed object.
        MessagingSystem.Instance.DetachListener(typeof(TimeScaleChangedMessage), HandleTimeScaleChangedMessage);
    }

    protected virtual void SetComponentSpeed() {
        //overrided..
    }


    protected bool HandleTimeScaleChangedMessage(BaseMessage msg) {
        var tempmessage = msg as TimeScaleChangedMessage;
        if (tempmessage != null) {
            // Assigning through the property rather than the field makes SetComponentSpeed run
            // when the scale differs. Messages of any other type return false.
            this.LocalTimeScale = tempmessage.TimeScale;
            return true;
        }
        return false;
    }


    public EffectComponent TempEffect {
        get {
            // Caches the first EffectComponent found in the scene, and searches again on each
            // access while none exists or the cached one was destroyed.
            if(effectComponent==null){
                effectComponent=GameObject.FindObjectOfType<EffectComponent>();
            }
            return effectComponent;
        }
    }

    public static bool IsNotNull(ActorBase actor) {
        return actor != null && actor.gameObject != null;
    }


    public static bool IsNull(ActorBase actor) {
        return actor == null || actor.gameObject == null;
    }

}
