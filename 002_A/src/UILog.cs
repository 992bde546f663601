/*
 * Shows an on-screen event log and a commentary line through a single instance. The static methods
 * act through Instance, which is set in Start, and do nothing before then. Event log text is kept
 * with the newest entry first, capped at EventLogLineMax entries, and copied to its label in the
 * next Update through the updateEventLog flag. Commentary text stays for the given time, and its
 * effect colour fades over the last second.
 */
using UnityEngine;

public class UILog : MonoBehaviour
{
    public UILabel cameraModeLabel;
    public UILabel eventLogLabel;
    public UILabel commentaryLabel;

    public static UILog Instance = null;

    private int eventLogLines;
    private float commentaryTime;
    /// <summary>
    /// Starts with header text that is not counted as an entry, since eventLogLines starts at 0.
    /// </summary>
    private string eventLog = "[0] EventLogs";
    private bool updateEventLog = true;
    private readonly int EventLogLineMax = 15;

    void Start()
    {
        Instance = this;
    }

    void Update()
    {
        if (updateEventLog && eventLogLabel != null)
        {
            updateEventLog = false;
            eventLogLabel.text = eventLog;
        }

        if (commentaryTime > 0)
        {
            commentaryTime -= Time.deltaTime;
            if (commentaryTime < 0)
            {
                commentaryLabel.text = string.Empty;
            }
            Color color = commentaryLabel.effectColor;
            // Alpha follows the time left within the final second: 0.5 seconds left gives alpha
            // 0.5. Above 1 second, or once the time drops below 0 and the text is cleared, alpha
            // is 1.
            color.a = commentaryTime <= 1 && commentaryTime >= 0 ? commentaryTime : 1;
            commentaryLabel.effectColor = color;
        }
    }

    public static void Log(string text)
    {
        if (Instance != null)
        {
            Instance.AddLogMessage(text);
        }
    }

    public void AddLogMessage(string text)
    {
        // New entries go on top. Trimming cuts from the last "[" onward, or from the start of the
        // last line when no "[" is present.
        eventLog = text + "\n" + eventLog;
        eventLogLines++;


        // Example: the 16th entry raises the count to 16, which exceeds 15. One tail cut is made
        // and the count returns to 15.
        if (eventLogLines > EventLogLineMax)
        {
            int index = eventLog.LastIndexOf("[");
            // If no "[" is present, the cut starts at the beginning of the last non-empty line.
            if (index < 0) index = eventLog.TrimEnd('\n').LastIndexOf('\n') + 1;
            eventLog = eventLog.Remove(index);
            eventLogLines--;
        }
        updateEventLog = true;
    }

    public static void ClearLogs()
    {
        if (Instance != null)
        {
            // Clearing empties the text entirely without restoring the initial header, and resets
            // the count to 0.
            Instance.eventLog = string.Empty;
            Instance.eventLogLines = 0;
            Instance.updateEventLog = true;
        }
    }

    public static void Comment(string text, float time)
    {
        if (Instance != null)
        {
            Instance.SetCommentaryLabel(text, time, 1f);
        }
    }

    void SetCommentaryLabel(string text, float time, float alpha)
    {
        if (commentaryLabel != null)
        {
            commentaryLabel.text = text;
            Color color = commentaryLabel.effectColor;
            color.a = commentaryTime <= 1 && commentaryTime >= 0 ? commentaryTime : 1;
            commentaryLabel.effectColor = color;
            // The countdown starts only while a commentary label is assigned; otherwise the text
            // and time are dropped.
            commentaryTime = time; 
        }
    }


    public static void AddLolCommenary(HeroActor actor, int killCount)
    {
    }
}
