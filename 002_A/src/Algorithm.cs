using System;

using UnityEngine;

using Object = UnityEngine.Object;
/// <summary>
/// 알고리즘 관련 보조 기능 
/// </summary>
public class Algorithm
{
    /// <summary>
    /// 모든 Component를 순회하며 Action 함수 호출 
    /// </summary>
    /// <typeparam name="T">Component 형식 </typeparam>
    /// <param name="obj">T형식 오브젝트 </param>
    /// <param name="action">호출할 Action델리게이트</param>
    public static void ForEachComponent<T>(Transform obj, Action<T> action)
         where T : Component
    {
        // Visits obj first, then recurses depth-first into every child, inactive ones included.
        // Only the first T on each object is passed.
        T comp = obj.GetComponent<T>();
        if (comp != null)
        {
            action(comp);
        }

        foreach (Transform item in obj)
        {
            ForEachComponent(item, action);
        }
    }
}
