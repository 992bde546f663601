/*
 * Draws a ground marker under an actor and keeps it attached there every frame. Create builds a
 * prefab path from boss status, team side and size, instantiates it and adds this component. It
 * then finds the border and body child objects and runs Update once, so the marker is placed
 * straight away. Update reparents the marker under the actor's rotation layer and picks a local
 * offset based on whether the border is active. The Show methods toggle the two children, and
 * HideAlways overrides any request to show them.
 */
using VALMEBEX.GameLogic.Logic;
using UnityEngine;

public class HeroShadow : MonoBehaviour
{
    /// <summary>
    /// Update does nothing while this is null, and OnDestroy clears it.
    /// </summary>
    public ActorBase TargetActor { get; set; }

    public int ShadowSize { get; set; }

    public bool HideAlways 
    {
        get { return _hideAlways; }

        // Setting true hides both children at once; setting false does not show them again, a
        // later Show call is needed for that.
        set
        {
            _hideAlways = value;

            if ( _hideAlways == true )
            {
                Show(false);
            }
        } 
    }
	
	#region Unity

	/// <summary>
	/// Markers made by Create have already run this lookup, so here it only repeats it.
	/// </summary>
	void Start() 
	{
		InitBorderAndBody();
	}
	
	void Update() 
	{
	    if ( TargetActor != null )
	    {
            // The parent is reassigned only when it differs; every localPosition written below is
            // relative to this rotation layer.
            if (transform.parent != TargetActor.RotationLayer)
                transform.parent = TargetActor.RotationLayer;

	        // 내꺼는 Child로 되어 있으니 indirect로 데려와준다.
            if (border != null && border.gameObject.activeSelf == true)
            {
                // 우리가 그릴 Logic View는 일단 exact하게 맞춰주고,
                transform.localPosition = Vector3.zero;

                // Load해온 아이들의 경우 높이로 영향을 받는 UnFit Prefab을 이미 구별한 상태이니 경우에 따라 보정을 주자.
                offset.x = 0;
                // With the border visible, the marker is pushed down by the animation layer's
                // world height: an animation layer at y = 1.5 gives an offset of (0, -1.5, 0).
                offset.y = -TargetActor.AnimationLayer.position.y;
                offset.z = 0;
            }
	        else if (border == null || border.gameObject.activeSelf != true)
	        {
                // 슥 넘어온 client의 offset값이 있다면 참조해서 x, z값 설정
                offset.x = TargetActor.BipLayer.localPosition.x;
                // Without a visible border, the marker follows the BipLayer horizontally and
                // ignores its height: a BipLayer at (0.3, 2, -0.1) gives (0.3, 0, -0.1).
                offset.y = 0;
                offset.z = TargetActor.BipLayer.localPosition.z;
            }

            // The offset field is reused across frames, and both branches write all three
            // components, so no stale value carries over.
            transform.localPosition = offset;

            // 회전은 잠그자
            transform.localEulerAngles = Vector3.zero;
	    }
	}

    void OnDestroy()
    {
        TargetActor = null;
        border = null;
        body = null;
    }

    #endregion

	///////////////////////////////////////////////////////////////////////////////////////////////

    #region Function

    public static HeroShadow Create(ActorBase target, bool isBoss, TeamSide teamSide, int size)
    {
        // Placeholder 0 is the team type and 1 the size, so a non-boss on TeamSide.Right with size
        // 2 formats to EF_TeamBlue_Medium_00.
        string shadowEffectPath = "Effect/Etc/EF_{0}_{1}_00";

        string teamType;
        // Boss status is checked before team side; any side other than Right gets the TeamRed
        // prefab.
        if (isBoss == true)
        {
            teamType = "ChBoss";
        }
        else if (teamSide == TeamSide.Right)
        {
            teamType = "TeamBlue";
        }
        else
        {
            teamType = "TeamRed";
        }

        string shadowSize;
        // Only 3 and 2 map to Big and Medium; 0, 1, negative or larger values all map to Small.
        if (size == 3)
        {
            shadowSize = "Big";
        }
        else if (size == 2)
        {
            shadowSize = "Medium";
        }
        else
        {
            shadowSize = "Small";
        }

        string path = string.Format(shadowEffectPath, teamType, shadowSize);
	    var obj = Instantiate(ResourceWrapper.Load(path), Vector3.zero, Quaternion.identity) as GameObject;
        HeroShadow shadow = obj.AddComponent<HeroShadow>();
        ShaderRemapper.RemapChildrenShaders(obj.transform);
	    shadow.ShadowSize = size;
		shadow.TargetActor = target;
        // The children must be found before the Update call below, because Update branches on
        // whether the border is active.
        shadow.InitBorderAndBody();
        
	    // Calling Update directly positions the marker now instead of waiting for the next frame.
	    shadow.Update();
        return shadow;
    }



    private void InitBorderAndBody()
    {
        // A missing child leaves its field null, which ShowBorder and ShowBody skip.
        Transform found = gameObject.transform.FindChild("PS_Circle_00");
        if (found != null)
        {
            border = found.gameObject;
        }

        found = gameObject.transform.FindChild("PS_Shadow_00");
        if (found != null)
        {
            body = found.gameObject;
        }
    }

    public void ShowBorder(bool show)
    {
        if (border != null)
        {
            // HideAlways wins: ShowBorder(true) still deactivates the border while HideAlways is
            // true.
            border.SetActive(show && !HideAlways);
        }
    }

    public void ShowBody(bool show)
    {
        if (body != null)
        {
            body.SetActive(show && !HideAlways);
        }
    }

    public void Show(bool show)
    {
        ShowBorder(show);
        ShowBody(show);
    }

    /// <summary>
    /// Hide sets both children inactive without the null checks or the HideAlways test, so both
    /// children must have been found.
    /// </summary>
    public void Hide()
    {
        border.SetActive(false);
        body.SetActive(false);
    }

    #endregion

	///////////////////////////////////////////////////////////////////////////////////////////////	

	#region Private

    private GameObject border;
	private GameObject body;
    private bool _hideAlways;
    private Vector3 offset = new Vector3();

    #endregion
}
