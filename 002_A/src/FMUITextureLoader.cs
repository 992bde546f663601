/*
 * Loads each configured resource path into its UITexture on Awake. On destroy it clears those
 * textures and asks Unity to unload assets that are no longer referenced.
 */
using System;
using UnityEngine;

public class FMUITextureLoader : MonoBehaviour {
    [Serializable]
    public struct TexResource
    {
        public string ResPath;
        public UITexture Texture;
    }

    public TexResource[] TexResourceDict;

	// Use this for initialization
	void Awake () {
	    for( int i = 0; i < TexResourceDict.Length; ++i )
        {
            // Entries without a target UITexture are skipped rather than loaded.
            if (TexResourceDict[i].Texture == null)
                continue;

            TexResourceDict[i].Texture.mainTexture = ResourceWrapper.Load<Texture>(TexResourceDict[i].ResPath);
        }
	}

    void OnDestroy()
    {
        for( int i = 0; i < TexResourceDict.Length; ++i )
        {
            if (TexResourceDict[i].Texture == null)
                continue;

            TexResourceDict[i].Texture.mainTexture = null;
        }

        // The texture references are cleared first so that this unload can release them.
        Resources.UnloadUnusedAssets();
    }
}
