/*
 * Loads UI atlases by name on first use and keeps them grouped per name, so a sprite lookup can
 * search every numbered part of a split atlas. FindAtlasForSprite calls OnDemandLoadAtlas. That
 * method calls RegisterAtlases only when the name has no entry yet, and the lookup then scans that
 * name's list for the sprite. The map is created in Awake, so the component must have woken before
 * any other call. ChangeAtlasShader and UnregisterAll act on every atlas loaded so far.
 */
using System.Collections.Generic;
using UnityEngine;

public class AtlasManager : SingletonAsComponent<AtlasManager>
{
    private Dictionary<string, List<UIAtlas>> atlasMap;

    public static AtlasManager Instance
    {
        get
        {
            return _Instance as AtlasManager;
        }
    }

    void Awake()
    {
        this.atlasMap = new Dictionary<string, List<UIAtlas>>();
    }

    /// <summary>
    /// Only drops the name from the map and does not destroy the atlas objects. A later
    /// FindAtlasForSprite for that name registers the parts again.
    /// </summary>
    public void UnregisterAtlases(string atlasName)
    {
        if (this.atlasMap != null && this.atlasMap.ContainsKey(atlasName))
        {
            this.atlasMap[atlasName] = null;
            this.atlasMap.Remove(atlasName);
        }
    }

    /// <summary>
    /// Destroys each loaded atlas before the map is emptied.
    /// </summary>
    public void UnregisterAll()
    {
        foreach (var atlas in this.atlasMap)
        {
            if (atlas.Value.Count > 0)
            {
                for (int atlasIndex = 0; atlasIndex < atlas.Value.Count; atlasIndex++)
                {
                    Destroy(atlas.Value[atlasIndex]);
                }
            }
        }

        this.atlasMap.Clear();
    }

    public void RegisterAtlases(string atlasName)
    {
        // Tries parts 0 through 9, for example "AtlasesUI/Icons/Icons_0" for the name Icons.
        // Missing parts are skipped, so gaps in the numbering are tolerated. A name with no part
        // found gets no map entry.
        for (int index = 0; index < 10; index++)
        {
            UIAtlas atlas = ResourceWrapper.Load<UIAtlas>(string.Format("AtlasesUI/{0}/{1}_{2}", atlasName, atlasName, index));
            if (atlas != null)
            {
                if (atlasMap.ContainsKey(atlasName))
                {
                    atlasMap[atlasName].Add(atlas);
                }
                else
                {
                    atlasMap.Add(atlasName, new List<UIAtlas>());
                    atlasMap[atlasName].Add(atlas);
                }
            }
        }
    }

    public UIAtlas FindAtlasForSprite(string atlasName, string spriteName)
    {
        if (!this.OnDemandLoadAtlas(atlasName))
        {
            return null;
        }

        if (this.atlasMap.ContainsKey(atlasName))
        {
            for (int i = 0; i < this.atlasMap[atlasName].Count; i++)
            {
                // Returns the first part whose sprite list holds a sprite of that name, so parts
                // are searched in the order they were loaded.
                if (this.atlasMap[atlasName][i].spriteList.Find(sprite => sprite.name == spriteName) != null)
                {
                    return this.atlasMap[atlasName][i];
                }
            }

            return null;
        }

        return null;
    }

    public void ChangeAtlasShader(string shaderName)
    {
        foreach (var atlasList in this.atlasMap.Values)
        {
            foreach (var atlas in atlasList)
            {
                atlas.spriteMaterial.shader = Shader.Find(shaderName);
            }
        }
    }

    private bool OnDemandLoadAtlas(string atlasName)
    {
        // Already loaded
        if (this.atlasMap.ContainsKey(atlasName))
        {
            return true;
        }

        this.RegisterAtlases(atlasName);

        // False when no part could be loaded, which makes FindAtlasForSprite return null.
        return this.atlasMap.ContainsKey(atlasName);
    }
}
