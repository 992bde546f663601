/*
 * Collects materials that have a diffuse colour property and tints them all toward a blend of two
 * colours. InitializeMaterials rebuilds the list from every MeshRenderer in the scene. AddMaterial
 * and RemoveMaterial edit the list by hand, and UpdateMaterial writes the blended colour on each
 * call. A lock counter is kept beside the list; it is reset on initialization and read only
 * through CanLock.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundFadeManager
{
    public class MaterialEntry
    {
        public Material m;
        public string propName;

        public MaterialEntry(Material m, string propName = "_Diffuse_Color")
        {
            this.m = m;
            this.propName = propName;
        }
    }

    public BackgroundFadeManager()
    {
        entries = new List<MaterialEntry>();
    }

    public void Lock()
    {
        _lock++;
    }

    public void Unlock()
    {
        _lock--;
    }

    public bool CanLock()
    {
        // True while Lock and Unlock calls are balanced, or when Unlock has been called more
        // often.
        return _lock <= 0;
    }

    public void InitializeMaterials()
    {
        entries.Clear();
        // Re-initializing also discards any outstanding locks.
        _lock = 0;

        var renderers = GameObject.FindObjectsOfType<MeshRenderer>();
        foreach (var r in renderers)
        {
            if (r.material != null && r.material.HasProperty("_Diffuse_Color"))
            {
                entries.Add(new MaterialEntry(r.material, "_Diffuse_Color"));
            }

            if (r.materials != null && r.materials.Length > 0)
            {
                foreach (var m in r.materials)
                {
                    if (m.HasProperty("_Diffuse_Color"))
                    {
                        entries.Add(new MaterialEntry(m, "_Diffuse_Color"));
                    }
                }
            }
        }
    }

    public void UpdateMaterial(float t, Color color, Color baseColor)
    {
        // Under Unity's overloaded equality, a destroyed material compares equal to null, so such
        // entries are pruned before SetColor is called on them.
        entries.RemoveAll((e) => e.m == null);

        foreach (var entry in entries)
        {
            // t = 0 gives baseColor and t = 1 gives color; t = 0.25 mixes 75% base with 25% color.
            // Alpha is then forced to 1.
            Color c = baseColor * (1 - t) + color * t;
            c.a = 1f;
            entry.m.SetColor(entry.propName, c);
        }
    }

    public void AddMaterial(Material m, string propName)
    {
        // A material without the named property is skipped silently.
        if (m.HasProperty(propName))
        {
            entries.Add(new MaterialEntry(m, propName));
        }
    }
    public void RemoveMaterial(Material m, string propName)
    {
        // Removes every entry that matches both the material and the property name.
        entries.RemoveAll((e) => e.m == m && e.propName == propName);
    }

    public void Cleanup()
    {
        entries.Clear();
    }

    private List<MaterialEntry> entries;
    private int _lock;
}
