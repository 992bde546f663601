/*
 * Drives one game-server call per pooled component. Init builds a WWWGameRequest and an optional
 * timeout, and Send starts WaitForRequest; the decoded reply goes to RequestHandler. Update counts
 * Elapsed while waiting, and on timeout or lost connectivity it switches to WaitAndResend, which
 * backs off and re-sends up to CommunicationManager.Instance.SessionRetry times. When retries run
 * out or the server returns an error, a popup lets the user retry or give up. Finished,
 * SessionFailed and ReceivedAfterwardsResponse each queue a SessionFinishedMessage.
 */
using System;
using System.Collections;
using UnityEngine;

internal class SessionFinishedMessage : BaseMessage
{
    public SessionFinishedMessage(int sessionId, SessionState state)
    {
        SessionId = sessionId;
        SessionState = state;
    }

    public int SessionId { get; private set; }
    public SessionState SessionState { get; private set; }
}

public class WWWSession : MonoBehaviour, IPoolableComponent, IEquatable<WWWSession>
{
    /// <summary>
    /// Gets the protocol, the decoded text and the raw bytes: true leads to Finished, false to
    /// ReceivedAfterwardsResponse. With no handler, State stays at ReceivedServerResponse and no
    /// message is queued. Spawned and Despawned clear it, so it must be set again after each spawn.
    /// </summary>
    public Func<Protocol, string, byte[], bool> RequestHandler;

    private SessionState state;
    private WWWGameRequest current;

    public SessionState State
    {
        get { return state; }
        // Logs every real change. The message is queued through QueueMessage rather than triggered
        // at once, and it carries the id and state instead of the session object.
        private set
        {
            if (value != state)
            {
                DebugTools.Log(string.Format("WWWSession State: {0}", value.ToString()));
                state = value;
                if (state == SessionState.Finished || state == SessionState.SessionFailed || state == SessionState.ReceivedAfterwardsResponse)
                {
                    MessagingSystem.Instance.QueueMessage(new SessionFinishedMessage(SessionId, state));
                }
            }
        }
    }

    public int SessionId { get; private set; }
    public int CurrentRetry { get; private set; }
    public TimeSpan Elapsed { get; private set; }
    public TimeSpan TimeOut { get; private set; }


    /// <summary>
    /// Shared counter; each Spawned takes the next id, so a reused component is a new identity for
    /// equality and hashing.
    /// </summary>
    private static int id = 0;

    private void Awake()
    {
        Spawned();
    }

    public void Spawned()
    {
        RequestHandler = null;
        State = SessionState.None;
        Elapsed = TimeSpan.Zero;
        // MaxValue means no timeout unless Init is given a positive value.
        TimeOut = TimeSpan.MaxValue;
        CurrentRetry = 0;
        current = null;

        SessionId = id;
        id++;
    }

    public void Despawned()
    {
        if (current != null)
        {
            current.Dispose();
            current = null;
        }

        RequestHandler = null;
        State = SessionState.None;
    }

    //! \fn     void Update()
    //! \brief  타임아웃과 세션타임아웃을 체크하는 함수. 매 프레임마다 호출된다.
    void Update()
    {
        if (State == SessionState.WaitingServerResponse)
        {
            // Time.deltaTime is in seconds and a TimeSpan tick is 100 ns, so 0.016 s becomes
            // 160,000 ticks.
            double delta = Time.deltaTime * 10000000;
            Elapsed += new TimeSpan((long)delta);
            if (Elapsed > TimeOut || Application.internetReachability == NetworkReachability.NotReachable)
            {
                // WaitAndResend resets State to None straight away, so this branch does not
                // restart the backoff on the next frame.
                State = SessionState.Waiting;
                StopAllCoroutines();
                StartCoroutine(WaitAndResend());
            }
        }
    }

    void OnDestroy()
    {
        Despawned();
    }

    /// <summary>
    /// The timeout is in seconds: 5 becomes 50,000,000 ticks. A value of 0 or less keeps the
    /// current TimeOut. Init must come before Send, which does nothing while current is null.
    /// </summary>
    public void Init(string url, Protocol protocol, float timeOut, params string[] parameters)
    {
    	current = new WWWGameRequest(url, protocol, parameters);
        if (timeOut > 0)
        {
            TimeOut = new TimeSpan((long)(timeOut * 10000000d));
        }

    }

    public void Send()
    {
        if (current != null)
        {
            Send(current);
        }
    }

