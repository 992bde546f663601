/*
 * Drives texture tiling and scrolling on every material of this object's mesh renderers. Start
 * collects the materials once. Each frame, Update recomputes each entry's scale and its
 * curve-driven offset, then writes them to every collected material under the entry's texture
 * property name. The animation advances with TimeManager's time scale, so it stands still whenever
 * that scale is zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialTextureScaler : MonoBehaviour
{
    [System.Serializable]
    public class TextureEntry
    {
        public string textureName = "";
        public Vector2 defaultScale = Vector2.one;

        public bool willScaleX;
        public bool willScaleY;
        public Vector2 scale = Vector2.one;

        public bool animationX;
        public bool animationY;
        public AnimationCurve curveX;
        public AnimationCurve curveY;
        public Vector2 animationFrame = Vector2.one;
        public Vector2 offset = Vector2.zero;
        public Vector2 curFrame = Vector2.zero;
    }

    public bool willScale;
    public bool willAnimation;
    public List<TextureEntry> entries;
    public float scaleFactor = 1f;

    List<Material> materials;

    private float frame;

    void Start()
    {
        materials = new List<Material>();

        // GetComponentsInChildren also returns a renderer on this object itself, and
        // Renderer.materials hands back per-renderer material instances, so the shared material
        // assets are not edited; renderers added after Start are not covered.
        MeshRenderer[] childrenMaterials = gameObject.GetComponentsInChildren<MeshRenderer>();

        foreach (var child in childrenMaterials)
        {
            foreach (Material mat in child.materials)
            {
                materials.Add(mat);
            }
        }
    }

	// Update is called once per frame
	void Update ()
    {
        if (willScale)
        {
            foreach (var entry in entries)
            {
                // Example: defaultScale (2, 1), scaleFactor 1.5 and only willScaleX set give scale
                // (3, 1).
                entry.scale.x = entry.defaultScale.x * (entry.willScaleX ? scaleFactor : 1);
                entry.scale.y = entry.defaultScale.y * (entry.willScaleY ? scaleFactor : 1);
            }

            foreach (var mat in materials)
            {
                foreach (var entry in entries)
                {
                    mat.SetTextureScale(entry.textureName, entry.scale);
                }
            }
        }

        if (willAnimation)
        {
            // dt is elapsed seconds times the game time scale times GlobalConstants.RenderFPS;
            // curFrame and animationFrame are counted in these same units.
            float dt = Time.deltaTime*TimeManager.Instance.TimeScale * GlobalConstants.RenderFPS;
            foreach (var entry in entries)
            {
                if (entry.animationX && entry.animationFrame.x > 0)
                {
                    entry.curFrame.x += dt;
                    // Wraps the counter by whole periods: with period 30, curFrame 29 plus dt 2
                    // gives 31, wrapped to 1, so the curve is read at 1/30; a value exactly equal
                    // to the period is kept, so the ratio can reach 1.
                    while (entry.curFrame.x > entry.animationFrame.x)
                    { entry.curFrame.x -= entry.animationFrame.x; }

                    entry.offset.x = entry.curveX.Evaluate(entry.curFrame.x / entry.animationFrame.x);
                }
                else
                    entry.offset.x = 0;

                if (entry.animationY && entry.animationFrame.y > 0)
                {
                    entry.curFrame.y += dt;
                    while (entry.curFrame.y > entry.animationFrame.y)
                    { entry.curFrame.y -= entry.animationFrame.y; }
                    entry.offset.y = entry.curveY.Evaluate(entry.curFrame.y / entry.animationFrame.y);
                }
                else
                    entry.offset.y = 0;
            }

            foreach (var mat in materials)
            {
                foreach (var entry in entries)
                {
                    mat.SetTextureOffset(entry.textureName, entry.offset);
                }
            }
        }
    }
}
