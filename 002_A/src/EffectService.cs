/*
 * Static helpers for effects. They scale frame counts to the render rate, reparent a transform
 * while keeping its local pose, search a hierarchy by name and pick the bone nearest a point.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectService
{
    public static int ComputeFrames(int frame)
    {
        // The factor uses integer division. With a RenderFPS of 60 the factor is 2, so 10 frames
        // become 20; any RenderFPS below 30 makes every result 0.
        return frame * (GlobalConstants.RenderFPS / 30);
    }

    public static void SetParentTransform(Transform parent, Transform child)
    {
        var localPos = child.localPosition;
        var localRotation = child.localRotation;

        // SetParent keeps the world pose by default, so the saved local position and rotation are
        // applied again. Scale is not restored.
        child.SetParent(parent);
        child.localPosition = localPos;
        child.localRotation = localRotation;
    }

    public static Transform FindTransformByName(Transform t, string name)
    {
        // Searches depth-first in pre-order and returns the first match, which may be t itself, or
        // null when nothing matches.
        if (t.name == name) { return t; }
        foreach (Transform child in t)
        {
            var res = FindTransformByName(child, name);
            if (res != null) { return res; }
        }
        return null;
    }

    public static HeroVisualData.TargetBone FindNeareastBoneName(List<HeroVisualData.TargetBone> bones, Transform source, Transform target)
    {
        // Only bones closer than 100 units count, and null comes back if none do. The result is a
        // new copy with the found transform filled in, so entries in the list stay unchanged.
        var minimumDist = 100f;
        HeroVisualData.TargetBone retBone = null;
        foreach (var bone in bones)
        {
            var t = FindTransformByName(target, bone.name);
            var d = Vector3.Distance(source.position, t.position);
            if (d < minimumDist)
            {
                minimumDist = d;
                retBone = bone;
                retBone = new HeroVisualData.TargetBone();
                retBone.offset = bone.offset;
                retBone.name = bone.name;
                retBone.transform = t;
            }
        }
        return retBone;
    }
}
