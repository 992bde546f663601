/*
 * Keeps spawned GameObjects in an active list and despawned ones in an inactive list. Spawn reuses
 * the oldest inactive entry whose object still exists, or instantiates the prefab, and moves the
 * entry to the active list. Despawn moves an entry back to the inactive list. The prefab argument
 * is used only when creating an object and for InitChild, so a recycled object is whatever was
 * despawned into this pool first. ReleaseAll destroys the objects of one lifecycle, and Release
 * destroys every object and empties both lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrefabPool
{
    List<PoolableGameObject> activeList = new List<PoolableGameObject>();
    List<PoolableGameObject> inactiveList = new List<PoolableGameObject>();

    public IEnumerable<GameObject> AllGameObjects
    {
        get
        {
            List<GameObject> objs = new List<GameObject>();
            foreach ( var activeObj in activeList )
            {
                objs.Add( activeObj.go );
            }
            foreach ( var inactiveObj in inactiveList )
            {
                objs.Add( inactiveObj.go );
            }
            return objs;
        }
    }
    public int Count { get { return ( activeList.Count + inactiveList.Count ); } }

    public GameObject Spawn( GameObject prefab, GameObjectLifecycle lifeCycle, Vector3 position, Quaternion rotation, Vector3 scale )
    {
        PoolableGameObject poolableGO = null;
        // find an object to recycle
        while ( inactiveList.Count > 0 )
        {
            poolableGO = inactiveList[0];
            inactiveList.RemoveAt( 0 );
            if ( poolableGO != null && poolableGO.go != null )
            {
                break;
            }
        }

        // create a new object if no available ones found
        if ( poolableGO == null )
        {
            poolableGO = CreatePoolableGameObject( prefab, lifeCycle );
        }
        else if ( poolableGO.go == null )
        {
            poolableGO = CreatePoolableGameObject( prefab, lifeCycle );
        }

        // init the object
        poolableGO.Spawn();
        // Runs after Spawn has cleared the parent, so the transform is applied at the scene root.
        poolableGO.InitTransform( position, rotation, scale );
        poolableGO.InitChild( prefab );
        // The object is activated last, only after it has been positioned.
        poolableGO.go.SetActive( true );
        activeList.Add( poolableGO );

        return poolableGO.go;
    }

    private PoolableGameObject CreatePoolableGameObject( GameObject prefab, GameObjectLifecycle lifeCycle )
    {
        // Game-lifecycle objects survive scene loads.
        GameObject go = GameObject.Instantiate( prefab ) as GameObject;
        if ( lifeCycle == GameObjectLifecycle.Game )
            GameObject.DontDestroyOnLoad( go );
        PoolableGameObject poolableGO = new PoolableGameObject( go, lifeCycle );
        return poolableGO;
    }

    public bool Despawn( GameObject objToDespawn )
    {
        if ( objToDespawn == null )
        {
            DebugTools.Log( "GameObject is null" );
            return false;
        }
        // find the pool go object
        PoolableGameObject poolableGO = activeList.Find( obj => obj.go == objToDespawn );

        if ( poolableGO == null )
        {
            DebugTools.Log( "This Object is not managed by this object pool!" );
            return false;
        }

        // The object is deactivated before its Despawned callbacks run.
        poolableGO.go.SetActive( false );

        // recycle
        poolableGO.Despawn();
        activeList.Remove( poolableGO );
        inactiveList.Add( poolableGO );
        return true;
    }

    public void RollCall()
    {
        Debug.Log( "\tInactiveList" );
        foreach ( PoolableGameObject p in inactiveList )
            Debug.Log( "\t\t" + p.go );
        Debug.Log( "\tActiveList" );
        foreach ( PoolableGameObject p in activeList )
            Debug.Log( "\t\t" + p.go );
    }

    private void RemoveInvalidObjects()
    {
        activeList.RemoveAll( poolableGo => poolableGo.go == null );
        inactiveList.RemoveAll( poolableGo => poolableGo.go == null );
    }

    // release only by lifecycle
    public void ReleaseAll( GameObjectLifecycle lifeCycle )
    {
        foreach ( PoolableGameObject p in activeList )
        {
            if ( p.lifeCycle == lifeCycle )
            {
                p.Despawn();
                p.Release();
            }
        }
        foreach ( PoolableGameObject p in inactiveList )
        {
            if ( p.lifeCycle == lifeCycle )
                p.Release();
        }
        RemoveInvalidObjects();
    }

    // release to memory
    public void Release()
    {
        foreach ( PoolableGameObject p in activeList )
        {
            p.Release();
        }
        foreach ( PoolableGameObject p in inactiveList )
        {
            p.Release();
        }
        activeList.Clear();
        inactiveList.Clear();
    }
}
