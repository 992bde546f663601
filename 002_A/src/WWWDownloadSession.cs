/*
 * Runs one file download or cached versioned fetch per pooled component and tracks it in State. A
 * DownloadSessionFinishedMessage is broadcast whenever State becomes Finished. A caller picks
 * RequestDownload or RequestPatch, which builds the matching request and starts WaitForRequest;
 * success only reaches ReceivedServerResponse, so the caller must call Finish to publish
 * completion. While waiting, Update watches connectivity and switches to WaitAndResumeDownload,
 * which backs off while offline and then either re-sends or gives up. Failures end in FileNotFound
 * or SessionFailed, which publish no message.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Carries the session object itself, so a receiver can read its WWW, State or ErrorMessage.
/// </summary>
internal class DownloadSessionFinishedMessage : BaseMessage
{
    public DownloadSessionFinishedMessage(WWWDownloadSession session)
    {
        Session = session;
    }

    public WWWDownloadSession Session { get; private set; }
}

public class WWWDownloadSession : MonoBehaviour, IPoolableComponent, IEquatable<WWWDownloadSession>
{
    /// <summary>
    /// Limit for CurrentRetry in WaitAndResumeDownload. The count is incremented before the check
    /// against 3, so it goes 1 (re-send), 2 (re-send), 3 (SessionFailed): at most two resumes per
    /// spawn.
    /// </summary>
    private const int maxRetry = 3;

    /// <summary>
    /// The active request, or null before any request, after ProcessInvalidRequest and after
    /// Despawned; WWW and Progress read through it and return null or 0 when it is null.
    /// </summary>
    private WWWRequest wwwRequest;

    private SessionState state;

    public WWW WWW
    {
        get
        {
            if (wwwRequest != null)
            {
                return wwwRequest.WWW;
            }

            return null;
        }
    }

    /// <summary>
    /// Whole percentage truncated toward zero: a progress of 0.456 gives 45.
    /// </summary>
    public int Progress
    {
        get
        {
            if (WWW != null)
            {
                return (int)(WWW.progress * 100);
            }
            return 0;
        }
    }

    public string ErrorMessage { get; private set; }
    /// <summary>
    /// The setter acts only on a real change, so calling Finish twice sends one message; the
    /// message is sent synchronously through TriggerMessage.
    /// </summary>
    public SessionState State
    {
        get { return state; }
        private set
        {
            if (value != state)
            {
                state = value;
                if (state == SessionState.Finished)
                {
                    MessagingSystem.Instance.TriggerMessage(new DownloadSessionFinishedMessage(this));
                }
            }
        }
    }

    public int SessionId { get; private set; }
    public int CurrentRetry { get; private set; }

    /// <summary>
    /// Shared by every instance; each Spawned takes the next value, so a reused pooled component
    /// gets a new SessionId and so a new equality and hash.
    /// </summary>
    private static int id = 0;

    /// <summary>
    /// Gives a freshly created component an id and reset state, the same as a component reused from
    /// the pool.
    /// </summary>
    private void Awake()
    {
        Spawned();
    }

    private void Update()
    {
        // Fires only while waiting on the server. WaitAndResumeDownload sets State to None at
        // once, so this does not start a second backoff on the next frame.
        if (State == SessionState.WaitingServerResponse && Application.internetReachability == NetworkReachability.NotReachable)
        {
            StopAllCoroutines();
            StartCoroutine(WaitAndResumeDownload());
        }
    }

    public void Spawned()
    {
        State = SessionState.None;
        CurrentRetry = 0;

        SessionId = id;
        id++;
    }

    /// <summary>
    /// Releases the request and returns State to None; CurrentRetry is reset only by Spawned.
    /// </summary>
    public void Despawned()
    {
        if (wwwRequest != null)
        {
            wwwRequest.Dispose();
            wwwRequest = null;
        }

        State = SessionState.None;
    }

    /// <summary>
    /// WWWPatchRequest sends through the versioned cache instead of a plain download; the same
    /// coroutine handles both kinds.
    /// </summary>
    public void RequestPatch(string fileUrl, int targetVersion)
    {
        wwwRequest = new WWWPatchRequest(fileUrl, targetVersion);
        StartCoroutine(WaitForRequest());
    }

    public void RequestDownload(string fileUrl)
    {
        wwwRequest = new WWWRequest(fileUrl);
        StartCoroutine(WaitForRequest());
    }

    /// <summary>
    /// Success does not finish the session by itself; calling this is what publishes
    /// DownloadSessionFinishedMessage.
    /// </summary>
    public void Finish()
    {
        State = SessionState.Finished;
    }

    private IEnumerator WaitForRequest()
    {
        State = SessionState.WaitingServerResponse;
        wwwRequest.Send();
        // Unity resumes the coroutine once the WWW has completed, whether it succeeded or failed.
        yield return WWW;

        if (WWW != null && string.IsNullOrEmpty(WWW.error))
        {
            State = SessionState.ReceivedServerResponse;
            DebugTools.Log(string.Format("{0} success", WWW.url));
        }
        else
        {
            ProcessInvalidRequest();
        }
    }

    /// <summary>
    /// Sorts a failure by searching the error text: one containing "404" or "403" becomes
    /// FileNotFound, any other error or a missing WWW becomes SessionFailed. The request is
    /// disposed afterwards, so WWW reads null from then on.
    /// </summary>
    private void ProcessInvalidRequest()
    {
        StopAllCoroutines();

        if (WWW != null)
        {
            if (WWW.error.Contains("404") || WWW.error.Contains("403"))
            {
                State = SessionState.FileNotFound;
            }
            else
            {
                State = SessionState.SessionFailed;
            }
        }
        else
        {
            State = SessionState.SessionFailed;
        }


        if (wwwRequest != null)
        {
            wwwRequest.Dispose();
            wwwRequest = null;
        }
    }

    private IEnumerator WaitAndResumeDownload()
    {
        // Stop drops only the WWW and keeps the request, so WaitForRequest can send it again from
        // its URL.
        wwwRequest.Stop();
        State = SessionState.None;

        float waitTime = 0.5f;
        int retry = 1;
        SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
        while (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SceneManager.Instance.SetLoadingPopupRetryCount(retry);
            retry++;
            // The wait doubles before each pause: 1, 2, 4, 8 and 16 seconds. On the sixth pass it
            // reaches 32, which is over 16, so the loop gives up after about 31 seconds offline.
            // The popup shows counts 1 to 6.
            waitTime *= 2f;

            if (waitTime > 16)
            {
                State = SessionState.Waiting;
                break;
            }

            yield return new WaitForSeconds(waitTime);
        }
        SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
        
        // Waiting is set only when the loop gave up; otherwise connectivity returned and State is
        // still None.
        if (State != SessionState.Waiting)
        {
            CurrentRetry++;

            if (CurrentRetry < maxRetry)
            {
                StartCoroutine(WaitForRequest());
            }
            else
            {
                State = SessionState.SessionFailed;
                ErrorMessage = "인터넷 연결이 불안정합니다";
            }
        }
        else
        {
            State = SessionState.SessionFailed;
            ErrorMessage = "인터넷 연결이 끊어졌습니다";
        }
    }    

    public override bool Equals(object obj)
    {
        var item = obj as WWWDownloadSession;

        if (item != null)
        {
            return Equals(item);
        }

        return false;
    }


    public override int GetHashCode()
    {
        return SessionId;
    }
    #region IEquatable<WWWDownloadSession> implementation
    /// <summary>
    /// Identity is SessionId alone, so two references are equal only if they carry the same id from
    /// the static counter.
    /// </summary>
    public bool Equals(WWWDownloadSession other)
    {
        // Check for null values
        if (other == null)
        {
            return false;
        }

        return SessionId == other.SessionId;
    }
    #endregion

    /// <summary>
    /// Typed as WWWDownloadSession, comparisons use this operator instead of UnityEngine.Object's.
    /// A destroyed component therefore compares by reference and SessionId and is not equal to
    /// null.
    /// </summary>
    public static bool operator ==(WWWDownloadSession lhs, WWWDownloadSession rhs)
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

    public static bool operator !=(WWWDownloadSession lhs, WWWDownloadSession rhs)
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
