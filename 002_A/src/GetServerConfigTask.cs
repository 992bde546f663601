/*
 * Downloads the server configuration JSON from a URL read from GameSettings and deserializes it
 * into a string-keyed table of ServerConfig, exposed through ConfigTable. Execute starts a
 * coroutine that polls the patch session until it reports a response, a failure or file not found.
 * ConfigTable stays null unless a response arrives.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Get server config task.
/// </summary>
internal class GetServerConfigTask : AbstractTask
{
    private Dictionary<string, ServerConfig> configTable;

    public GetServerConfigTask ()
    {
    }

    public IDictionary<string, ServerConfig> ConfigTable {
        get {
            return configTable;
        }
    }

    public override void Execute ()
    {
        var url = GameSettings.Instance.GetString ("server_config_url", "https://config.example/korea/client.json");

        // Random.Range excludes the integer upper bound, so the appended pl value lies in 200 to
        // 199999.
        url += "?pl=" + UnityEngine.Random.Range (200, 200000).ToString ();
        State = TaskState.Started;
        StartCoroutine (WaitForConfig (url));
    }

    private IEnumerator WaitForConfig (string url)
    {
        var session = CommunicationManager.Instance.GetPatchSession (url);
        State = TaskState.Running;

        yield return new WaitUntil (() => {
            return session.State == SessionState.ReceivedServerResponse ||
            session.State == SessionState.SessionFailed ||
            session.State == SessionState.FileNotFound; 
        }); //wait until does not need call back.

        if (session.State == SessionState.ReceivedServerResponse) {
            configTable = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, ServerConfig>> (session.WWW.text);
            State = TaskState.Success;
        } else {
            // An error popup appears only when WWW exists and has non-empty error text. Otherwise
            // the task fails without a popup.
            if (session.WWW != null && !string.IsNullOrEmpty (session.WWW.error)) {
                SceneManager.Instance.ShowExceptionPopup (ToString (), session.WWW.error);
            }
            State = TaskState.Failed;
        }
        // Finish runs on both outcomes, after the response text has been read.
        session.Finish ();
    }
}
