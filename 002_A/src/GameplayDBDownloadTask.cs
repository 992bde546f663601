using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Startup task that downloads the SQLite game database (csvdb.db) from DataFileManager.DBUrl into the persistent
/// data path, unless the stored copy already has the CRC the metadata names. A download with another CRC fails.
/// </summary>
internal class GameplayDBDownloadTask : AbstractTask
{
    public GameplayDBDownloadTask ()
    {
    }

    public override void Execute ()
    {
        State = TaskState.Started;
        StartCoroutine (Download ());
    }

    private IEnumerator Download ()
    {
        string path = Path.Combine (Application.persistentDataPath, GlobalConstants.DBFileName);
        if (File.Exists (path) && IsExpectedCRC (File.ReadAllBytes (path))) {
            State = TaskState.Success;
            yield break;
        }

        var session = CommunicationManager.Instance.GetPatchSession (DataFileManager.Instance.DBUrl);
        State = TaskState.Running;

        yield return new WaitUntil (() => {
            return session.State == SessionState.ReceivedServerResponse ||
            session.State == SessionState.SessionFailed ||
            session.State == SessionState.FileNotFound;
        });

        if (session.State == SessionState.ReceivedServerResponse && IsExpectedCRC (session.WWW.bytes)) {
            File.WriteAllBytes (path, session.WWW.bytes);
            State = TaskState.Success;
        } else {
            VALMEBEX.Core.Diagnostics.FMLogger.Error ("sqlite db download failed or its crc differs.");
            SceneManager.Instance.ShowConfirmPopup (GameData.UITextRepository.Instance.GetText (1000021), GameData.UITextRepository.Instance.GetText (1000034));
            State = TaskState.Failed;
        }
        session.Finish ();
    }

    /// <summary>
    /// DBCRC is the CRC-32 of the file as 8 hex digits.
    /// </summary>
    private bool IsExpectedCRC (byte[] data)
    {
        var crc = new Ionic.Crc.CRC32 ();
        crc.SlurpBlock (data, 0, data.Length);
        return string.Equals (crc.Crc32Result.ToString ("x8"), DataFileManager.Instance.DBCRC, System.StringComparison.OrdinalIgnoreCase);
    }
}
