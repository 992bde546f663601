/// <summary>
/// In app purchase product task.
/// </summary>
internal class InAppPurchaseProductTask : AbstractTask
{
    public InAppPurchaseProductTask ()
    {
    }

    public override void Execute ()
    {
        State = TaskState.Started;

        // Runs synchronously, so the task never stays in the Started state.
        IAPManager.Instance.InitProductInfo ();

        State = TaskState.Success;
    }
}
