public partial class CameraController
{
    /// <summary>
    /// Cuts the battle camera's animation where it stands, for an ending that does not wait for it.
    /// </summary>
    public void StopBattleCamera()
    {
        if (MainCameraHolder.cameraAnimation != null)
            MainCameraHolder.cameraAnimation.Stop();
    }
}