    private void Send(WWWGameRequest request)
    {
        if (request != null)
        {
            // Each attempt gets the full timeout again; CurrentRetry is not reset here, so retries
            // add up across attempts.
            Elapsed = TimeSpan.Zero;
            current = request;
            StartCoroutine(WaitForRequest(current));
        }
    }

    //! \fn     IEnumerator WaitForRequest(WWWGameRequest request)
    //! \brief  WWWGameRequest객체를 받아서 request/response 를 처리하는 코루틴
    private IEnumerator WaitForRequest(WWWGameRequest request)
    {
        State = SessionState.WaitingServerResponse;
        current.Send();
        yield return request.WWW;

        // Any transport or HTTP error goes straight to the popup; only timeouts and lost
        // connectivity in Update take the automatic retry path.
        if (string.IsNullOrEmpty(request.WWW.error))
        {
            State = SessionState.ReceivedServerResponse;
            request.DecodeReceived();
            if (RequestHandler != null)
            {
                bool careAboutLastRequestResponse = true;
                if (request != null)
                {
                    careAboutLastRequestResponse = RequestHandler(request.Protocol, request.Received, request.WWW.bytes);
                }
                State = careAboutLastRequestResponse ? SessionState.Finished : SessionState.ReceivedAfterwardsResponse;
            }
        }
        else
        {
            ProcessInternetNotReachable();
        }
    }

    //! \fn     IEnumerator WaitAndResend()
    //! \brief  서버에서 응답없거나, 인터넷이 끊어진 경우 재시도 횟수를 조절하면서 기다리는 코루틴
    private IEnumerator WaitAndResend()
    {
        // Drops the WWW but keeps the request so that Send(current) can rebuild it. Backoff:
        // pauses of 1, 2, 4, 8 and 16 seconds, then it gives up at 32.
        current.Stop();
        State = SessionState.None;

        float waitTime = 0.5f;
        int retry = 1;
        SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
        while (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SceneManager.Instance.SetLoadingPopupRetryCount(retry);
            retry++;
            waitTime *= 2f;

            if (waitTime > 16)
            {
                State = SessionState.Waiting;
                break;
            }

            yield return new WaitForSeconds(waitTime);
        }
        SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
        
        if (State == SessionState.Waiting)
        {
            ProcessInternetNotReachable();
        }
        else
        {
            // The count is checked before it is incremented, so a SessionRetry of 3 allows three
            // automatic re-sends before the popup.
            if (CurrentRetry < CommunicationManager.Instance.SessionRetry)
            {
                CurrentRetry++;

                Send(current);
            }
            else
            {
                ProcessInternetNotReachable();
            }                        
        }
    }

    //! \fn     void ProcessInternetNotReachable()
    //! \brief  인터넷이 끊어졌을 때, 안내 팝업을 띄우고 재시도 입력을 기다리는 함수
    private void ProcessInternetNotReachable()
    {
        // Stops the WWW but keeps current so OnRetry can resend it. It also ends every coroutine
        // and hides the loading indicator. State is left unchanged until the user picks a button.
        current.Stop();
        
        StopAllCoroutines();
        
        SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
        DebugTools.Log(current.Error);

        SceneManager.Instance.ShowOkCancelPopup("안내", "서버와의 통신에 실패했습니다.\n네트워크 연결을 확인해 보세요.",
            new EventDelegate(OnRetry), "재시도", new EventDelegate(OnBackToGame), "돌아가기");
    }

    private void OnBackToGame()
    {
        // Queues a SessionFinishedMessage with SessionFailed.
        State = SessionState.SessionFailed;
    }

    private void OnRetry()
    {        
        // Choosing retry clears the count, giving the automatic retries a fresh allowance.
        CurrentRetry = 0;
        Send(current);        
    }

    #region IEquatable<WWWSession> implementation
    public override bool Equals(object obj)
    {
        var item = obj as WWWSession;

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

    /// <summary>
    /// Identity is SessionId alone, matching GetHashCode.
    /// </summary>
    public bool Equals(WWWSession other)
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
    /// Uses ReferenceEquals for the null checks so the comparison does not call this operator
    /// again. Comparisons typed as WWWSession bypass UnityEngine.Object's destroyed-object check.
    /// </summary>
    public static bool operator ==(WWWSession lhs, WWWSession rhs)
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

    public static bool operator !=(WWWSession lhs, WWWSession rhs)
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
