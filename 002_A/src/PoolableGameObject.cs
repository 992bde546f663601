/*
 * Wraps a pooled GameObject together with its lifecycle. Spawn detaches the object and calls
 * Spawned on every IPoolableComponent on it. Despawn calls Despawned and then parks Game-lifecycle
 * objects under the pool root, leaving others at the scene root. InitTransform and InitChild reset
 * the object's transforms, and Release destroys it.
 */
using UnityEngine;

public class PoolableGameObject
{
    public PoolableGameObject( GameObject go, GameObjectLifecycle lifeCycle )
    {
        this.go = go;
        this.lifeCycle = lifeCycle;
    }

    public GameObject go { get; private set; }
    public GameObjectLifecycle lifeCycle { get; private set; }

    public void Spawn()
    {
        if ( go != null )
        {
			// The object is detached before the callbacks run, so components see it at the scene
			// root.
			go.transform.parent = null;

            var scripts = go.GetComponents( typeof( IPoolableComponent ) );
            if ( scripts != null )
            {
                foreach ( IPoolableComponent poolable in scripts )
                {
                    poolable.Spawned();
                }
            }
        }
    }

    public void Despawn()
    {
        if ( go != null )
        {
            var scripts = go.GetComponents( typeof( IPoolableComponent ) );
            if ( scripts != null )
            {
                foreach ( IPoolableComponent poolable in scripts )
                {
                    poolable.Despawned();
                }
            }
            // Game-lifecycle objects are the ones PrefabPool marks DontDestroyOnLoad, and here
            // they are kept under a shared root.
            if ( lifeCycle == GameObjectLifecycle.Game )
                go.transform.parent = PrefabPoolingSingletonComponent.Instance.ObjectPoolRoot;
            else
                go.transform.parent = null;
        }
    }

    /// <summary>
    /// Spawn clears the parent first, so these local values act as world values.
    /// </summary>
    public void InitTransform( Vector3 position, Quaternion rotation, Vector3 scale )
    {
        go.transform.localScale = scale;
        go.transform.localPosition = position;
        go.transform.localRotation = rotation;
    }

    /// <summary>
    /// Copies child local transforms by index and stops at the shorter child list; a prefab with 3
    /// children and an object with 2 updates only the first two.
    /// </summary>
    public void InitChild( GameObject prefab )
    {
        for ( int i = 0; i < prefab.transform.childCount; ++i )
        {
            if ( i >= go.transform.childCount )
                break;
            var prefabChildTransform = prefab.transform.GetChild( i );
            var goChildTransform = go.transform.GetChild( i );

            goChildTransform.transform.localScale = prefabChildTransform.localScale;
            goChildTransform.transform.localPosition = prefabChildTransform.localPosition;
            goChildTransform.transform.localRotation = prefabChildTransform.localRotation;
        }
    }

    public void Release()
    {
        if ( go != null )
        {
            go.SetActive( false );
            go.transform.parent = null;
            GameObject.Destroy( go );
        }
        // Cleared even when the object is already gone, so later calls skip it and PrefabPool can
        // prune this entry.
        go = null;
    }
}
