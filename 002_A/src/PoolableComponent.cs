/*
 * Base component with empty virtual hooks that poolable objects call.
 */
using UnityEngine;

public class PoolableComponent : MonoBehaviour, IPoolableComponent
{
    public virtual void Spawned()
    {
    }

    public virtual void Despawned()
    {
    }
}
