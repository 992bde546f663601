/*
 * Keeps the PvE battle paused while a targeting popup is open. Enter stops time and camera shake
 * and listens for TargetingPopupClosedMessage. When that message arrives, its TargetPair goes to
 * the parent's ProcessChangeTarget. Advance does nothing, and Leave only removes the listener.
 */
using UnityEngine;

internal class TargetSelectPopupSubscene : SubScene
{
	private SceneBattlePvE parent;

	public TargetSelectPopupSubscene(SceneBattlePvE parentScene){
		parent = parentScene;
	}

	public override SceneBattle MainScene {
		get {
			return parent;
		}
	}

	public override void Enter ()
	{
		//pause
		TimeManager.Instance.TimeScale = 0f;
		parent.CameraComponent.CameraController.MainCameraHolder.shakeComponent.Stop();
		MessagingSystem.Instance.AttachListener(typeof(TargetingPopupClosedMessage), new MessageHandlerDelegate(HandleTargetingPopupClosedMessage));
	}

	public override void Advance ()
	{
	}

	public override void Leave ()
	{
		MessagingSystem.Instance.DetachListener(typeof(TargetingPopupClosedMessage), new MessageHandlerDelegate(HandleTargetingPopupClosedMessage));
	}

	bool HandleTargetingPopupClosedMessage (BaseMessage msg)
	{
		TargetingPopupClosedMessage message = msg as TargetingPopupClosedMessage;
		if (message != null) {
			parent.ProcessChangeTarget(message.TargetPair);
			return true;
		}
		return false;
	}
}
