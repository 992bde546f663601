/*
 * Drives an Animator float named BlendingValue for a book's page-turn animation. Play maps a start
 * page and a target page to values in a 0 to 1 range based on the book's page minimum and maximum,
 * using separate formulas for forward and backward turns. It also records a time window of
 * BlendingDuration seconds. Update then moves the value linearly across that window each frame.
 */
using UnityEngine;

public class BookBlendingValueUpdater : MonoBehaviour {

    public BookController BookControl;

    public Animator BookAnimator;

    private float blendingValue;

    /// <summary>
    /// Setting the property also pushes the value to the Animator when one is assigned.
    /// </summary>
    public float BlendingValue
    {
        get { return blendingValue; }
        set
        {
            blendingValue = value;
            if (BookAnimator)
            {
                BookAnimator.SetFloat("BlendingValue", value);
            }
        }
    }

    public int StartPage = 0;
    public int EndPage = 0;

    public float StartValue = 0;

    public float EndValue = 0;

    public float ValueDelta = 0;

    public float StartTime = 0;
    public float EndTime = 0;

    public float BlendingDuration = 1f;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    // While the value is at or below EndValue it follows the time curve; above it, the value
	    // is clamped to EndValue.
	    if (BlendingValue <= EndValue)
	    {
	        BlendingValue = GetBlendingValue();
	    }
	    else
	    {
	        BlendingValue = EndValue;
	    }
	}

    public void Play(int startPage, int targetPage)
    {
        // Passing the same page changes nothing, and any running blend continues.
        if (startPage == targetPage)
        {
            return;
        }

        StartPage = startPage;
        EndPage = targetPage;

        // With BookPageMin 0 and BookPageMax 10, turning from 3 to 7 blends 0.3 to 0.7, and
        // turning from 7 to 3 uses the reversed formulas, (10 - 7 + 0) / 10 = 0.3 to (10 - 3) / 10
        // = 0.7.
        StartValue = (targetPage > startPage) ? GetStartValueIncrease(startPage) : GetStartValueDecrease(startPage);
        EndValue = (targetPage > startPage) ? GetEndValueIncrease(targetPage) : GetEndValueDecrease(targetPage);
        ValueDelta = EndValue - StartValue;
        BlendingValue = StartValue;

        StartTime = Time.time;
        EndTime = StartTime + BlendingDuration;
    }

    private float GetStartValueIncrease(int page)
    {
        if (BookControl != null)
        {
            return (float)page / (float)(BookControl.BookPageMax - BookControl.BookPageMin);
        }

        return 0;
    }

    private float GetEndValueIncrease(int page)
    {
        if (BookControl != null)
        {
            return (float)(page - BookControl.BookPageMin) / (float)(BookControl.BookPageMax - BookControl.BookPageMin);
        }

        return 0;
    }

    private float GetStartValueDecrease(int page)
    {
        if (BookControl != null)
        {
            return (float)(BookControl.BookPageMax - page + BookControl.BookPageMin) / (float)(BookControl.BookPageMax - BookControl.BookPageMin);
        }

        return 0;
    }

    private float GetEndValueDecrease(int page)
    {
        return (float) (BookControl.BookPageMax - page) / (float) (BookControl.BookPageMax - BookControl.BookPageMin);
    }

    private float GetBlendingValue()
    {
        if (Time.time > EndTime)
        {
            return EndValue;
        }
        else if (Time.time < StartTime)
        {
            return StartValue;
        }

        // Linear interpolation: with StartValue 0.3, ValueDelta 0.4 and a duration of 1, half a
        // second in gives 0.5.
        return ValueDelta * (Time.time - StartTime) / BlendingDuration + StartValue;
    }
}
