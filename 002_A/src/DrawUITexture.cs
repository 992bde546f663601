/*
 * Shows the cached profile PNG for an account on the attached UITexture: setting idAccount starts
 * LoadImage, which reads the file ProfileImageManager writes under persistentDataPath and assigns
 * the decoded texture.
 */
using System.IO;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UITexture))]
public class DrawUITexture : MonoBehaviour
{
    int _idAccount;
    public int idAccount
    {
        get { return _idAccount; }
        set
        {
            _idAccount = value;
            StartCoroutine(LoadImage());
        }
    }

    Texture2D mTex;

    IEnumerator LoadImage()
    {
        // When a texture is already set, this waits one frame and then goes on loading.
        if (GetComponent<UITexture>().mainTexture != null)
            yield return null;

        string targetPath = Application.persistentDataPath + "/profImg_" + idAccount + ".png";

        if (File.Exists(targetPath))
        {
            byte[] binary = File.ReadAllBytes(targetPath);
            mTex = new Texture2D(100, 100);
            mTex.LoadImage(binary);
        }       

        if (mTex != null)
        {
            UITexture uiTexure = GetComponent<UITexture>();
            uiTexure.mainTexture = mTex;
            uiTexure.MarkAsChanged();
        }
    }

    /// <summary>
    /// Releases mTex, the texture LoadImage created.
    /// </summary>
    void OnDestroy()
    {
        if (mTex != null)
            Destroy(mTex);
    }
}
