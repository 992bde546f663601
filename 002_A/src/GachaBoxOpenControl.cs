/*
 * Turns a one-finger downward drag on the gacha box into animation progress and decides whether
 * the box opens. A press that raycasts onto the box sets the TryOpen bool and records the start
 * point. Movement turns the vertical distance into a normalized time for AniTimeController.
 * Release, or reaching DragThresholdRatio, ends the drag: it either sets OpenEnd and tells
 * GachaCutscene to reveal results after the clip's remaining time, or clears TryOpen to cancel.
 */
using UnityEngine;

public class GachaBoxOpenControl : MonoBehaviour
{
	[SerializeField]
	private Animator TargetAnimator;
	[SerializeField]
	private GachaCutscene GachaCutscene;
	[SerializeField]
	private AnimationTimeController AniTimeController;
	[SerializeField]
	private Camera GachaCamera;
	private bool isDragStarted;
	private Vector2 startTouchPosition = Vector2.zero;
	private Vector3 startMousePosition = Vector3.zero;
	public float MaxDraggingLength = 200f;
	/// <summary>
	/// Serves both as the cap on drag progress and as the commit point: reaching it mid-drag forces
	/// the open, and releasing at or past it in a Push state opens the box.
	/// </summary>
	public float DragThresholdRatio = 0.65f;

	private void Start ()
	{
	}

	private void Update ()
	{
		this.ProcessTouchForDrag();
	}

	private void ProcessTouchForDrag ()
	{
		if (Input.touches.Length != 1)
			return;
		
		for (int i = 0; i < Input.touches.Length; i++) {
			if (Input.touches[i].phase == TouchPhase.Began) {
				if (!this.CheckBox(new Vector3(Input.touches[i].position.x, Input.touches[i].position.y, 0)))
					return;
				this.isDragStarted = true;
				this.startTouchPosition = Input.touches[i].position;
				this.SetTargetBool("TryOpen", true);
			} else if (Input.touches[i].phase == TouchPhase.Moved) {
				if (!this.isDragStarted) {
					if (!this.CheckBox(new Vector3(Input.touches[i].position.x, Input.touches[i].position.y, 0)))
						return;
					this.isDragStarted = true;
					this.startTouchPosition = Input.touches[i].position;
					this.SetTargetBool("TryOpen", true);
				} else {
					// A touch position is a Vector2, so this resolves to the overload measured
					// from startTouchPosition.
					this.OnDragging(Input.touches[i].position);
				}
			} else if (Input.touches[i].phase == TouchPhase.Ended) {
				this.isDragStarted = false;
				this.PlayAnimatorOnDragEnd(false);
			}
		}
	}

	private void SetTargetBool (string flag, bool open)
	{
		if (this.TargetAnimator == null)
			return;
		this.TargetAnimator.SetBool(flag, open);
	}

	private bool GetTargetBool (string flag)
	{
		if (this.TargetAnimator == null)
			return false;
		return this.TargetAnimator.GetBool(flag);
	}

	private void ProcessMouseClickForDrag ()
	{
		if (Input.GetMouseButtonDown(0)) {
			if (!this.CheckBox(Input.mousePosition))
				return;
			this.isDragStarted = true;
			this.startMousePosition = Input.mousePosition;
			this.SetTargetBool("TryOpen", true);
		}

		if (Input.GetMouseButton(0)) {
			if (!this.isDragStarted) {
				if (!this.CheckBox(Input.mousePosition))
					return;
				this.isDragStarted = true;
				this.startMousePosition = Input.mousePosition;
				this.SetTargetBool("TryOpen", true);
			} else {
				this.OnDragging(Input.mousePosition);
			}
		}

		if (Input.GetMouseButtonUp(0)) {
			this.isDragStarted = false;
			this.PlayAnimatorOnDragEnd(false);
		}
	}

	/// <summary>
	/// Refuses while the box state is tagged Push, so a running drag isn't restarted; otherwise
	/// reports whether a ray from GachaCamera through the screen point hits any collider within 100
	/// units.
	/// </summary>
	private bool CheckBox (Vector3 position)
	{
		AnimatorStateInfo st = this.TargetAnimator.GetCurrentAnimatorStateInfo(0);
		if (st.IsTag("Push"))
			return false;

		if (this.GachaCamera == null)
			return false;
		
		Ray ray = this.GachaCamera.ScreenPointToRay(position);
		RaycastHit hit;
		return Physics.Raycast(ray, out hit, 100);
	}

	private void OnDragging (Vector2 currentPos)
	{
		// Start minus current y makes a downward drag positive, since screen y grows upward.
		var delta = this.startTouchPosition.y - currentPos.y;
		this.PlayAnimatorOnDragging(delta);
	}

	private void OnDragging (Vector3 currentPos)
	{
		var delta = this.startMousePosition.y - currentPos.y;
		this.PlayAnimatorOnDragging(delta);
	}

	private void PlayAnimatorOnDragging (float delta)
	{
		if (this.TargetAnimator == null)
			return;
		
		if (!this.TargetAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Push"))
			return;

		if (this.GetTargetBool("OpenEnd"))
			return;

		this.PlayTargetNormalizedTime(delta);
	}

	private void PlayAnimatorOnDragEnd (bool forceEnd)
	{
		if (this.TargetAnimator == null)
			return;
		
		var info = this.TargetAnimator.GetCurrentAnimatorStateInfo(0);
		// Once the open is committed, later releases and forced ends return here, so the outcome
		// is decided only once per opening.
		if (info.IsTag("OpenEnd"))
			return;

		if (this.GetTargetBool("OpenEnd"))
			return;

		this.TargetAnimator.speed = 1.0f;

		if ((info.normalizedTime >= this.DragThresholdRatio && info.IsTag("Push")) || forceEnd) {
			// Time left in the clip: a 2-second clip at normalized time 0.7 leaves 0.6 seconds
			// before GachaCutscene reveals results; a forced end passes 0 instead.
			float closeDelay = info.length * (1.0f - info.normalizedTime);
			if (this.GachaCutscene)
				this.GachaCutscene.DragEnd(forceEnd ? 0 : closeDelay);
			this.SetTargetBool("OpenEnd", true);
		} else {
			this.SetTargetBool("TryOpen", false);
		}

		if (this.AniTimeController)
			this.AniTimeController.DragEnd();
	}

	private void PlayTargetNormalizedTime (float delta)
	{
		if (this.TargetAnimator) {
			AnimatorStateInfo info = this.TargetAnimator.GetCurrentAnimatorStateInfo(0);
			delta = Mathf.Max(delta, 0);
			var ratio = delta / this.MaxDraggingLength;
			var closingRatio = Mathf.Min(ratio, this.DragThresholdRatio);

			// With MaxDraggingLength 200, a 100-pixel drag sets progress 0.5, while 130 pixels or
			// more reaches 0.65, so the drag ends at once as a forced open.
			if (closingRatio == this.DragThresholdRatio)
				this.PlayAnimatorOnDragEnd(true);
			else if (this.AniTimeController)
				this.AniTimeController.TargetNormalizedTime = closingRatio;
		}
	}
}
