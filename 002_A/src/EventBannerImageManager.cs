/*
 * Downloads event banner images from URLs, caches each one as a file in the persistent data
 * folder, and shows them on UITexture widgets. A lazily created EventBannerImageManager keeps a
 * key-to-URL record that it saves to and loads from a pipe-separated text file, so an image is
 * fetched again only when its URL changes or its file is gone. Each file is named by a key made of
 * a main-key enum name plus an optional sub-key. EventBannerTexture sets its key and URL, asks the
 * manager to load the image, and redraws when an EventBannerImageMessage carrying its own key
 * arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class EventBannerImageManager : MonoBehaviour
{
	public enum EventBannerUrl_MainKey
	{
		Banner_TodayLegend,
		Banner_MileageEvent,
		Banner_GachaFestival,
		Banner_AttendEvent,
		WebView,
		Marathon,
	}
	
	/// <summary>
	/// Only Banner_GachaFestival and WebView need a sub-key to form a valid cache key.
	/// </summary>
	public static bool HasSubKeyString(EventBannerUrl_MainKey mainKey)
	{
		switch (mainKey)
		{
		case EventBannerUrl_MainKey.Banner_GachaFestival:
		case EventBannerUrl_MainKey.WebView:
			return true;
		default:
			return false;
		}		
	}

	/// <summary>
	/// Builds the key by appending the sub-key to the enum name, so Banner_GachaFestival with "3"
	/// gives "Banner_GachaFestival3". It fails only when a sub-key is required but empty. For other
	/// keys the sub-key is still appended if given, and a null one formats as nothing, so Marathon
	/// alone gives "Marathon".
	/// </summary>
	public static bool TryGetDictKeyString(EventBannerUrl_MainKey mainKey, string subKeyString, out string dictKey)
	{
		dictKey = string.Empty;

		if (HasSubKeyString(mainKey) && string.IsNullOrEmpty(subKeyString) == true)
			return false;

		dictKey = string.Format("{0}{1}", mainKey.ToString(), subKeyString);

		return true;
	}

    private static GameObject container;
    private static EventBannerImageManager _instance;

    private Dictionary<string, string> ImageUrlDictionary = new Dictionary<string, string>();

    public static EventBannerImageManager Instance
    {
        get
        {
            // The container is assigned before AddComponent because Awake runs inside AddComponent
            // and passes that container to DontDestroyOnLoad, which keeps the manager alive across
            // scene loads.
            if (_instance == null)
            {
                container = new GameObject();
                container.name = "__EventBannerImageManager";

                _instance = container.AddComponent(typeof(EventBannerImageManager)) as EventBannerImageManager;
                _instance.LoadTable();
            }

            return _instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(container);
    }


    /// <summary>
    /// Rebuilds the record from "key|url" lines. Blank lines are skipped, and so is any line that
    /// does not split into exactly two non-empty fields, such as a URL that itself contains '|'. A
    /// repeated key would make Dictionary.Add throw.
    /// </summary>
    private void LoadTable()
    {
        ImageUrlDictionary.Clear();

        string filepath = Path.Combine(Application.persistentDataPath, "EventBannerImgConf.txt");

        if (File.Exists(filepath))
        {
            string[] lines = File.ReadAllLines(filepath);

            for (int i = 0; i < lines.Length; ++i)
            {
                if (lines[i].Trim() == string.Empty)
                {
                    continue;
                }

                string[] values = lines[i].Trim().Split('|');

                if (values.Length == 2 && string.IsNullOrEmpty(values[0]) == false && string.IsNullOrEmpty(values[1]) == false)
                {
                    ImageUrlDictionary.Add(values[0], values[1]);
                }
            }
        }
    }

    /// <summary>
    /// Rewrites the whole file from the dictionary, one "key|url" line per entry ending in "\n".
    /// </summary>
    public void SaveTable()
    {
        string fileData = string.Empty;

        foreach (KeyValuePair<string, string> pair in ImageUrlDictionary)
        {
            fileData += string.Format("{0}|{1}\n", pair.Key, pair.Value);
        }

        string filepath = Path.Combine(Application.persistentDataPath, "EventBannerImgConf.txt");

        File.WriteAllText(filepath, fileData);
    }

    public void LoadImage(EventBannerUrl_MainKey mainKey, string strUrl)
    {
        LoadImage(mainKey, string.Empty, strUrl);
    }

    public void LoadImage(EventBannerUrl_MainKey mainKey, string subKey, string strUrl)
    {
		string dictKey;

		if (TryGetDictKeyString(mainKey, subKey, out dictKey))
			StartCoroutine(LoadImageCoroutine(dictKey, strUrl, (string key) => { OnImageLoaded(key); }));
		else
			DebugTools.Log("LoadImage Faile : DictKey can not be resolved");
    }

    public void OnImageLoaded(string dictKey)
    {
        MessagingSystem.Instance.QueueMessage(new EventBannerImageMessage(dictKey));
    }
    
    /// <summary>
    /// Skips the download when the URL is empty, or when the recorded URL for this key matches and
    /// the file still exists. In every case it waits for the end of the frame and then invokes the
    /// callback, whether the download succeeded, failed or was skipped.
    /// </summary>
    private IEnumerator LoadImageCoroutine(string dictKey, string strUrl, System.Action<string> callback)
    {
        string filepath = EventBannerImageManager.GetBannerImageFilePath(dictKey);

        if (string.IsNullOrEmpty(strUrl) == false
			&& (ImageUrlDictionary.ContainsKey(dictKey) == false || ImageUrlDictionary[dictKey].Equals(strUrl) == false
				|| File.Exists(filepath) == false))
        {
            WWW imageTask = new WWW(strUrl);

            yield return imageTask;

            // Each read of WWW.texture makes a new texture, so it is read once.
            Texture2D srcTex = imageTask.isDone == true && string.IsNullOrEmpty(imageTask.error) == true ? imageTask.texture : null;
            if (srcTex != null)
            {
                // 이미지 파일 만들기

                Texture2D tex = new Texture2D(srcTex.width, srcTex.height, TextureFormat.RGB24, false);
                tex.SetPixels(0, 0, srcTex.width, srcTex.height, srcTex.GetPixels());
                tex.Apply();
                Destroy(srcTex);


				// The text after the last '.' picks the format, case-insensitively: "a.PNG" gives
				// "png" and is saved as PNG, while "a.png?v=1" gives "png?v=1" and is saved as
				// JPG.
				string[] strUrls = strUrl.Split('.');
				string strEx = strUrls[strUrls.Length - 1].ToLower();

				byte[] tydeFile;

				if (strEx.Equals("png"))
				{
					tydeFile = tex.EncodeToPNG();
				}
				else
				{
					tydeFile = tex.EncodeToJPG();
				}

                Destroy(tex);

                File.WriteAllBytes(filepath, tydeFile);

				// The record is updated and saved only after the file has been written, so a
				// failed download leaves the old entry in place.
				if (ImageUrlDictionary.ContainsKey(dictKey) == true)
				{
					ImageUrlDictionary.Remove(dictKey);
				}


                ImageUrlDictionary.Add(dictKey, strUrl);

                SaveTable();
            }
			else
			{
				DebugTools.Log(string.Format("Banner Image Download Failed : {0}", strUrl));
			}

            imageTask.Dispose();
        }

        yield return new WaitForEndOfFrame();

        callback(dictKey);
    }

	public static string GetBannerImageFilePath(EventBannerUrl_MainKey mainKey, string subKey = "")
	{
		string dictKey;

		if (TryGetDictKeyString(mainKey, subKey, out dictKey))
			return GetBannerImageFilePath(dictKey);
		else
			return string.Empty;
	}

    /// <summary>
    /// The cache file sits directly in the persistent data folder under the bare key, with no
    /// extension.
    /// </summary>
    public static string GetBannerImageFilePath(string dictKey)
    {
        return string.Format("{0}/{1}", Application.persistentDataPath, dictKey);
    }
}


[RequireComponent(typeof(UITexture))]
public class EventBannerTexture : MonoBehaviour
{
    protected UITexture Banner { get { return GetComponent<UITexture>(); } }
    protected Texture2D mTex;
	protected EventBannerImageManager.EventBannerUrl_MainKey Banner_MainKey;
	protected string Banner_SubKey = string.Empty;
	protected string BannerUrl;

    protected void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(EventBannerImageMessage), HandleEventBannerImageMessage);
    }

    /// <summary>
    /// Detaches only while the messaging system still exists, then clears the widget texture and
    /// asks Unity to unload unused assets.
    /// </summary>
    protected void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(EventBannerImageMessage), HandleEventBannerImageMessage);
        }

        Banner.mainTexture = null;        
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Every banner receives every image message, and SetBannerOnLoad ignores those meant for other
    /// keys. It always returns true.
    /// </summary>
    protected virtual bool HandleEventBannerImageMessage(BaseMessage msg)
    {
        var worldMessage = msg as EventBannerImageMessage;
        if (worldMessage != null)
        {
            SetBannerOnLoad(worldMessage.BannerDictKey);
        }

        return true;
    }

    protected void SetBannerOnLoad(string recvDictKey)
    {
		string dictKey;
		
		if (EventBannerImageManager.TryGetDictKeyString(Banner_MainKey, Banner_SubKey, out dictKey) && dictKey.Equals(recvDictKey))
		{
			// Banner.width, height는 인보트에서 설정 해줄 것.

			string filepath = EventBannerImageManager.GetBannerImageFilePath(Banner_MainKey, Banner_SubKey);
		                   
			if (File.Exists(filepath))
			{
				byte[] imgData = System.IO.File.ReadAllBytes(filepath);
				// Texture2D.LoadImage resizes the texture to the decoded image, so the widget size
				// given here is only a starting size.
				mTex = new Texture2D(Banner.width, Banner.height);
				mTex.LoadImage(imgData);
			}

			// If the file is missing, mTex keeps any texture loaded earlier, and that texture is
			// shown again.
			if (mTex != null)
			{
				Banner.mainTexture = mTex;
				Banner.MakePixelPerfect();
			}
		}
    }

	public void SetBanner(EventBannerImageManager.EventBannerUrl_MainKey mainKey, string subKey, string strUrl)
	{
		Banner_MainKey = mainKey;
		Banner_SubKey = subKey;
		BannerUrl = strUrl;

		SetEventBannerTexture();
	}

	/// <summary>
	/// Subclasses override the two hooks to fill Banner_MainKey, Banner_SubKey and BannerUrl before
	/// the load is requested. The base hooks do nothing.
	/// </summary>
	public virtual void SetBanner()
    {
        SetEventDictKey();
        SetEventBannerUrl();

        SetEventBannerTexture();
    }

    protected virtual void SetEventBannerUrl()
    {   
    }

    protected virtual void SetEventDictKey()
    {
    }

    protected void SetEventBannerTexture()
    {
        EventBannerImageManager.Instance.LoadImage(Banner_MainKey, Banner_SubKey, BannerUrl);
    }
}
