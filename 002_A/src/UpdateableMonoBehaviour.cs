using UnityEngine;

/// <summary>
/// GameLogic에 등록되어 매 프레임 OnUpdate가 호출되는 MonoBehaviour
/// </summary>
public abstract class UpdateableMonoBehaviour : MonoBehaviour, IUpdateableObject
{
    /// <summary>
    /// GameLogic에 등록 후 초기화
    /// </summary>
    protected void Start()
    {
        // Registration happens in Start, and Initialize runs immediately after it.
        GameLogic.Instance.RegisterUpdateableObject(this);
        Initialize();
    }

    /// <summary>
    /// 등록 직후 호출되는 초기화
    /// </summary>
    protected virtual void Initialize()
    { }

    public abstract void OnUpdate(float dt);

    protected virtual void OnDestroy()
    {
        // Deregistration is skipped when GameLogic is no longer alive.
        if (GameLogic.IsAlive)
        {
            GameLogic.Instance.DeregisterUpdateableObject(this);
        }
    }
}
