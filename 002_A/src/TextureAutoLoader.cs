/*
 * On Start, loads TextureName into the UITexture on the same object. An empty name clears the
 * texture. Nothing happens without a UITexture.
 */
using UnityEngine;

public class TextureAutoLoader : MonoBehaviour {
    [SerializeField] string TextureName;
    [SerializeField] string IOS_TextureName;

	// Use this for initialization
	void Start () {
        UITexture TextureBG = this.GetComponent<UITexture>();
        if( TextureBG != null )
        {
            if( !string.IsNullOrEmpty( TextureName ) )
            {
                TextureBG.mainTexture = ResourceWrapper.Load<Texture>(TextureName);
            }
            else
            {
                TextureBG.mainTexture = null;
            }
        }
	}
}
