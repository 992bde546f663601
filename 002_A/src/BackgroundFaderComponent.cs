/*
 * On Start it finds an EffectComponent in the scene and passes each material of this object's
 * Renderer to that component's BackgroundFader, under the tint property name. OnDestroy removes
 * the same materials. Nothing is registered if the renderer or the EffectComponent is missing.
 */
using UnityEngine;

public class BackgroundFaderComponent : MonoBehaviour
{
    EffectComponent effectComponent;
    Renderer rendererCache;
    [SerializeField]
    string tintColorName = "_TintColor";
    
    void Start()
    {
        // Looked up only once, so an EffectComponent created after Start is never used.
        effectComponent = FindObjectOfType<EffectComponent>();
        rendererCache = gameObject.GetComponent<Renderer>();

        if (rendererCache != null)
            Register();
    }

    void OnDestroy()
    {
        if (rendererCache != null)
            Unregister();
    }

    void Register()
    {
        if (effectComponent == null) return;
        foreach (var m in rendererCache.materials)
        {
            effectComponent.BackgroundFader.AddMaterial(m, tintColorName);
        }
    }

    void Unregister()
    {
        if (effectComponent == null) return;
        foreach (var m in rendererCache.materials)
        {
            effectComponent.BackgroundFader.RemoveMaterial(m, tintColorName);
        }
    }
}
