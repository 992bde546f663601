/*
 * Pools GameObjects per source prefab through three maps: a resource-path cache to prefabs,
 * prefabs to their PrefabPool, and each spawned object back to the pool it came from. Spawn by
 * path resolves and caches the prefab. Every spawn overload then funnels into the private Spawn,
 * which creates a pool on first use and records the spawned object. Despawn uses the object map to
 * return an object to its pool and forget it. Remove, ReleaseAll and CleanupAllPool tear pools
 * down and keep the maps in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 프리팹 풀 매니저
/// 에셋 경로 -> 프리팹 -> 게임 오브젝트
/// </summary>
public class PrefabPoolingSingletonComponent : SingletonAsComponent<PrefabPoolingSingletonComponent>
{
    [SerializeField]
    private List<PoolablePrefabSettings> _prefabsToPreSpawn; //# 자주 사용되는 프리팹들은 풀을 미리 만들어둠. 

    /// <summary>
    /// 에셋 경로 -> 프리팹 맵핑
    /// </summary>
    private Dictionary<string, GameObject> pathToPrefabMap = new Dictionary<string, GameObject>();

    /// <summary>
    /// 원본 프리팹 -> pool 맵핑
    /// </summary>
    private Dictionary<GameObject, PrefabPool> prefabToPoolMap = new Dictionary<GameObject, PrefabPool>();

    /// <summary>
    /// GameObject -> pool 맵핑
    /// </summary>
    private Dictionary<GameObject, PrefabPool> goToPoolMap = new Dictionary<GameObject, PrefabPool>();

    public static PrefabPoolingSingletonComponent Instance
    {
        get { return (PrefabPoolingSingletonComponent)_Instance; }
    }

    public Transform ObjectPoolRoot
    {
        get { return gameObject.transform; }
    }

    private void Start()
    {
        if (_prefabsToPreSpawn != null)
        {
            for (int i = 0; i < _prefabsToPreSpawn.Count; i++)
            {
                PoolablePrefabSettings setting = _prefabsToPreSpawn[i];
                GameObject goPrefab = setting.Prefab;
                // Creates empty pools up front for the listed prefabs; Dictionary.Add throws if
                // the list names a prefab twice.
                prefabToPoolMap.Add(goPrefab, new PrefabPool());
            }
        }
    }

    /// <summary>
    /// 지정된 리소스 경로의 프리팹으로 GameObject 생성
    /// </summary>
    /// <param name="path">리소스 경로</param>
    /// <param name="lifeCycle">생성된 GameObject의 Life cycle</param>
    /// <returns></returns>
    public GameObject Spawn(string path, GameObjectLifecycle lifeCycle)
    {
        // A cached path skips the resource load; a failed load is not cached, so the next call
        // with that path tries loading again.
        if (pathToPrefabMap.ContainsKey(path))
        {
            GameObject prefab = pathToPrefabMap[path];
            return Spawn(prefab, lifeCycle);
        }

        GameObject loadedPrefab = ResourceWrapper.Load<GameObject>(path);
        if (loadedPrefab != null)
        {
            pathToPrefabMap[path] = loadedPrefab;
            return Spawn(loadedPrefab, lifeCycle);
        }
        else
        {
            DebugTools.Log(string.Format("Prefab loading Error: {0}", path));
            return null;
        }
    }

    /// <summary>
    /// 지정된 프리팹으로부터 GameObject 생성
    /// </summary>
    /// <param name="prefab">프리팹</param>
    /// <param name="lifeCycle">생성된 GameObject의 Life cycle</param>
    /// <returns>생성된 GameObject</returns>
    public GameObject Spawn(GameObject prefab, GameObjectLifecycle lifeCycle)
    {
        return Spawn(prefab, lifeCycle, Vector3.zero, Quaternion.identity, Vector3.one);
    }

    public GameObject SpawnWithPrefabSetting(GameObject prefab, GameObjectLifecycle lifeCycle)
    {
        // Uses the prefab's own transform values instead of origin, identity and unit scale.
        return Spawn(prefab, lifeCycle, prefab.transform.position, prefab.transform.rotation, prefab.transform.localScale);
    }

    private GameObject Spawn(GameObject prefab, GameObjectLifecycle lifeCycle, Vector3 position, Quaternion rotation, Vector3 localScale)
    {
        if (prefab == null)
        {
            return null;
        }

        // Pools are created lazily, so any prefab can be spawned without pre-registration.
        if (!prefabToPoolMap.ContainsKey(prefab))
        {
            prefabToPoolMap.Add(prefab, new PrefabPool());
        }

        PrefabPool pool = prefabToPoolMap[prefab];
        GameObject go = pool.Spawn(prefab, lifeCycle, position, rotation, localScale);
        // Recording the pool per instance lets Despawn find it without the prefab; Add throws if
        // this object is already registered.
        goToPoolMap.Add(go, pool);
        return go;
    }

    /// <summary>
    /// 게임 오브젝트를 해제함. 
    /// 해제된 오브젝트는 풀로 돌아가며, 추후 다시 사용할 수 있음.
    /// </summary>
    /// <param name="obj">해제하고자 하는 GameObject</param>
    public bool Despawn(GameObject obj)
    {
        if (obj == null)
        {
            return false;
        }

        // Objects not spawned here, or already despawned, are rejected with a warning and false.
        if (!goToPoolMap.ContainsKey(obj))
        {
            DebugTools.LogWarning(string.Format("Object {0} not managed by pool system!", obj.name));
            return false;
        }

        PrefabPool pool = goToPoolMap[obj];
        pool.Despawn(obj);
        // Forgetting the object means a second Despawn of it returns false instead of handing it
        // to the pool twice.
        goToPoolMap.Remove(obj);
        return true;
    }

    /// <summary>
    /// 원본 프리팹의 풀을 제거
    /// </summary>
    /// <param name="prefab">원본 프리팹</param>
    /// <returns>원본 프리팹과 사용중인 GameObject는 모두 제거됨.</returns>
    public bool Remove(GameObject prefab)
    {
        if (prefab == null || !prefabToPoolMap.ContainsKey(prefab))
        {
            return false;
        }

        PrefabPool pool = prefabToPoolMap[prefab];
        // Instances are unregistered before the pool is released, so no entry points at a released
        // pool.
        foreach (GameObject go in pool.AllGameObjects)
        {
            if (goToPoolMap.ContainsKey(go))
            {
                goToPoolMap.Remove(go);
            }
        }

        pool.Release();

        // ToList copies the matches so entries can be removed while iterating; every path aliasing
        // this prefab is dropped.
        foreach (KeyValuePair<string, GameObject> kvp in pathToPrefabMap.Where(kvp => kvp.Value == prefab).ToList())
        {
            pathToPrefabMap.Remove(kvp.Key);
        }
        prefabToPoolMap.Remove(prefab);

        return true;
    }

    public bool ContainsGameObject(GameObject go)
    {
        return goToPoolMap.ContainsKey(go);
    }

    public bool ReleaseAll(GameObjectLifecycle lifeCycle)
    {
        if (lifeCycle == GameObjectLifecycle.None)
        {
            return false;
        }

        foreach (PrefabPool pool in prefabToPoolMap.Values)
        {
            pool.ReleaseAll(lifeCycle);
        }

        // Destroyed objects compare equal to null under Unity's operator, so entries whose objects
        // have been destroyed are purged.
        foreach (KeyValuePair<GameObject, PrefabPool> kvp in goToPoolMap.Where(kvp => kvp.Key == null).ToList())
        {
            goToPoolMap.Remove(kvp.Key);
        }

        List<GameObject> releasedPool = new List<GameObject>();
        // A pool left with a Count of zero after release is dropped along with its prefab and path
        // entries; pools with survivors stay.
        foreach (KeyValuePair<GameObject, PrefabPool> kvp in prefabToPoolMap)
        {
            if (kvp.Value.Count == 0)
            {
                releasedPool.Add(kvp.Key);
            }
        }

        foreach (GameObject prefab in releasedPool)
        {
            foreach (KeyValuePair<string, GameObject> kvp in pathToPrefabMap.Where(kvp => kvp.Value == prefab).ToList())
            {
                pathToPrefabMap.Remove(kvp.Key);
            }
            prefabToPoolMap.Remove(prefab);
        }

        return true;
    }

    public void CleanupAllPool()
    {
        foreach (PrefabPool pool in prefabToPoolMap.Values)
        {
            pool.Release();
        }

        // The path cache is kept, so a later Spawn by path reuses the cached prefab and builds a
        // fresh pool.
        goToPoolMap.Clear();
        prefabToPoolMap.Clear();
    }
}
