/*
 * Keeps profile images on disk, one PNG per account, and skips the download when the image URL has
 * not changed. A table maps each account to the hash of the URL its file came from; LoadTable
 * reads it from ProfileImgConf.txt and SaveTable rewrites it. LoadImage starts a coroutine that
 * downloads only when the hash is missing or different, writes the PNG and the table, then queues
 * a ProfileThumbMessage for the account whether or not anything was downloaded.
 */
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProfileImageManager : SingletonAsComponent<ProfileImageManager>
{
    Dictionary<int, int> profileImageHashDic = new Dictionary<int, int>();

    public static ProfileImageManager Instance
    {
        get
        {
            return (ProfileImageManager)SingletonAsComponent<ProfileImageManager>._Instance;
        }
    }

    public void LoadTable()
    {
        profileImageHashDic.Clear();

        string targetPath = Path.Combine(Application.persistentDataPath, "ProfileImgConf.txt");
        if (File.Exists(targetPath))
        {
            string[] imgInfo = File.ReadAllLines(targetPath);
            for (int i = 0; i < imgInfo.Length; i++)
            {
                if (imgInfo[i].Trim() == string.Empty)
                    continue;

                // Each line is account|hash; a line whose fields are not integers is skipped, and
                // a repeated account makes Add throw.
                string[] keyValue = imgInfo[i].Trim().Split('|');
                int account;
                int urlHash;

                if (int.TryParse(keyValue[0], out account) && int.TryParse(keyValue[1], out urlHash))
                {
                    profileImageHashDic.Add(account, urlHash);
                }
            }
        }
    }

    public void SaveTable()
    {
        string DataString = string.Empty;

        foreach (var item in profileImageHashDic)
        {
            DataString += item.Key.ToString() + "|" + item.Value.ToString() + "\n";
        }

        string targetPath = Path.Combine(Application.persistentDataPath, "ProfileImgConf.txt");
        File.WriteAllText(targetPath, DataString);
    }

    public void LoadImage(int idAccount, string url)
    {
        // Null or empty URLs start nothing, so no message is queued.
        if (url != null && url.Length > 0)
        {
            StartCoroutine(LoadImageCoroutine(idAccount, url, (account) =>
            {
                OnImageLoaded(account);
            }));
        }
    }

    void OnImageLoaded(int account)
    {
        // 메시지 큐에 업데이트 메시지 넣는다...
        MessagingSystem.Instance.QueueMessage(new ProfileThumbMessage(account));
    }

    IEnumerator LoadImageCoroutine(int idAccount, string url, System.Action<int> callback)
    {
        string targetPath = Application.persistentDataPath + "/profImg_" + idAccount + ".png";
        int hashCode = url.GetHashCode();

        // Example: with a stored hash equal to url.GetHashCode() the download is skipped and only
        // the callback runs.
        if (!profileImageHashDic.ContainsKey(idAccount) || profileImageHashDic[idAccount] != hashCode)
        {
            WWW www = new WWW(url);
            yield return www;
            if (www.isDone && string.IsNullOrEmpty(www.error) && www.texture != null)
            {
                // 캐싱 반영
                Texture2D tempTexture = new Texture2D(www.texture.width, www.texture.height, TextureFormat.ARGB32, false);
                // Copies the pixels into a fresh ARGB32 texture before PNG encoding, then saves it
                // where DrawUITexture looks for it.
                tempTexture.SetPixels(0, 0, www.texture.width, www.texture.height, www.texture.GetPixels());
                tempTexture.Apply();
                var textureData = tempTexture.EncodeToPNG();
                File.WriteAllBytes(targetPath, textureData);

                // The hash is recorded only after a successful download and write, so a failed
                // request is tried again on the next call.
                profileImageHashDic[idAccount] = hashCode;
                SaveTable();
            }
            www.Dispose();
        }

        callback(idAccount);
        yield return null;
    }
}
