/*
 * Asks the server for gameplay data metadata in the player's chosen language and compares the
 * returned file list with local version info. The locale comes from the saved "option_language"
 * preference. On a reply that carries data, the sqlite database URL and CRC are stored on
 * DataFileManager. Every server file that CompareVersion returns is appended to NewRDMFileList,
 * the list GameplayFileDownloadTask reads to decide whether to download. The task succeeds only if
 * the session ended Finished.
 */
using System.Collections;
using UnityEngine;

internal class GameplayDBFileMetadataCheckTask : SessionTask
{
    public GameplayDBFileMetadataCheckTask ()
    {
    }

    protected override IEnumerator ProcessSession ()
    {
        State = TaskState.Started;
        
        SessionId = SendRequestMetadata ();
        yield return new WaitUntil (() => {
            return SessionFinished;
        });
        
        State = (SessionState == SessionState.Finished) ? TaskState.Success : TaskState.Failed;
    }

    private int SendRequestMetadata ()
    {
        string lang = UnityEngine.PlayerPrefs.GetString ("option_language", "default");
        // ToLower makes the match case-insensitive, so "KR" and "Kr" are also sent as "default".
        if (lang.ToLower ().Equals ("kr")) {
            lang = "default";
        }

        Newtonsoft.Json.Linq.JObject req = new Newtonsoft.Json.Linq.JObject (
                                               new Newtonsoft.Json.Linq.JProperty ("locale", lang)
                                           );
        
        return SendManager.SendMetaInfo(HandleMessage, req.ToString (Newtonsoft.Json.Formatting.None));
    }
    
    private bool HandleMessage (Protocol p, string message, byte[] bytes)
    {
        PrintReceivedMessage (message);
        
        try {
            MetadataRoot result = Newtonsoft.Json.JsonConvert.DeserializeObject<MetadataRoot> (message);
            // A reply without a Data section is treated as an error body. If it parses, the popup
            // uses the AuthRawData protocol rather than the protocol passed in.
            if (result != null && result.Data != null) {
                return CheckMetadata (result.Data);
            }
            NetworkHandler.ErrorObject error = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandler.ErrorObject> (message);
            if (error != null) {
                NetworkHandler.ShowNetworkErrorMessage(Protocol.AuthRawData, error.S, error.C);
            }
            return false;
        }catch (System.Exception e){
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading (false, false);
            return false;
        }
    }

    /// <summary>
    /// Validates in order: a missing DB URL or a null file list each log an error, show a confirm
    /// popup and return false.
    /// </summary>
    private bool CheckMetadata (NetworkHandlerAuth.Data metaDataInfo)
    {
        if (string.IsNullOrEmpty (metaDataInfo.RawDataURL)) {
            VALMEBEX.Core.Diagnostics.FMLogger.Error ("sqlite db url not found from metadata.");
            SceneManager.Instance.ShowConfirmPopup (GameData.UITextRepository.Instance.GetText(1000021), GameData.UITextRepository.Instance.GetText(1000034));
            return false;
        }

        // URL and CRC are stored before the file list is checked, so they stay set even when the
        // method then fails on a null RawDataInfo.
        DataFileManager.Instance.DBUrl = metaDataInfo.RawDataURL;
        DataFileManager.Instance.DBCRC = metaDataInfo.RawDataCRC;

        if (metaDataInfo.RawDataInfo == null) {
            VALMEBEX.Core.Diagnostics.FMLogger.Error ("rdm fileinfo not found from metadata.");
            SceneManager.Instance.ShowConfirmPopup (GameData.UITextRepository.Instance.GetText(1000021), GameData.UITextRepository.Instance.GetText(1000034));
            return false;
        }

        System.Collections.Generic.Dictionary<string, GameplayFileInfo> serverFileInfoDic = new System.Collections.Generic.Dictionary<string, GameplayFileInfo> ();
        foreach (GameplayFileInfo ele in metaDataInfo.RawDataInfo) {
            // Dictionary.Add throws on a duplicate NAME, which the caller's catch turns into an
            // exception popup and a false result.
            serverFileInfoDic.Add (ele.NAME, ele);
        }

        DataFileManager.Instance.LoadVersionInfo ();
        System.Collections.Generic.List<GameplayFileInfo> updateFiles = DataFileManager.Instance.CompareVersion (serverFileInfoDic);
        foreach (var file in updateFiles) {
            // Files are appended rather than replacing the list, so entries already in
            // NewRDMFileList remain.
            DataFileManager.Instance.NewRDMFileList.Add (file);
        }
        return true;
    }
}
