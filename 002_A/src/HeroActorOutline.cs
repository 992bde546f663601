/*
 * Scales a shader outline width for each registered renderer by its distance from the main camera.
 * AddRenderer stores the transform and renderer with a MaterialPropertyBlock seeded from the
 * renderer's current block. Update writes _OutLine_Width into that block every frame and applies
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroActorOutline : MonoBehaviour {
    public class OutlineTarget
    {
        public Transform t;
        public Renderer r;
        public MaterialPropertyBlock mpb;
    }

    public EffectSystem.CameraSystem.CameraHolder CamHolder;
    public List<OutlineTarget> Targets;
    public Vector2 outlineWidths = new Vector2(0.0182f, 0.05f);
    public Vector2 distances = new Vector2(7, 33);
    public void AddRenderer( Transform t, Renderer r)
    {
        if (t == null || r == null) return;
        if (Targets == null)
        { Targets = new List<OutlineTarget>(); }

        // A transform and renderer pair that is already registered is skipped, so calling twice
        // adds no second entry.
        if (!Targets.Exists(x => x.t == t && x.r == r))
        {
            var mpb = new MaterialPropertyBlock();
            r.GetPropertyBlock(mpb);
            Targets.Add(new OutlineTarget() { t = t, r = r, mpb = mpb });
        }
    }

	// Update is called once per frame
	void Update () {
	    if (CamHolder == null)
        { CamHolder = (EffectSystem.CameraSystem.CameraHolder)FindObjectOfType(typeof(EffectSystem.CameraSystem.CameraHolder)); }

        if ( CamHolder != null && Targets != null)
        {
            foreach (OutlineTarget ot in Targets)
            {
                float dist = Vector3.Distance(ot.t.position, CamHolder.mainCamera.transform.position);
                // With the defaults, a distance of 33 gives 0.05. The result is then clamped to
                // the outlineWidths range.
                float w = outlineWidths.x + (dist - distances.x) / (distances.y - distances.x) * (outlineWidths.y - outlineWidths.x);
                // With the defaults, a distance of 20 gives 0.0182 + 13/26 × 0.0318 = 0.0341.
                // Distances under 7 would fall below 0.0182 and are clamped up to it.
                w = Mathf.Clamp(w, outlineWidths.x, outlineWidths.y);
                ot.mpb.SetFloat("_OutLine_Width", w);
                ot.r.SetPropertyBlock(ot.mpb);
            }
        }
	}
}
