/*
 * Downloads the gameplay data files queued in DataFileManager.NewRDMFileList, one request per loop
 * pass, until DataFileManager reports the last raw file has been fetched. Each pass sends the
 * parameters DataFileManager builds, waits for the session and advances the raw data index only
 * after a Finished session. Any other ending fails the task at once, without saving version info.
 * Each returned entry is written through SaveGameplayDataFile. An empty list succeeds without
 * sending any request.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// Gameplay file download task
/// </summary>
internal class GameplayFileDownloadTask : SessionTask
{
    public class RawData
    {

        public string NAME {
            get;
            set;
        }

        public int NO {
            get;
            set;
        }

        public string DATA {
            get;
            set;
        }
    }
    
    public class Data
    {

        /// <summary>
        /// Entries stay as JObject and are read field by field with SelectToken instead of being
        /// bound to a typed class.
        /// </summary>
        public List<JObject> RawData {
            get;
            set;
        }
    }
    
    public class RootObject : RootObjectBase
    {
    
        public Data Data {
            get;
            set;
        }
    }
    
    public GameplayFileDownloadTask ()
    {
    }

    protected override IEnumerator ProcessSession ()
    {
        State = TaskState.Started;
        
        if (DataFileManager.Instance.NewRDMFileList.Count > 0) {

            // The condition is checked before each request, so if the last download is already
            // reported, no request is sent and version info is still saved.
            while (!DataFileManager.Instance.IsRawFileLastDownload ()) {
                SessionId = SendRequestFile ();
                yield return new WaitUntil (() => {
                    return SessionFinished;
                });

                if (SessionState != SessionState.Finished) {
                    State = TaskState.Failed;
                    yield break;
                }
			
                // The index moves only after success, so a failed session leaves it on the file
                // that failed.
                DataFileManager.Instance.IncreaseRawDataIndex ();
            }
            DataFileManager.Instance.SaveVersionInfo ();
            State = TaskState.Success;
        } else {
            State = TaskState.Success;
            yield return null;
        }
    }
    
    private int SendRequestFile ()
    {
        string param = DataFileManager.Instance.GetRawDataDownloadJsonString ();
        return SendManager.SendMetaRawData(HandleRequestFileMessage, param);
    }
    
    private bool HandleRequestFileMessage (Protocol p, string message, byte[] bytes)
    {
        PrintReceivedMessage (message);

        try {
            RootObject result = Newtonsoft.Json.JsonConvert.DeserializeObject<RootObject> (message);
            // A null parse shows a parse-failure popup, while a parsed reply without Data is
            // handled as a server error body.
            if (result == null) {
                VALMEBEX.Core.Diagnostics.FMLogger.Error ("meta/rawdata result parsing fail.");
                SceneManager.Instance.ShowConfirmPopup (GameData.UITextRepository.Instance.GetText(1000021), GameData.UITextRepository.Instance.GetText(1000035));
                return false;
            }
            if (result.Data == null) {
                NetworkHandler.ErrorObject error = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandler.ErrorObject> (message);
                NetworkHandler.ShowNetworkErrorMessage(p, error.S, error.C);
                return false;
            } else {
                foreach (JObject ele in result.Data.RawData) {
                    var name = ele.SelectToken ("NAME").ToString ();
                    // SelectToken returns null for a missing field, so a missing NAME, NO or DATA,
                    // or a non-numeric NO, throws here and ends in the catch as a failed reply.
                    var no = int.Parse (ele.SelectToken ("NO").ToString ());
                    var data = ele.SelectToken ("DATA").ToString ();

                    // Only the name that matches "reserved_kr.csv" exactly, compared ordinally, is
                    // encrypted with StringCipher before saving. All other files are saved as
                    // received.
                    if (string.CompareOrdinal (name, "reserved_kr.csv") == 0) {
                        data = VALMEBEX.Core.IO.StringCipher.Encrypt (data, "dkfdntmxhxlq123");
                    }
                    DataFileManager.Instance.SaveGameplayDataFile (name, no, data);
                }
            }

            return true;
        }catch (System.Exception e){
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading (false, false);
            return false;
        }
    }
}
