/*
 * Shows an event's title and a once-per-second countdown to its end, and hides itself when the
 * event is off or the time runs out.
 */
using System;
using UnityEngine;

public class EventBalloonUI : MonoBehaviour 
{
    [SerializeField]
    UILabel EventName;
    [SerializeField]
    UILabel EventTimeLeft;

    EventTask mEventTask;

    float LastUpdate = 0.0f;
    float Interval = 1.0f;

    // Use this for initialization
    public void Init (EventTask task) 
    {
        // An event that is not on hides the balloon and leaves mEventTask unchanged, so no
        // countdown runs for it.
        if (!task.IsEventOn())
        {
            gameObject.SetActive(false);
            return;
        }
        
        gameObject.SetActive(true);

        mEventTask = task;

        EventName.text = task.Title;

        PrintLeftTime();
	}

    void PrintLeftTime()
    {
        if (mEventTask == null)
            return;

        // Once the end time has passed the object is deactivated, and since Update stops on
        // inactive objects the countdown stops too.
        TimeSpan timeForEvent = mEventTask.EndServerTime - GamePlayer.Instance.serverTime;

        if(timeForEvent.TotalSeconds > 0)
        {
            if(EventTimeLeft)
            {
                EventTimeLeft.text = GameDataUtility.GetLeftTimeString(timeForEvent, false, false, true);
            }
        }        
        else
        {
            gameObject.SetActive(false);
        }
    }

	void Update () 
    {
        // Throttles refreshes to about one per second: with LastUpdate 0 and Interval 1, the first
        // refresh happens once Time.time exceeds 1.
        if (LastUpdate + Interval < Time.time)
        {
            LastUpdate = Time.time;

            PrintLeftTime();
        }
    }    
}
