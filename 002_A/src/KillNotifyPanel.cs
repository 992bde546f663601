/*
 * Drives a pooled kill-notification panel: Create takes an instance from
 * PrefabPoolingSingletonComponent, Init puts the killer and killed thumbnails on the blue and red
 * sides and starts a kill animation, and Release hands it back to the pool. Awake caches the
 * panel, animator, thumbnail textures and brush and label objects once. Despawned returns them to
 * a blank state so a reused instance shows nothing from its previous kill. SetDepth orders it
 * among other panels through UIPanel.depth.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Data;

internal class KillNotifyPanel : MonoBehaviour, IPoolableComponent
{
	private UITexture blueTexture;
	private UITexture redTexture;
	private Animator animator;
	private UIPanel panel;

	// もうアニメーションでやれ
	private GameObject blueKillBrush;
	private GameObject redKillBrush;
	private GameObject blueLabel1;
	private GameObject blueLabel2;
	private GameObject redLabel1;
	private GameObject redLabel2;

	/// <summary>
	/// Each lookup runs only while its field is null, so a repeated Awake keeps the cached
	/// references. The named child paths such as Blue/thumb must exist in the prefab: FindChild
	/// gives null for a missing child, and the chained GetComponent or gameObject access then
	/// throws.
	/// </summary>
	private void Awake()
	{
		if (panel == null) {
			panel = GetComponent<UIPanel>();
		}
		if (blueTexture == null) {
			blueTexture = transform.FindChild("Blue/thumb").GetComponent<UITexture>();
		}
		if (redTexture == null) {
			redTexture = transform.FindChild("Red/thumb").GetComponent<UITexture>();
		}

		if (blueKillBrush == null) {
			blueKillBrush = transform.FindChild("Blue/Kill_brush").gameObject;
		}
		if (redKillBrush == null) {
			redKillBrush = transform.FindChild("Red/Kill_brush").gameObject;
		}
		if (blueLabel1 == null) {
			blueLabel1 = transform.FindChild("line_blue/Label1").gameObject;
		}
		if (blueLabel2 == null) {
			blueLabel2 = transform.FindChild("line_blue/Label2").gameObject;
		}
		if (redLabel1 == null) {
			redLabel1 = transform.FindChild("line_red/Label1").gameObject;
		}
		if (redLabel2 == null) {
			redLabel2 = transform.FindChild("line_red/Label2").gameObject;
		}
		
		if (animator == null) {
			animator = GetComponent<Animator>();
		}



	}


	public void Spawned()
	{
	}

	/// <summary>
	/// Rewinds the animator to its Entry state, clears both thumbnails and hides all six brush and
	/// label objects, so the next Init starts from the same blank panel.
	/// </summary>
	public void Despawned()
	{
		if (animator != null) {
			animator.Play("Entry");
		}
		if (blueTexture.mainTexture != null) {
			blueTexture.mainTexture = null;
		}
		if (redTexture.mainTexture != null) {
			redTexture.mainTexture = null;
		}
		if (blueKillBrush != null) {
			blueKillBrush.SetActive(false);
		}
		if (redKillBrush != null) {
			redKillBrush.SetActive(false);
		}
		if (blueLabel1 != null) {
			blueLabel1.SetActive(false);
		}
		if (blueLabel2 != null) {
			blueLabel2.SetActive(false);
		}
		if (redLabel1 != null) {
			redLabel1.SetActive(false);
		}
		if (redLabel2 != null) {
			redLabel2.SetActive(false);
		}
	}

	public void SetDepth(int depth)
	{
		if (panel != null) {
			panel.depth = depth;
		}
	}


	/// <summary>
	/// The blue thumbnail shows the killer when teamSide is Left and the killed hero otherwise, and
	/// red takes the other texture. The animation side also comes from teamSide: Right gives
	/// Kill_Blue_ and any other side gives Kill_Red_, so a Left kill plays a Kill_Red_ clip.
	/// </summary>
	public void Init(MatchTypes matchType, TeamSide teamSide, Texture killerTexture, Texture killedTexture)
	{
		if (teamSide == TeamSide.Left) {
			if (blueTexture != null) {
				blueTexture.mainTexture = killerTexture;
			}
			if (redTexture != null) {
				redTexture.mainTexture = killedTexture;
			}
		} else {
			if (blueTexture != null) {
				blueTexture.mainTexture = killedTexture;
			}
			if (redTexture != null) {
				redTexture.mainTexture = killerTexture;
			}
		}

		string animationName;
		if (teamSide == TeamSide.Right) {
			animationName = "Kill_Blue_";
		} else {
			animationName = "Kill_Red_";
		}
		// The 1:1 PvE kinds (PvE, raid, chase) add "E" and all other match types add "L"; for
		// example, a raid kill by the right team plays Kill_Blue_E.
		if (matchType == MatchTypes.PvE || (matchType & MatchTypes.Raid) != 0 || matchType == MatchTypes.Chase) {
			animationName += "E";
		} else {
			animationName += "L";
		}

		Animator anim = GetComponent<Animator>();
		anim.Play( animationName );
	}


	/// <summary>
	/// Returns null when the pool gives no object. If the spawned object lacks the component, one
	/// is added and Spawned is called on it; an object that already has the component is returned
	/// as it is.
	/// </summary>
	public static KillNotifyPanel Create(GameObject prefab)
	{
		var newNotifyPanelObject = PrefabPoolingSingletonComponent.Instance.Spawn(prefab, GameObjectLifecycle.Scene);
		if (newNotifyPanelObject == null) {
			return null;
		}
		
		var newKillNotifyPanel = newNotifyPanelObject.GetComponent<KillNotifyPanel>();
		if (newKillNotifyPanel == null) {
			newKillNotifyPanel = newNotifyPanelObject.AddComponent<KillNotifyPanel>();
			newKillNotifyPanel.Spawned();
		}
		return newKillNotifyPanel;
	}

	/// <summary>
	/// Passes on whether the pool's Despawn succeeded for this instance.
	/// </summary>
	public static bool Release(GameObject instance)
	{
		if (PrefabPoolingSingletonComponent.Instance.Despawn(instance)) {
			return true;
		}
		return false;
	}
}
