/*
 * Base for tasks started by Execute; Stop halts their coroutines, sets State to Stopped and
 * deactivates the object.
 */
using UnityEngine;
using UnityEngine.Events;

abstract class AbstractTask : MonoBehaviour
{
    public TaskState State { get; protected set; }

    public abstract void Execute();

    public virtual void Stop()
    {
        StopAllCoroutines();
        State = TaskState.Stopped;
        gameObject.SetActive(false);
    }
}
