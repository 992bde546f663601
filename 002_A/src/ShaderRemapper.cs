/*
 * Rebinds material shaders on a game object's renderers by looking them up again by name.
 * CreateMap records the instance ids of the shaders in use under a given object into a serialized
 * list. Remap later replaces any shader on this object's renderers whose id is not in that list
 * with the shader Shader.Find returns for the same name. RemapChildrenShaders does the name lookup
 * for every material without a recorded list, and swaps Transparent/Cutout shaders for one
 * alpha-test shader. Shared materials are changed, so every object using the same material sees
 * the new shader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class ShaderRemapper : MonoBehaviour
{
    private Dictionary<string, int> shaderIds;

    private ShaderRemapper()
    {
        this.shaderIds = new Dictionary<string, int>();
    }

    // Use this for initialization
    public static ShaderRemapper Create(GameObject go)
    {
        // Reuses an existing component and clears its name map, so repeated calls never stack
        // components on one object. The serialized id list is not cleared here.
        ShaderRemapper shaderRemapper = go.GetComponent<ShaderRemapper>();
        if (shaderRemapper != null)
            shaderRemapper.Clear();
        else
            shaderRemapper = go.AddComponent<ShaderRemapper>();
        return shaderRemapper;
    }

    public void Clear()
    {
        this.shaderIds.Clear();
    }

    private void Add(string shaderName, int shaderId)
    {
        // The first id seen for a name is kept. A later different id only logs a warning, so
        // same-named shaders collapse to one entry.
        if (shaderIds.ContainsKey(shaderName))
        {
            if (shaderIds[shaderName] != shaderId)
                Debug.LogWarning("Shader['" + shaderName + "'] has different ids : " + shaderIds[shaderName] + " and " + shaderId);
        }
        else
        {
            shaderIds.Add(shaderName, shaderId);
        }
    }

    /// <summary>
    /// Serialized so the ids recorded by CreateMap stay with the object, while the dictionary is
    /// not serialized by Unity. Remap reads only this list.
    /// </summary>
    [SerializeField]
    private List<int> shaderIdList;

    public void CreateMap(GameObject go)
    {
        this.shaderIds.Clear();

        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            if (renderer.sharedMaterials != null)
            {
                foreach (Material mat in renderer.sharedMaterials)
                {
                    if (mat != null)
                        this.Add(mat.shader.name, mat.shader.GetInstanceID());
                }
            }
        }

        // Holds one id per distinct shader name.
        shaderIdList = new List<int>(shaderIds.Values);

        DebugTools.Log("shaderIdList.count = " + shaderIdList.Count);
    }

    public void Remap()
    {
        // With no recorded ids, nothing is remapped.
        if ( this.shaderIdList == null || this.shaderIdList.Count == 0 )
        {
            return;
        }

        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            if (renderer.sharedMaterials != null)
            {
                foreach (Material m in renderer.sharedMaterials)
                {
                    // Only shaders whose ids were not recorded are looked up again. The second log
                    // runs only when Find returned a shader.
                    if (m != null && m.shader != null && (shaderIdList.Exists(i => i == m.shader.GetInstanceID())) == false)
                    {
                        DebugTools.Log("Remap the shader '" + m.shader.name + "' : " + m.shader.GetInstanceID() + " => ");
                        m.shader = Shader.Find(m.shader.name);
                        if (m.shader != null)
                            DebugTools.Log("Remap the shader '" + m.shader.name + "' : => " + m.shader.GetInstanceID());
                    }
                }
            }
        }
    }
    
    public static void RemapChildrenShaders( Transform tr )
    {
        Algorithm.ForEachComponent<Renderer>(tr, (r) =>
            {
                if (r.sharedMaterials != null)
                {
                    foreach (Material m in r.sharedMaterials)
                    {
                        if (m == null || m.shader == null)
                        {
                            continue;
                        }

                        int id = m.shader.GetInstanceID();
                        string name = m.shader.name;

                        // The error shader is logged and its material left unchanged.
                        if (name == "Hidden/InternalErrorShader")
                        {
                            Debug.LogWarning(name + ":" + m.shader.GetInstanceID() + ": ingored");
                            continue;
                        }
                        else if (name.StartsWith("Transparent/Cutout"))
                        {
                            // Any shader whose name begins with Transparent/Cutout is replaced by
                            // the same alpha-test shader, whatever its exact variant.
                            m.shader = Shader.Find("FM_Shader/FM_Alpha_Test");

                            if (m.shader != null)
                                DebugTools.Log("Shader:" + name + ":" + id + ":replaced-with:FM_Shader/FM_Alpha_Test:" + m.shader.GetInstanceID());
                        }
                        else
                        {
                            // Rebinds to the shader that Shader.Find returns for the same name.
                            m.shader = Shader.Find(m.shader.name);
                        }

                        // Logs when the lookup left the material without a shader.
                        if (m.shader == null)
                        {
                            Debug.LogError("Shader NULL ! : " + name);
                            continue;
                        }
                    }
                }
            }
        );
    }
}
