/*
 * Runs NPAManager's EnterToy flow and waits until its state becomes GetUserInfoSuccess or Failed.
 * Failed maps to a failed task and any other result to success.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// NPA Auth task
/// </summary>
internal class NPAAuthTask : AbstractTask
{
    public NPAAuthTask ()
    {
    }

    public override void Execute ()
    {
        State = TaskState.Started;
        StartCoroutine (ToyAuthenticate ());
    }

    private IEnumerator ToyAuthenticate ()
    {
        NPAManager.Instance.EnterToy ();
        Debug.Log ("After Enter Toy.");

        yield return new WaitUntil (() => {
            return NPAManager.Instance.State == NPAManager.NPAState.GetUserInfoSuccess || NPAManager.Instance.State == NPAManager.NPAState.Failed;
        });
        Debug.Log ("After NPA State = " + NPAManager.Instance.State.ToString ());
        // On both branches NPAManager's state goes back to None, so the next run waits for a fresh
        // result instead of ending on the old one.
        if (NPAManager.Instance.State != NPAManager.NPAState.Failed) {
            State = TaskState.Success;
            NPAManager.Instance.State = NPAManager.NPAState.None; //초기화
            yield return null;
        } else {
            State = TaskState.Failed;
            NPAManager.Instance.State = NPAManager.NPAState.None; //초기화
        }

    }
}
