/*
 * Component that keeps its object at a target's position plus an offset every frame, and destroys
 * its own GameObject once the target is gone.
 */
using UnityEngine;

public class LinkTransform : MonoBehaviour
{
    private Transform _targetTransform;
    private Vector3 _offset;

    public void Init(Transform targetTransform, Vector3 offset)
    {
        _targetTransform = targetTransform;
        _offset = offset;
    }

    public void Update()
    {
        // Unity's null comparison also treats destroyed objects as null, so destroying the target
        // ends the link. Only position is followed, and Init must run first or the first Update
        // destroys the object.
        if (null != _targetTransform)
            transform.position = _targetTransform.position + _offset;
        else
        {
            DebugTools.Log("target is not valid object.");
            Destroy(gameObject);
        }
    }
}
