using System.Collections;
using UnityEngine;

/// <summary>
/// 비동기 서버와의 통신, 타이머 등의 Task 관리
/// </summary>
class TaskManager : SingletonAsComponent<TaskManager>
{
    public static T CreateTask<T>()
        where T  : AbstractTask
    {
        // Every task gets a new GameObject of its own, named after the task type.
        T task = GameObjectService.TryAddComponent<T>(new GameObject(typeof(T).ToString()));
        return task;
    }

    public T CreateAndExecuteTask<T>(string debugMessage)
        where T : AbstractTask
    {
        T task = CreateTask<T>();
        StartCoroutine(ExecuteTask(task, debugMessage));
        return task;
    }

    IEnumerator ExecuteTask(AbstractTask task, string debugMessage)
    {
        task.Execute();

        // Any final state (Error, Stopped, Failed or Success) ends this wait, so every task is
        // logged and stopped here.
        yield return new WaitUntil(() => task.State >= TaskState.Error);

        DebugTools.Log(debugMessage);
        task.Stop();
        yield return null;
    }
}
