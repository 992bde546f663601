using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks the animator parameters set by touches so they can all be cleared once the animation
/// ends.
/// </summary>
public class ResearchObjectController : MonoBehaviour
{
    [SerializeField]
    private Animator Animator;

    private List<string> CalledTriggerList = new List<string>();

    // Use this for initialization
    void Start()
    {
        if (Animator == null)
        {
            // Falls back to the Animator on the same object when none is assigned.
            Animator = this.GetComponent<Animator>();
        }

        ResetTrigger();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnAnimationEnd()
    {
        ResetTrigger();
    }

    private void ResetTrigger()
    {
        if (Animator == null) { return; }
        // Nothing was recorded, so there is nothing to reset.
        if (CalledTriggerList == null || CalledTriggerList.Count < 1) { return; }

        for (int i = 0; i < CalledTriggerList.Count; i++)
        {
            if (string.IsNullOrEmpty(CalledTriggerList[i])) { continue; }

            Animator.SetBool(CalledTriggerList[i], false);
        }
        CalledTriggerList.Clear();
    }

    public void OnTouchUI(string triggerName)
    {
        if (Animator == null) { return; }
        if (string.IsNullOrEmpty(triggerName)) { return; }
        if (CalledTriggerList == null)
        {
            CalledTriggerList = new List<string>();
        }

        // The parameter is set as a bool, and the reset sets it back to false. Each name is recorded
        // so that reset covers it.
        Animator.SetBool(triggerName, true);
        CalledTriggerList.Add(triggerName);
    }
}
