/*
 * Floating debug label that follows one CombatActor on screen. Update finds the battle camera, the
 * actor's outline component and, for a HeroActor, its main renderer, each only once. It then
 * builds text with the actor's local x and z, its current animation name, the outline width read
 * from the renderer's property block and its distance to the camera. OnGUI draws that text at the
 * actor's screen position.
 */
using UnityEngine;
using EffectSystem.CameraSystem;
using Object = UnityEngine.Object;

public class DebugHeroInfo : MonoBehaviour
{
    /// <summary>
    /// Set from outside; while it is null, the label reads "No actor" and OnGUI draws nothing.
    /// </summary>
    public CombatActor actor;
    
    private string label;
    private Camera cam;
    private Rect guiPosition = new Rect(0, 0, 400, 20);
    
    private Renderer r;
    private MaterialPropertyBlock mpb;
    private HeroActorOutline outline;
    private float outlineWidth;
    
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (cam == null)
        {
            CameraHolder ch = FindObjectOfType(typeof(CameraHolder)) as CameraHolder;

            if (ch != null)
            {
                cam = ch.mainCamera;
            }
        }

        if (actor != null)
        {
            if (outline == null)
            {
                outline = actor.gameObject.GetComponent<HeroActorOutline>();
            }

            if (outline != null)
            {
                if (mpb == null)
                {
                    mpb = new MaterialPropertyBlock();
                }

                if (r == null)
                {
                    HeroActor ha = actor as HeroActor;
                    if (ha != null)
                    {
                        Renderer[] rs = actor.gameObject.GetComponentsInChildren<Renderer>();
                        foreach (Renderer rr in rs)
                        {
                            // Takes the first child renderer whose name starts with the hero's
                            // BaseActorName as the one that holds the outline width.
                            if (rr.name.StartsWith(ha.BaseActorName))
                            {
                                r = rr;
                                break;
                            }
                        }
                    }
                }
                
                if (r != null)
                {
                    r.GetPropertyBlock(mpb);
                    // Keeps its last value, 0 at start, when no outline component or matching
                    // renderer is found.
                    outlineWidth = mpb.GetFloat("_OutLine_Width");
                }
            }

            // The distance is 0 when there is no camera; a distance of 7.2 prints as d07.2.
            float d = (cam != null) ? Vector3.Distance(cam.transform.position, actor.transform.position) : 0f;
            label = string.Format("({0:0.000},{1:0.000} {2} o{3:0.000} d{4:00.0})",
                                  actor.PositionLayer.localPosition.x,
                                  actor.PositionLayer.localPosition.z,
                                  actor.CurrentAnimationName, outlineWidth, d);

            if (cam != null)
            {
                Vector3 pos = cam.WorldToScreenPoint(actor.gameObject.transform.position);
                guiPosition.x = pos.x;
                // Screen points count y from the bottom and GUI counts it from the top, so y is
                // flipped: with a height of 1080, a point at 300 draws at 780.
                guiPosition.y = Screen.height - pos.y;
            }
        }
        else
        {
            label = "No actor";
        }
    }

    void OnGUI()
    {
        if (actor == null)
        {
            return;
        }
        
        GUI.contentColor = Color.white;
        GUI.backgroundColor = Color.gray;
        GUI.Label(guiPosition, label, GUI.skin.box);
    }
}
