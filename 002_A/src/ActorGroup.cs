/*
 * A component that stands at the middle of a set of hero actors. Each LateUpdate it moves its own
 * local position to the centre of the x/z bounding box of the living actors' position layers,
 * leaving y at zero. Cleanup drops the actor reference and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorGroup : ActorBase
{
    /// <summary>
    /// Only a reference to the caller's sequence is held, and it is enumerated again every frame,
    /// so changes to that collection show up in the centre.
    /// </summary>
    private IEnumerable<HeroActor> actorsRef;

    public static ActorGroup Create(IEnumerable<HeroActor> actors)
    {
        var go = new GameObject("ActorGroup");
        var ag = go.AddComponent<ActorGroup>();
        ag.actorsRef = actors;
        return ag;
    }

    /// <summary>
    /// LateUpdate runs after the Update calls of the frame, so the centre uses that frame's
    /// positions.
    /// </summary>
    private void LateUpdate()
    {
        UpdateCenter();
    }

    private void UpdateCenter()
    {
        if (actorsRef == null)
            return;

        Vector3 center = Vector3.zero;

        float minX = 0f;
        float minZ = 0f;
        float maxX = 0f;
        float maxZ = 0f;
        // The first living actor seeds the bounds. If none are alive, the bounds stay zero and the
        // group moves to the local origin.
        bool first = true;

        //find bounding box
        foreach (var actor in actorsRef)
        {
            if (actor == null || actor.IsAlive == false)
                continue;

            if (first)
            {
                minX = maxX = actor.PositionLayer.localPosition.x;
                minZ = maxZ = actor.PositionLayer.localPosition.z;
                first = false;
                continue;
            }

            //find min & max coordinates
            minX = Mathf.Min(minX, actor.PositionLayer.localPosition.x);
            maxX = Mathf.Max(maxX, actor.PositionLayer.localPosition.x);
            minZ = Mathf.Min(minZ, actor.PositionLayer.localPosition.z);
            maxZ = Mathf.Max(maxZ, actor.PositionLayer.localPosition.z);
        }

        // This is the middle of the bounds, not the average. Actors at x = -2, 0 and 4 give 1.
        center.x = (minX + maxX) * .5f;
        center.z = (minZ + maxZ) * .5f;

        transform.localPosition = center;
    }

    /// <summary>
    /// Called on battle end to prevent accessing invalid objects
    /// </summary>
    public void Cleanup()
    {
        // Clearing the reference first makes the early return in UpdateCenter skip any later
        // update before the destroy takes effect.
        actorsRef = null;
        Destroy(gameObject);
    }
}
