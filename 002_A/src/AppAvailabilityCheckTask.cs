/// <summary>
/// Startup task that checks the application version against the chosen server's AppVersion: an older application
/// cannot log in and opens the store page.
/// </summary>
internal class AppAvailabilityCheckTask : AbstractTask
{
    public AppAvailabilityCheckTask ()
    {
    }

    public override void Execute ()
    {
        State = TaskState.Started;

        if (ApplicationInfo.ApplicationVersion () >= CommunicationManager.Instance.ApplicationVersion) {
            State = TaskState.Success;
            return;
        }

        DebugTools.Log (string.Format ("application version {0} is older than the server's {1}", ApplicationInfo.ApplicationVersion (), CommunicationManager.Instance.ApplicationVersion));
        CommunicationManager.Instance.LinkToDownloadPage ();
        State = TaskState.Failed;
    }
}
