/*
 * Shakes the main camera for the duration of an effect. The constructor looks up a
 * CameraController once, and CanStart requires it to have a camera holder with a shake component.
 * OnStart then starts a shake keyed by entryId for KeepFrame frames.
 */
using UnityEngine;

public class ShakeCameraEffectEntry : EffectEntry
{
    private ShakeCameraEffectData shakeED;

    protected CameraController cameraController;

    public ShakeCameraEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
        : base(ed, src, tar, opt)
    {
        shakeED = ed as ShakeCameraEffectData;
        cameraController = Object.FindObjectOfType<CameraController>();
    }

    protected override EffectData data
    {
        get { return shakeED; }
    }

    public override bool CanStart()
    {
        if (base.CanStart() == false)
            return false;

        if (shakeED == null)
            return false;

        if (cameraController == null || cameraController.MainCameraHolder == null || cameraController.MainCameraHolder.shakeComponent == null)
            return false;

        return true;
    }

    public override bool OnStart()
    {
        if (base.OnStart() == false)
            return false;

        // ShakingAmount's x and y map onto world X and Z, and the shake range is symmetric. For
        // (0.2, 0.5) the range runs from (-0.2,0,-0.5) to (0.2,0,0.5).
        Vector3 shakingAmount = new Vector3(shakeED.ShakingAmount.x, 0f, shakeED.ShakingAmount.y);
        cameraController.MainCameraHolder.shakeComponent.StartShake(this.entryId, this.KeepFrame, -shakingAmount, shakingAmount, shakeED.KeepCameraFocus);

        return true;
    }
}
