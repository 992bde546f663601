/*
 * Serializable camera setup: a start position, slide directions, and a start slide limited to 0–1.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CameraDirectionData
{
    public Vector3     StartPosition = Vector3.zero;
    public List<SlideDirectionData>     SlideDirections;
    [Range(0f, 1f)]
    public float StartSlide;
}
