/*
 * Wraps a game-server POST. The constructor stores the URL, a protocol and a flat list of
 * alternating field names and values, and Send builds a form from them plus a client-info header.
 * After the download completes, DecodeReceived turns the body into Received: it strips any known
 * leading header bytes, then tries AES decryption followed by zlib decompression, with fallbacks
 * when either step throws. Only the text before the first \x01 is kept. Dispose clears the
 * parameter list, so Send and Parameters cannot be used afterwards.
 */
using VALMEBEX.Core.IO;
using Ionic.Zlib;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class WWWGameRequest : WWWRequest, IDisposable, IEquatable<WWWGameRequest>
{
    /// <summary>
    /// Even indexes hold field names and odd indexes hold their values, in the order the caller
    /// passed them.
    /// </summary>
    private List<string> paramList;

    public Protocol Protocol { get; private set; }

    public IList<string> Parameters
    {
        get { return this.paramList; }
    }

    /// <summary>
    /// Empty until DecodeReceived runs.
    /// </summary>
    public string Received { get; protected set; }

    public WWWGameRequest(string aURL, Protocol protocol, params string[] parameter)
        : base()
    {
        URL = aURL;
        this.paramList = new List<string>(parameter);
        this.Protocol = protocol;
        Received = string.Empty;
    }

    // No finalizer of its own: WWWRequest's finalizer already calls this Dispose(false) (a second call threw on paramList).

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        // Resets Protocol after the base class has released the WWW and cleared URL.
        this.Protocol = global::Protocol.None;

        paramList.Clear();
        paramList = null;
    }

    public override void Send()
    {
        WWW = CreateWWW(URL, paramList.ToArray());
    }

    /// <summary>
    /// Needs a completed WWW with no error; WWWSession calls it only on that path.
    /// </summary>
    public void DecodeReceived()
    {
        string decodedData = string.Empty;

        string key;
        // Uses the login key once one exists, otherwise a fixed built-in key.
        if (!string.IsNullOrEmpty(CommunicationManager.login_key))
        {
            key = CommunicationManager.login_key;
        }
        else
        {
            key = "REPLACE_WITH_32_CHAR_DEFAULT_KEY";
        }

        decodedData = WWW.text;

        // Remove Patch Buffer
        int skipSize = CheckReceivedDataChunked();
        if (skipSize > 0)
        {
            // With a 100-byte body whose first 4 bytes match a known header, 96 bytes remain and
            // are read as text with Encoding.Default.
            byte[] rawData = new byte[WWW.bytes.Length - skipSize];
            Array.Copy(WWW.bytes, skipSize, rawData, 0, (WWW.bytes.Length - skipSize));
            decodedData = Encoding.Default.GetString(rawData);
        }
        
        string unzippedString;

        try
        {
            // Main path: decrypt the text to bytes, then inflate those bytes to a string.
            byte[] rawData = StringCipher.AESDecrypt256(decodedData, key);

            unzippedString = ZlibStream.UncompressString(rawData);
             
			// For "payload\x01extra" the split yields "payload"; any text after the first \x01 is
			// dropped.
			string[] slmArray = unzippedString.Split(new char[] { '\x01' });

            decodedData = slmArray[0];
        }
        catch (CryptographicException ce)
        {
            // Not encrypted & Not compressed
            DebugTools.Log("cryptographic exception = " + ce.Message);
            string[] slmArray = WWW.text.Split(new char[] { '\x01' });
            decodedData = slmArray[0];
        }
        catch (ZlibException ze)
        {
            // Not compressed
            DebugTools.Log("ZlibException = " + ze.Message);
            // Decryption worked but inflating failed, so it decrypts again (the earlier bytes were
            // scoped to the try) and reads them as UTF-8.
            byte[] rawData = StringCipher.AESDecrypt256(decodedData, key);

            unzippedString = Encoding.UTF8.GetString(rawData);
            
			string[] slmArray = unzippedString.Split(new char[] { '\x01' });

            decodedData = slmArray[0];
        }

        Received = decodedData;
    }

    /// <summary>
    /// Compares the start of the body with each byte array in
    /// CommunicationManager.Instance.Encoding and returns the length of the first array that
    /// matches in full. It returns 0 when none matches or when the body has fewer than 4 bytes.
    /// </summary>
    private int CheckReceivedDataChunked()
    {
        int size = 0;
        if (WWW.bytes == null || WWW.bytes.Length < 4)
        {
            return 0;
        }

        foreach (byte[] patchHeader in CommunicationManager.Instance.Encoding)
        {
            bool isEqual = true;

            for (int i = 0; i < patchHeader.Length; i++)
            {
                if (patchHeader[i] != WWW.bytes[i])
                {
                    isEqual = false;
                    break;
                }
            }

            if (isEqual)
            {
                size = patchHeader.Length;
                return size;
            }
        }
        
        return 0;
    }

    /// <summary>
    /// Pairs values by stepping through odd indexes: ["id","7","name"] adds only id=7, and a
    /// trailing name with no value is dropped. Supplying form.data makes the WWW a POST.
    /// </summary>
    private WWW CreateWWW(string url, params string[] p)
    {
        WWWForm form = new WWWForm();
        if (p != null)
        {
            for (int index = 1; index < p.GetLength(0); index += 2)
            {
                form.AddField(p[index - 1], p[index]);
            }
        }
        
        // Starts from a copy of the form's own headers so its content type is kept, then adds the
        // client-info header.
        Dictionary<string, string> headers = new Dictionary<string, string>(form.headers);
        headers.Add("PROJECTFM_CLIENT_INFO", CreateClientInfoHeader());
        
        return new WWW(url, form.data, headers);
    }
    
    /// <summary>
    /// Builds key=value pairs joined by '&amp;', with each value URL-escaped. An account id of 0 or
    /// less is sent as "0", and the language is always "ko".
    /// </summary>
    private string CreateClientInfoHeader()
    {
        StringBuilder sb = new StringBuilder();

        // 플랫폼 정보
        sb.Append("os=");
        sb.Append(WWW.EscapeURL(ApplicationInfo.OSName()));

        // 클라이언트 버전
        sb.Append("&av=");
        sb.Append(WWW.EscapeURL(((ApplicationInfo.ApplicationVersion()).ToString())));

        // 프로토콜 버전
        int pv = CommunicationManager.Instance.PatchVersion;
        sb.Append("&pv=");
        sb.Append(WWW.EscapeURL(pv.ToString()));

        // OS 버전
        sb.Append("&ov=");
        sb.Append(WWW.EscapeURL(SystemInfo.operatingSystem));

        // 언어
        sb.Append("&la=");
        sb.Append(WWW.EscapeURL("ko"));

        // 기기이름
        sb.Append("&dn=");
        sb.Append(WWW.EscapeURL(SystemInfo.deviceModel));

        sb.Append("&ns=");
        sb.Append(WWW.EscapeURL((NPAManager.Instance.qwNPSN).ToString()));

        // 유저의 ID
        sb.Append("&an=");
        sb.Append(GamePlayer.Instance.AccountId > 0 ?
                  WWW.EscapeURL(GamePlayer.Instance.AccountId.ToString()) : "0");

        // 마켓
        sb.Append("&mk=");
        sb.Append(WWW.EscapeURL(NPAManager.Instance.GetMarketName()));

        // 국가 코드
        sb.Append("&ct=");
        sb.Append(WWW.EscapeURL(NPAManager.Instance.strCountry));

        // 로그인 정보
        sb.Append("&at=");
        sb.Append(WWW.EscapeURL(NPAManager.Instance.loginPlatform.ToString()));

        return sb.ToString();
    }

    public override bool Equals(object obj)
    {
        var item = obj as WWWGameRequest;

        if (item != null)
        {
            return Equals(item);
        }

        return false;
    }

    public override int GetHashCode()
    {
        int hash = 0;

        // Starts from 0 and, for each part in turn, multiplies by 397 and XORs in that part's
        // hash.
        hash = hash * 397 ^ WWW.GetHashCode();
        hash = hash * 397 ^ URL.GetHashCode();
        hash = hash * 397 ^ Received.GetHashCode();

        return hash;
    }

    /// <summary>
    /// Two requests are equal when their URLs match, whatever their protocol or parameters.
    /// </summary>
    public bool Equals(WWWGameRequest other)
    {
        if (other == null)
        {
            return false;
        }


        return URL == other.URL;
    }

    public static bool operator ==(WWWGameRequest lhs, WWWGameRequest rhs)
    {
        // Check for same reference or both null
        if (System.Object.ReferenceEquals(lhs, rhs))
        {
            return true;
        }

        // Check if left hand side is null
        if (System.Object.ReferenceEquals(lhs, null))
        {
            return false;
        }

        // Check if right hand side is null
        if (System.Object.ReferenceEquals(rhs, null))
        {
            return false;
        }

        return lhs.Equals(rhs);
    }

    public static bool operator !=(WWWGameRequest lhs, WWWGameRequest rhs)
    {
        // Check for same reference or both null
        if (System.Object.ReferenceEquals(lhs, rhs))
        {
            return false;
        }

        // Check if left hand side is null
        if (System.Object.ReferenceEquals(lhs, null))
        {
            return true;
        }

        // Check if right hand side is null
        if (System.Object.ReferenceEquals(rhs, null))
        {
            return true;
        }

        return !lhs.Equals(rhs);
    }
}
