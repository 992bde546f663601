/*
 * Downloads one asset bundle through Unity's versioned cache and reports progress as text. Callers
 * set fileURL, version and crc on the shared Instance and then call StartDownload, which runs
 * DownloadPatchFile as a coroutine. wwwMessage is rewritten on every poll and once more with the
 * final error state.
 */
using System.Collections;
using UnityEngine;


public class CachingToolPatchDownloader : MonoBehaviour
{
    public string fileURL;
    public int version;
    public uint crc;
	public string wwwMessage = string.Empty;
	private static CachingToolPatchDownloader _instance;

	private CachingToolPatchDownloader ()
	{

	}

	public static CachingToolPatchDownloader Instance {
		get{
			if( _instance == null ){
				_instance = GameObject.FindObjectOfType<CachingToolPatchDownloader>();
				if( _instance == null ){
					// When no instance exists in the scene, one is created on a new object that is
					// hidden from the hierarchy and not saved with the scene.
					_instance = new GameObject( "__PatchDownloader__" )
						{ hideFlags = HideFlags.HideAndDontSave }.AddComponent<CachingToolPatchDownloader>();
				}
			}

			return _instance;
		}
	}

    public void StartDownload()
    {
        if (!string.IsNullOrEmpty(this.fileURL))
        {
            this.StartCoroutine(this.DownloadPatchFile(this.fileURL, this.version, this.crc));
        }
    }

    private IEnumerator DownloadPatchFile(string fileURL, int version, uint crc)
    {
        var www = WWW.LoadFromCacheOrDownload(fileURL, version, crc);

        do
        {
            int percent = (int)(www.progress * 100);
			this.wwwMessage = string.Format("URL={0}\nversion={1}\ncrc={2}\nWWW.isDone={3}\nprogress={4:00.0}%",
			                                fileURL, version, crc, www.isDone, www.progress * 100);
            yield return new WaitForSeconds(0.01f);
        }
        while (www.progress < 1 && !www.isDone);

		this.wwwMessage = string.Format("URL={0}\nversion={1}\ncrc={2}\nWWW.isDone={3}\nWWW.error={4}",
		                                fileURL, version, crc, www.isDone, www.error);
        yield return new WaitForSeconds(1);
        // Only a request that finished with no error reaches the bundle. The bundle is then
        // unloaded together with all its assets, so nothing from it stays in memory and only the
        // cached copy remains.
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            AssetBundle assetBundle;
            using (WWW wwwOK = www)
            {
                assetBundle = www.assetBundle;
            }

            if (assetBundle != null)
            {
                assetBundle.Unload(true);
            }
        }

        yield return null;
    }
}
