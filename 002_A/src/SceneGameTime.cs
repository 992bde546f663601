/*
 * Turns scaled frame time into a count of fixed 1/30-second frames. Tick should run once per
 * update, and IsFrameAdvanced then tells whether that Tick moved the count. Pausing freezes the
 * count and drops any partial frame time.
 */
using System;
using UnityEngine;

public class SceneGameTime
{    
    private int frame;
    private int frameBefore;
    private float elapsed;
    private float secondPerFrame;

    public SceneGameTime()
    {
        this.secondPerFrame = 1.0f / 30.0f; // 30frame per second
        
        this.frame = 0;
        // Starting one below frame makes IsFrameAdvanced true before the first Tick.
        this.frameBefore = this.frame - 1;
        this.elapsed = 0;
    }

    public Int32 CurrentFrame
    { 
        get { return this.frame; }
    }

    public Int32 LastUpdateFrame
    {
        get { return this.frameBefore; }
    }

    public Boolean IsFrameAdvanced
    {
        get { return this.frame != this.frameBefore; }
    }

    public Boolean IsPaused { get; private set; }

    public void Pause()
    {
        this.IsPaused = true;
        // Partial time is discarded, so a resume starts from a clean frame boundary.
        this.elapsed = 0;
    }

    public void Resume()
    {
        this.IsPaused = false;
    }

    public void Tick()
    {
        if (this.IsPaused == true)
        {
            this.frameBefore = this.frame;
            return;
        }

        this.frameBefore = this.frame;

        this.elapsed += Time.deltaTime * TimeManager.Instance.TimeScale;

        // Leftover time carries over to the next Tick. For example, 0.05 s of scaled time advances
        // one frame and keeps about 0.0167 s. Time exactly equal to one frame does not advance.
        while (this.elapsed > this.secondPerFrame)
        {
            this.frame++;
            this.elapsed -= this.secondPerFrame;
        }
    }
}
