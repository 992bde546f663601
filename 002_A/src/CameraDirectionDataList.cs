/*
 * Serializable set of camera directions that returns the entry at PlayIndex when it is in range,
 * otherwise a random one, and null when the list is null or empty.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CameraDirectionDataList {

    public List<CameraDirectionData>    CameraDirections;
    /// <summary>
    /// The default of -1 is out of range, so a random entry is picked.
    /// </summary>
    public int PlayIndex = -1;

    public CameraDirectionData  GetCameraDirectionData()
    {
        if (CameraDirections == null || CameraDirections.Count == 0)
        {
            return null;
        }

        int _count = CameraDirections.Count;

        if (PlayIndex >= 0 && PlayIndex < _count)
        {
            return CameraDirections[PlayIndex];
        }
        else
        {
            // Unity's integer Random.Range excludes the upper bound, so the index is always from 0
            // to _count - 1.
            return CameraDirections[Random.Range(0, _count)];
        }
    }
}
