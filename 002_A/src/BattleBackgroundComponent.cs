/*
 * Spawns the battle background through the prefab pool and plays animations on its children on
 * request. Initialize loads the background prefab and its lighting setting prefab, spawns the
 * background and applies its lighting. When the background has no BackgroundSetting of its own, a
 * spawned setting object is attached first. The loaded prefabs stay in fields so
 * DestroyPooledBackground can drop their pools, while DespawnPooledBackground returns the spawned
 * object. Animation requests arrive as messages subscribed for this component's lifetime.
 */
using System;
using UnityEngine;

/// 배경 컴포넌트.
public class BattleBackgroundComponent : MonoBehaviour
{
    GameObject prefab;
    GameObject settingPrefab;

    /// 배경 객체.
    GameObject bgObject;

    public GameObject BackgroundObject
    {
        get { return bgObject; }
    }

    /// 배경 프리팹 경로.
    [HideInInspector()]
    string backgroundId = null;

    void Awake()
    {
        // Paired with the detach in OnDestroy so the messaging system stops calling this handler
        // once the component is gone.
        MessagingSystem.Instance.AttachListener(typeof(BackgroundPlayAnimationMessage), HandleBackgroundPlayAnimationMessage);
    }

    void OnDestroy()
    {
        MessagingSystem.Instance.DetachListener(typeof(BackgroundPlayAnimationMessage), HandleBackgroundPlayAnimationMessage);
    }

    bool HandleBackgroundPlayAnimationMessage(BaseMessage msg)
    {
        // Returns false without acting when the message is of another type, no background exists,
        // the named child is missing or it lacks an Animator; true only once the clip was started.
        if (msg is BackgroundPlayAnimationMessage)
        {
            if (bgObject == null)
            {
                return false;
            }

            // 자식 오브젝트 찾기
            var targetObject = bgObject.transform.FindChild(((BackgroundPlayAnimationMessage)msg).ObjectName);
            if (targetObject == null)
            {
                return false;
            }

            Animator animator = targetObject.GetComponent<Animator>();
            if (animator == null)
            {
                DebugTools.Log("No target object Animator");
                return false;
            }

            // 애니메이션 재생 시작
            animator.Play(((BackgroundPlayAnimationMessage)msg).AnimName);
            return true;
        }

        return false;
    }

    public void Initialize(SceneBattle _parent, VALMEBEX.GameLogic.Data.MatchSetting matchSetting, bool bPooling = false)
    {
        backgroundId = _parent.GetBackgroundId();
        // bPooling selects the Game lifecycle for the spawn instead of Scene.
        bgObject = CreateBackground(_parent.GetBackgroundId(), bPooling ? GameObjectLifecycle.Game : GameObjectLifecycle.Scene);
    }

    /// @brief 전투 전 필살기 연출 씬을 위한 초기화
    public void InitializeSkillPreset(SceneBattle _parent)
    {
        // Skips the reload when the same background id is already set.
        if(!String.IsNullOrEmpty(backgroundId) && backgroundId == _parent.GetBackgroundId())
        {
            return;
        }
        backgroundId = _parent.GetBackgroundId();
        BackgroundResourceData.SetBackgroundByMapId(backgroundId, true);
    }

    public void DespawnPooledBackground()
    {
        PrefabPoolingSingletonComponent.Instance.Despawn(bgObject);
    }

    /// @brief 배경 풀링을 위해 임시로 생성시키고 해당 배경 프리팹을 key로 갖는 풀을 관리하는 매니저에서 Remove시킴
    public void DestroyPooledBackground()
    {
        if (prefab != null)
        {
            PrefabPoolingSingletonComponent.Instance.Remove(prefab);
        }
        if (settingPrefab != null)
        {
            PrefabPoolingSingletonComponent.Instance.Remove(settingPrefab);
        }
    }

    /// @brief 배경을 실제로 생성하는 부분.
    /// CreateBackgroundUsingPrefab(GameObject, GameObjectLifecycle)과 다른점은 파라미터로 경로를 전달한다는 점이다.
    /// @param backgroundId CSV와 연동되어있는 배경 식별자
    /// @return 생성된 배경 오브젝트.
    GameObject CreateBackground(string backgroundId, GameObjectLifecycle lifeCycle)
    {
        var resourceItem = BackgroundResourceData.Instance.GetBackgroundResourceItem(backgroundId);
        if (resourceItem == null)
        {
            // When the id has no resource entry nothing is spawned, and the prefab fields keep
            // their earlier values.
            return null;
        }

        prefab = ResourceWrapper.Load<GameObject>(resourceItem.GetResourcePath());
        settingPrefab = ResourceWrapper.Load<GameObject>(resourceItem.GetSettingResourcePath());

        var newBG = PrefabPoolingSingletonComponent.Instance.Spawn(prefab, lifeCycle);

        if (newBG != null)
        {
            newBG.name = "[bg]" + resourceItem.backgroundName;

            var val = newBG.GetComponentInChildren<Background.Lighting.BackgroundSetting>();

            // A setting object is spawned only when the background has no BackgroundSetting in its
            // children; it is named after the map id, pointed at the background and parented under
            // it.
            if (val == null)
            {
                var setting = PrefabPoolingSingletonComponent.Instance.Spawn(settingPrefab, lifeCycle);
                if(setting != null)
                {
                    setting.name = resourceItem.GetMapId();
                    val = setting.GetComponent<Background.Lighting.BackgroundSetting>();

                    if (val != null)
                    {
                        val.BackgroundTarget = newBG;
                        val.backgroundTargetName = newBG.name;
                    }

                    setting.transform.SetParent(newBG.transform);
                }
            }

            if (val != null)
            {
                val.ApplyTo(newBG);
            }
        }

        return newBG;
    }
}
