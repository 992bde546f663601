/*
 * Serializable pairing of a prefab with an integer count named numberToSpawn.
 */
using UnityEngine;

[System.Serializable]
public struct PoolablePrefabSettings
{
    public GameObject	Prefab;
    public int			numberToSpawn; 
}
