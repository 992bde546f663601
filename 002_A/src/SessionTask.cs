/*
 * Base for tasks whose Execute starts the subclass's ProcessSession coroutine and which learn of a
 * session's end through SessionFinishedMessage. The listener is attached in Awake and detached in
 * OnDestroy. A message with a matching SessionId sets SessionFinished and SessionState, which
 * ProcessSession can poll.
 */
using System.Collections;
using UnityEngine;

abstract class SessionTask : AbstractTask
{
    protected bool SessionFinished { get; private set; }
    
    protected SessionState SessionState { get; private set; }

    protected int SessionId { get; set; }

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(SessionFinishedMessage), HandleSessionFinishedMessage);
    }

    private void OnDestroy()
    {
        MessagingSystem.Instance.DetachListener(typeof(SessionFinishedMessage), HandleSessionFinishedMessage);
    }

    private bool HandleSessionFinishedMessage(BaseMessage msg)
    {
        SessionFinishedMessage sessionMsg = msg as SessionFinishedMessage;
        if(sessionMsg != null)
        {
            // SessionId must be set before the finishing message arrives; messages for other
            // sessions are still reported as handled but change nothing.
            if(sessionMsg.SessionId == SessionId)
            {
                SessionFinished = true;
                SessionState = sessionMsg.SessionState;
                return true;
            }
            return true;
        }
        return false;
    }

    public override void Execute()
    {
        StartCoroutine(ProcessSession());
    }

    protected abstract IEnumerator ProcessSession();

    protected void PrintReceivedMessage(string strMessage)
    {
        if (string.IsNullOrEmpty(strMessage))
        {
            DebugTools.Log(string.Format("{0} response strMessage is null", name));
            return;
        }

        DebugTools.Log(strMessage.Trim());
    }
}
