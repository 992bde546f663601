/*
 * Builds the visual actors of a battle: heroes, effects, projectiles, props and chain lightning.
 * Heroes come from the prefab pool, from a direct instantiate of a given prefab, or from a
 * resource load for use outside battle, and each is set up through HeroActor.BuildHeroActorLayers.
 * Effect and projectile actors are spawned from the pool, and an existing actor component on the
 * spawned object is reused before a new one is added. Prop effects are instantiated and scaled,
 * then placed by SetTransformProperty. SetTransformProperty picks one of the private InitTransform
 * methods, which share the same bone lookup and rotation rules and may attach LinkTransform or
 * RotationLock components.
 */
using System;
using System.IO;
using A;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using UnityEngine;
using Random = UnityEngine.Random;

/*
 * Actor는 {visual data + behavior data}로 이루어진다.
 * Actor를 생성하는 규칙은 {behavior data 타입 + visual data 타입}의 순서로 함수 이름을 정해주면 된다. 
 */
public static class ActorFactory
{
    /// <summary>
    /// Returns a pooled hero whose layers are built but which is not initialized, unlike the Create
    /// methods. It returns null when the skin id has no skin data or when the pool spawns nothing.
    /// Release the result with DespawnHeroActor.
    /// </summary>
    public static HeroActor SpawnHeroActor(HeroSetting setting)
    {
        if (setting == null) throw new ArgumentNullException("setting");

        var skinData = SkinClientRepository.Instance.Find(setting.SkinId);
        if (skinData != null)
        {
            // Path.Combine keeps the trailing slash, so a prefab name "Knight" gives
            // "Prefab_Hero/Knight".
            var path = Path.Combine("Prefab_Hero/", skinData.modelPrefabName);
            GameObject go = PrefabPoolingSingletonComponent.Instance.Spawn(path, GameObjectLifecycle.Scene);

            if (go != null)
            {
                // A prefab "Knight" with instance id 7 gives the name "Knight#7".
                string actorName = skinData.modelPrefabName + "#" + setting.EntityId.InstanceId; // 1.original prefab name + Instance id;
                HeroActor actor = HeroActor.BuildHeroActorLayers(go, setting.EntityId, actorName, skinData.animationTag);

                return actor;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns false and leaves the object alone when the pool does not report owning it, as with
    /// heroes made by the Create methods through Instantiate.
    /// </summary>
    public static bool DespawnHeroActor(HeroActor actor)
    {
        if (PrefabPoolingSingletonComponent.Instance.ContainsGameObject(actor.gameObject))
        {
            PrefabPoolingSingletonComponent.Instance.Despawn(actor.gameObject);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Instantiates the prefab directly, outside the pool, and builds a fresh HeroSetting and Hero2
    /// from the hero id. baseActorName takes the place where the other builders pass the skin's
    /// animation tag. The actor is always initialized on TeamSide.Left.
    /// </summary>
    public static HeroActor CreateHeroActor(GameObject prefab, int heroId, string actorName, string baseActorName)
    {
        var go = (GameObject) GameObject.Instantiate(prefab);
        HeroSetting setting = new HeroSetting(heroId);
        Battle.Hero2 hero = Battle.Hero2.FromSetting(setting);
        HeroActor actor = HeroActor.BuildHeroActorLayers(go, setting.EntityId, actorName, baseActorName);
        actor.Initialize(setting, hero, TeamSide.Left);

        return actor;
    }

    /// <summary>
    /// Same as the overload above, except that the skin is set on the setting before
    /// Hero2.FromSetting, so the hero is built with that skin.
    /// </summary>
    public static HeroActor CreateHeroActor(GameObject prefab, int heroId, int skinId, string actorName, string baseActorName)
    {
        var go = (GameObject)GameObject.Instantiate(prefab);
        HeroSetting setting = new HeroSetting(heroId);
        SkinSetting skinSetting = new SkinSetting();
        skinSetting.Id = skinId;
        setting.Skin = skinSetting;
        Battle.Hero2 hero = Battle.Hero2.FromSetting(setting);
        HeroActor actor = HeroActor.BuildHeroActorLayers(go, setting.EntityId, actorName, baseActorName);
        actor.Initialize(setting, hero, TeamSide.Left);

        return actor;
    }

    /// <summary>
    /// Loads the skin's prefab as a resource rather than from the pool and parents the new actor
    /// under trParent at zero local position and rotation. It returns null when the skin id has no
    /// skin data.
    /// </summary>
    public static HeroActor CreateActorNotForBattleScene(HeroSetting heroSetting, Battle.Hero2 hero, Transform trParent)
    {
        SkinClientCSV skinData = SkinClientRepository.Instance.Find(heroSetting.SkinId);

        if (skinData != null)
        {
            string sPath = skinData.modelPrefabName;
            var path = Path.Combine("Prefab_Hero/", sPath);

            var res = (GameObject)ResourceWrapper.Load(path, typeof(GameObject));
            var go = (GameObject) GameObject.Instantiate(res, Vector3.zero, Quaternion.identity);
            // The entity id is a fresh battle-object id rather than the setting's,
            // while the name below still uses the setting's instance id.
            EntityId entId = Battle.EntityTypeCounter.Instance.GenerateEntityId(BattleEntityType.BattleObject); //always using battle layer to avoid crash!
            string actorName = sPath + "#" + heroSetting.EntityId.InstanceId; // 1.original prefab name + Instance id;
            HeroActor actor = HeroActor.BuildHeroActorLayers(go, entId, actorName, skinData.animationTag);
            actor.transform.parent = trParent;
            actor.transform.localPosition = Vector3.zero;
            actor.transform.localRotation = Quaternion.identity;
            actor.Initialize(heroSetting, hero, TeamSide.Left);
            // This is a Unity object test, so a missing or destroyed repository falls back to a
            // scale of one.
            if (actor.EffectRepository)
            {
                actor.transform.localScale = Vector3.one * actor.EffectRepository.DefaultScale;
            }
            else
            {
                actor.transform.localScale = Vector3.one;
            }

            // The whole actor takes the parent's layer first. The shadow's layer is set
            // afterwards, so a shadow under the actor ends up on layer 10 and not on the parent's
            // layer.
            GameObjectService.SetLayerRecursively(actor.gameObject, trParent.gameObject.layer);
            actor.Shadow.ShowBorder(false);
            actor.Shadow.ShowBody(true);
            GameObjectService.SetLayerRecursively(actor.Shadow.gameObject, 10);
            return actor;
        }

        return null;
    }

    /// <summary>
    /// Each null check returns null, and so does a pool spawn that yields nothing. A pooled object
    /// may already carry a NormalEffectActor from an earlier use, so that component is reused
    /// before a new one is added.
    /// </summary>
    public static NormalEffectActor CreateNormalEffectActor(NormalEffectData data)
    {
        if (data == null) return null;
        if (data.EffectAsset == null) return null;
        if (data.EffectAsset.transform == null) return null;

        var go = PrefabPoolingSingletonComponent.Instance.SpawnWithPrefabSetting(data.EffectAsset, GameObjectLifecycle.Scene);
        if (go == null) return null;

        NormalEffectActor normalEffectAct = go.GetComponent<NormalEffectActor>();
        if (normalEffectAct == null)
        {
            normalEffectAct = go.AddComponent<NormalEffectActor>();
        }

        return normalEffectAct;
    }

    /// <summary>
    /// Follows the same steps as CreateNormalEffectActor, with a TargetEffectActor component.
    /// </summary>
    public static TargetEffectActor CreateTargetEffectActor(TargetCommonEffectData data)
    {
        if (data == null) return null;
        if (data.EffectAsset == null) return null;
        if (data.EffectAsset.transform == null) return null;

        var go = PrefabPoolingSingletonComponent.Instance.SpawnWithPrefabSetting(data.EffectAsset, GameObjectLifecycle.Scene);
        if (go == null) return null;

        TargetEffectActor normalEffectAct = go.GetComponent<TargetEffectActor>();
        if (normalEffectAct == null)
        {
            normalEffectAct = go.AddComponent<TargetEffectActor>();
        }

        return normalEffectAct;
    }

    /// <summary>
    /// The projectile's visual data is looked up on the firing hero by projectile name, and its
    /// base effect data is then spawned from the pool.
    /// </summary>
    public static ProjectileMainActor CreateProjectileMainActor(FireProjectileEffectData fireData, HeroActor sourceActor)
    {
        if (fireData == null) return null;
        if (sourceActor == null) return null;

        ProjectileVisualData projectileVData = sourceActor.FindProjectileVisualData(fireData.ProjectileName);
        return CreateProjectileMainActor(projectileVData.ProjectileBaseEffectData);
    }

    /// <summary>
    /// Spawns the projectile asset from the pool and reuses any ProjectileMainActor already on the
    /// object, adding one only when none is there.
    /// </summary>
    private static ProjectileMainActor CreateProjectileMainActor(ProjectileBaseEffectData data)
    {
        var go = PrefabPoolingSingletonComponent.Instance.SpawnWithPrefabSetting(data.ProjectileAsset, GameObjectLifecycle.Scene);
        if (go == null) return null;

        ProjectileMainActor projectileMainActor = go.GetComponent<ProjectileMainActor>();
        if (projectileMainActor == null)
        {
            projectileMainActor = go.AddComponent<ProjectileMainActor>();
        }

        return projectileMainActor;
    }

    /**
     * @brief PropActor생성E
     */
    public static PropActor CreatePropActor(PropVisualData propData, HeroActor sourceActor, Vector3 targetPosition, int skillId)
    {
        // A hero without an EffectRepository gets no prop at all.
        if (sourceActor == null || sourceActor.EffectRepository == null || propData == null)
            return null;

        // The tag, for example "Knight#7.101", is the key CreatePropEffect uses to read a
        // skill-level scale from EffectSetting.
        var go = CreatePropEffect(propData.BaseED, sourceActor, targetPosition, sourceActor.name + "." + skillId);

        if (go == null)
        {
            //해당해당 effect없을때있을예외처리
            go = new GameObject("skillName");
            go.transform.position = targetPosition;
            go.transform.rotation = sourceActor != null ? sourceActor.transform.rotation : Quaternion.identity;
        }

        var propActor = go.AddComponent<PropActor>();
        propActor.Initialize(skillId, propData, sourceActor);

        return propActor;
    }

    /// <summary>
    /// Plays specified visual data on specified position
    /// </summary>
    public static PropActor CreatePropActor(PropVisualData propData, Vector3 targetPosition, int sourceId)
    {
        // This overload has no source hero. sourceId both names the fallback object and goes to
        // Initialize where the hero overload passes the skill id.
        if (propData == null)
            return null;

        var go = CreateCardPropEffect(propData.BaseED, targetPosition);

        if (go == null)
        {
            //해당해당 effect없을때있을예외처리
            go = new GameObject("CardProp_" + sourceId);
            go.transform.position = targetPosition;
            go.transform.rotation = Quaternion.identity;
        }

        var propActor = go.AddComponent<PropActor>();
        propActor.Initialize(sourceId, propData, null);

        return propActor;
    }

    /// <summary>
    /// Makes a new, non-pooled object named "ChainLightningHit" and returns its
    /// ChainLightningActor.
    /// </summary>
    public static ChainLightningActor CreateChainLightningActor()
    {
        GameObject chainLightning = new GameObject("ChainLightningHit");
        ChainLightningActor chainLightningAct = GameObjectService.TryAddComponent<ChainLightningActor>(chainLightning);
        return chainLightningAct;
    }

    /**
     * 카드 Visual Data 있을플레이 시키기
     */
    private static GameObject CreateCardPropEffect(PropBaseEffectData baseED, Vector3 targetPosition)
    {
        // Unlike the pooled effects, props are instantiated directly.
        if (baseED == null) return null;

        GameObject propGameObj = (GameObject)GameObject.Instantiate(baseED.EffectAsset); 

        //SCALE
        if (baseED.IsScalable)
        {
            // Fixed at 1 here, so only CustomScale shapes the result. With CustomScale (2,3,2), a
            // particle start size of 0.5 becomes 1.5 and the object's scale becomes (1,1,1) and
            // then (2,3,2) on the next step.
            float scale = 1.0f;

            //have to calculate since it is a scalable prop
            var pss = propGameObj.GetComponentsInChildren<ParticleSystem>();
            foreach (var p in pss)
            {
                p.startSize *= (scale * baseED.CustomScale.y);
            }

            propGameObj.transform.localScale = new Vector3(scale, 1.0f, scale);
            
        }

        {
            // Applied whether or not the prop is scalable. For a prop that is not scalable, the
            // instance's own local scale is multiplied component by component.
            propGameObj.transform.localScale = GetScaledValue(propGameObj.transform.localScale, baseED.CustomScale);
        }

        //Set transform property
        {
            // The dummy is a throwaway target actor at the target position, because
            // SetTransformProperty places effects relative to actors. Here it is passed as both
            // source and target.
            var dummy = new GameObject("dummy");
            dummy.transform.position = targetPosition;
            
            var dummyActor = dummy.AddComponent<ActorBase>();
            // boneName is empty, not "Root", so the InitTransform methods first try a bone lookup
            // by that name under the dummy.
            SetTransformProperty(baseED, propGameObj.transform, dummyActor, dummyActor, baseED.Offset, baseED.RotationDegree, string.Empty);

            dummy.SetActive(false); // to prevent from being destroyied (inside, there is a code which destroy things if it's at 'world' position).

            // The dummy is removed once the effect transform has been set up. Links or parents
            // made to it would not outlive it.
            GameObject.DestroyObject(dummy);
        }
        
        ShaderRemapper.RemapChildrenShaders(propGameObj.transform); //remap alphablend to addictive

        return propGameObj;
    }


    /**
     * PropActor있을플레이 시키기
     * 
     * 
     */
    private static GameObject CreatePropEffect(TargetCommonEffectData targetHitData, HeroActor sourceActor,
        Vector3 targetPos, string skillTag)
    {
        // Returns null only when there is no effect data. The prop object is instantiated directly
        // and not taken from the pool.
        if (targetHitData == null) return null;

        GameObject propGameObj = (GameObject) GameObject.Instantiate(targetHitData.EffectAsset);

        //SCALE
        if (targetHitData.IsScalable)
        {
            // Only when ScalableBySkillLevel is set is the scale read from EffectSetting under the
            // skill tag, with 1.0 as the default. For a scale of 1.5 and CustomScale.y of 2,
            // particle start sizes are multiplied by 3 and the local scale becomes (1.5,1,1.5)
            // before CustomScale is applied.
            float scale = targetHitData.ScalableBySkillLevel
                ? EffectSetting.Instance.Get<float>(skillTag, EffectSettingTypes.scale, 1.0f)
                : 1.0f;

            //have to calculate since it is a scalable prop
            var pss = propGameObj.GetComponentsInChildren<ParticleSystem>();
            foreach (var p in pss)
            {
                p.startSize *= (scale * targetHitData.CustomScale.y);
            }

            propGameObj.transform.localScale = new Vector3(scale, 1.0f, scale);
        }

        {
            propGameObj.transform.localScale = GetScaledValue(propGameObj.transform.localScale, targetHitData.CustomScale);
        }
        
        //Set transform property
        {
            var dummy = new GameObject("dummy");
            dummy.transform.position = targetPos;
            // The dummy takes the hero's facing, preferring the rotation layer, so that rotation
            // types relying on the target's rotation use the hero's direction at the target point.
            if (sourceActor.RotationLayer != null)
            {
                dummy.transform.rotation = sourceActor.RotationLayer.rotation;
            }
            else
            {
                // 예외처리
                dummy.transform.rotation = sourceActor.transform.rotation;
            }

            var dummyActor = dummy.AddComponent<ActorBase>();
            // The real hero is passed as the source, so the source rotation type reads the hero's
            // rotation layer, while position and bone lookup use the dummy.
            SetTransformProperty(targetHitData, propGameObj.transform, sourceActor, dummyActor, targetHitData.Offset, targetHitData.RotationDegree, string.Empty);

            dummy.SetActive(false); // to prevent from being destroyied (inside, there is a code which destroy things if it's at 'world' position).

            GameObject.DestroyObject(dummy);
        }

        ShaderRemapper.RemapChildrenShaders(propGameObj.transform); //remap alphablend to addictive

        return propGameObj;
    }

    /** Transform can be one of 7 types.<p>
     * 0 : WORLD , 1: LOCAL , 2: WORLD_LINK , 3: WORLD_LOCALPOS , 4: WORLD_LOCALPOS_LINK , 5: WORLD_STATIC , 6: CUSTOM<p>
     * <p>
     *  A short explanation about each type :<p>
     *  WORLD : Attached to the world's coordinate. it won't move unless it's moved by an external force<p>
     *  LOCAL : Attaches the effect to the effect slot. The rotation is kept regardless of the weapon's rotation<p>
     *  WORLD_LINK : Acts like WORLD, but it follows the target's location.<p>
     *  WORLD_LOCALPOS : Acts like WORLD, but converts effect's offset from local coordinate to world coordinate.<p>
     *  WORLD_LOCALPOS_LINK : Acts like WORLD_LINK, but converts effect's offset from local coordinate to world coordinate<p>
     *  WORLD_STATIC : The effect subtract the position of the character who fired it. Most useful on following effect (wings etc.), and it won't follow until the target moves OR effect is instantiated while the target is moving<p>
     *  CUSTOM : Mixes the other types to form custom settings
     */
    public static void SetTransformProperty(TransformEffectData data, Transform effectTransform,
        ActorBase sourceActor, ActorBase targetActor, Vector3 offset, Vector3 rotationDegree, string boneName)
    {
        // Any transform type not listed falls to the default branch, which leaves the effect
        // transform unchanged.
        switch (data.TransformType)
        {
            case EffectTransformTypes.world:
                InitTransformWorld(data, effectTransform, sourceActor, targetActor, offset, rotationDegree, boneName);
                break;
            case EffectTransformTypes.local:
                InitTransformLocal(data, effectTransform, targetActor, offset, rotationDegree, boneName);
                break;
            case EffectTransformTypes.worldLink:
                InitTransformWorldLink(data, effectTransform, sourceActor, targetActor, offset, rotationDegree, boneName);
                break;
            case EffectTransformTypes.worldLocalPos:
                InitTransformWorldLocalPos(data, effectTransform, sourceActor, targetActor, offset, rotationDegree, boneName);
                break;
            case EffectTransformTypes.worldLocalPosLink:
                InitTransformWorldLocalPosLink(data, effectTransform, sourceActor, targetActor, offset, rotationDegree, boneName);
                break;
            case EffectTransformTypes.worldStatic:
                InitTransformWorldStatic(data, effectTransform, sourceActor, targetActor, offset, rotationDegree, boneName);
                break;
            case EffectTransformTypes.custom:
                InitTransformCustom(data, effectTransform, sourceActor, targetActor, offset, rotationDegree, boneName);
                break;
            default:
                break;
        }
    }


    /**
     * outdated(under 2.2.8.1) Code.
     * Shoots from WORLD space using source actor's rotation and offset.
     */
    private static void InitTransformWorld(TransformEffectData data, Transform effectTransform, ActorBase sourceActor, 
        ActorBase targetActor, Vector3 offset, Vector3 rotationDegree, string boneName)
    {
        // "Root", or a bone that is not found, falls back to the target's animation layer for
        // position and its rotation layer for rotation. A bone that is found serves as both.
        Transform targetT = boneName == "Root" ? null : EffectService.FindTransformByName(targetActor.gameObject.transform, boneName);
        Transform myT = null;

        if (targetT == null)
        {
            targetT = targetActor.AnimationLayer;
            myT = targetActor.RotationLayer;
        }
        else
        {
            myT = targetT;
        }

        // When StartRotateFromOwner is false, the type is forced to none, which zeroes the
        // configured rotation. The local type adds the reference rotation: (0,30,0) plus (0,90,0)
        // gives (0,120,0). The source type sets a world rotation from the source's rotation layer,
        // and every other case sets the local rotation.
        TransformTypes rotateType = data.StartRotateFromOwner ? data.RotateType : TransformTypes.none;
        switch (rotateType)
        {
            case TransformTypes.none:
                rotationDegree = Vector3.zero;
                break;
            case TransformTypes.local:
                rotationDegree = rotationDegree + myT.localEulerAngles;
                break;
        }

        if (rotateType == TransformTypes.source)
        {
            effectTransform.rotation = Quaternion.Euler(rotationDegree + sourceActor.RotationLayer.localEulerAngles);
        }
        else
        {
            effectTransform.localRotation = Quaternion.Euler(rotationDegree);
        }

        // The effect is not parented here, so for an unparented instance this local position
        // equals the world position of the bone plus the raw offset.
        effectTransform.localPosition = targetT.position + offset;
    }

    private static void InitTransformLocal(TransformEffectData data, Transform effectTransform, ActorBase targetActor,
        Vector3 offset, Vector3 rotationDegree, string boneName)
    {
        // Uses the same bone lookup and fallback as the world type. No source actor is needed,
        // because the rotation is always the configured one relative to the new parent.
        Transform targetT = boneName == "Root" ? null : EffectService.FindTransformByName(targetActor.gameObject.transform, boneName);
        Transform myT = null;

        if (targetT == null)
        {
            targetT = targetActor.AnimationLayer;
            myT = targetActor.RotationLayer;
        }
        else
        {
            myT = targetT;
        }

        EffectService.SetParentTransform(targetT, effectTransform);
        effectTransform.localRotation = Quaternion.Euler(rotationDegree);
        // The offset is added to whatever local position is left after reparenting, not assigned.
        effectTransform.localPosition += offset;

        //Rotation ban?
        if (data.UseRotationLock)
        {
            // Locks against the target's rotation layer even when a bone was chosen as the parent.
            AddRotationLock(effectTransform.gameObject, targetActor.RotationLayer);
        }
    }

    /**
     * Initializes which is kind of a subclass of world located attack
     */
    private static void InitTransformWorldLink(TransformEffectData data, Transform effectTransform, ActorBase sourceActor,
        ActorBase targetActor, Vector3 offset, Vector3 rotationDegree, string boneName)
    {
        Transform targetT = boneName == "Root" ? null : EffectService.FindTransformByName(targetActor.gameObject.transform, boneName);
        Transform myT = null;

        if (targetT == null)
        {
            targetT = targetActor.AnimationLayer;
            myT = targetActor.RotationLayer;
        }
        else
        {
            myT = targetT;
        }

        TransformTypes rotateType = data.StartRotateFromOwner ? data.RotateType : TransformTypes.none;
        switch (rotateType)
        {
            case TransformTypes.none:
                rotationDegree = Vector3.zero;
                break;
            case TransformTypes.local:
                rotationDegree = rotationDegree + myT.localEulerAngles;
                break;
        }

        if (rotateType == TransformTypes.source)
        {
            effectTransform.rotation = Quaternion.Euler(rotationDegree + sourceActor.RotationLayer.localEulerAngles);
        }
        else
        {
            effectTransform.localRotation = Quaternion.Euler(rotationDegree);
        }

        // The raw world offset goes to LinkTransform, which keeps the effect following the bone or
        // animation layer.
        AddEffectLink(effectTransform.gameObject, targetT.gameObject, offset);

    }

    /**
     * Expected to be used with weapon effect to fit into desired positing after applying offsets
     * Takes into account of PREVIOUS transformlayer's moved coordinates
     */
    private static void InitTransformWorldLocalPos(TransformEffectData data, Transform effectTransform, 
        ActorBase sourceActor, ActorBase targetActor, Vector3 offset, Vector3 rotationDegree, string boneName)
    {
        Transform targetT = boneName == "Root" ? null : EffectService.FindTransformByName(targetActor.gameObject.transform, boneName);
        Transform myT = null;

        if (targetT == null)
        {
            targetT = targetActor.AnimationLayer;
            myT = targetActor.RotationLayer;
        }
        else
        {
            myT = targetT;
        }

        TransformTypes rotateType = data.StartRotateFromOwner ? data.RotateType : TransformTypes.none;
        switch (rotateType)
        {
            case TransformTypes.none:
                rotationDegree = Vector3.zero;
                break;
            case TransformTypes.local:
                rotationDegree = rotationDegree + myT.localEulerAngles;
                break;
        }

        if (rotateType == TransformTypes.source)
        {
            effectTransform.rotation = Quaternion.Euler(rotationDegree + sourceActor.RotationLayer.localEulerAngles);
        }
        else
        {
            effectTransform.localRotation = Quaternion.Euler(rotationDegree);
        }

        // The effect's current position is folded into the offset and treated as a point in the
        // target's local space. With the effect at the origin, an offset of (0,1,2) and an
        // unrotated, unscaled bone at (5,0,0), the effect lands at (5,1,2).
        offset = (effectTransform.position + offset); // translate world offset to local offset
        effectTransform.position = targetT.TransformPoint(offset);
    }

    /**
     * Expected to be used with weapon effect to fit into desired positing after applying offsets
     * Takes into account of PREVIOUS transformlayer's moved coordinates with link between hero object
     */
    private static void InitTransformWorldLocalPosLink(TransformEffectData data, Transform effectTransform, ActorBase sourceActor,
        ActorBase targetActor, Vector3 offset, Vector3 rotationDegree, string boneName)
    {
        Transform targetT = boneName == "Root" ? null : EffectService.FindTransformByName(targetActor.gameObject.transform, boneName);
        Transform myT = null;

        if (targetT == null)
        {
            targetT = targetActor.AnimationLayer;
            myT = targetActor.RotationLayer;
        }
        else
        {
            myT = targetT;
        }

        TransformTypes rotateType = data.StartRotateFromOwner ? data.RotateType : TransformTypes.none;
        switch (rotateType)
        {
            case TransformTypes.none:
                rotationDegree = Vector3.zero;
                break;
            case TransformTypes.local:
                rotationDegree = rotationDegree + myT.localEulerAngles;
                break;
        }

        if (rotateType == TransformTypes.source)
        {
            effectTransform.rotation = Quaternion.Euler(rotationDegree + sourceActor.RotationLayer.localEulerAngles);
        }
        else
        {
            effectTransform.localRotation = Quaternion.Euler(rotationDegree);
        }

      // TransformDirection applies only the target's rotation, with no translation or scale. With
      // a bone turned 90 degrees about y, (0,0,1) becomes (1,0,0). The rotated vector becomes the
      // link offset.
      offset = targetT.TransformDirection(effectTransform.position + offset); // translate world offset to local offset
        AddEffectLink(effectTransform.gameObject, targetT.gameObject, offset);

    }

    /// <summary>
    /// Positions from data.Offset and ignores the offset argument and both actors. Nothing is
    /// parented or linked, so the values act as world values only for an unparented effect.
    /// </summary>
    private static void InitTransformWorldStatic(TransformEffectData data, Transform effectTransform,  
        ActorBase sourceActor, ActorBase targetActor, Vector3 offset, Vector3 rotationDegree, string boneName)
    {
        var position = data.Offset;

        effectTransform.localPosition = position;
        effectTransform.localRotation = Quaternion.Euler(rotationDegree);
    }

    private static void InitTransformCustom(TransformEffectData data, Transform effectTransform, ActorBase sourceActor, ActorBase targetActor, Vector3 offset, Vector3 rotationDegree, string boneName)
    {
        var targetBone = (boneName == "Root")? null : EffectService.FindTransformByName(targetActor.gameObject.transform, boneName);
        Transform targetTransform = null;
        Transform myTransform = null;

        if (targetBone == null)
        {
            targetTransform = targetActor.AnimationLayer;
            myTransform = targetActor.RotationLayer;
        }
        else
        {
            targetTransform = targetBone;
            myTransform = targetBone;
        }
        
        // The flags are checked in order: world static wins over child, and child wins over the
        // free placement below.
        if(data.IsWorldStatic)
        {
            effectTransform.localPosition = data.Offset;
            effectTransform.localRotation = Quaternion.Euler(rotationDegree);
        }
        else if(data.IsChild)
        {
            EffectService.SetParentTransform(targetTransform, effectTransform);
            effectTransform.localRotation = Quaternion.Euler(rotationDegree);
            effectTransform.localPosition += offset;

            //Rotation ban?
            if (data.UseRotationLock)
            {
                AddRotationLock(effectTransform.gameObject, targetActor.RotationLayer);
            }
        }
        else
        {
            // RotationBase plays the same part as RotateType in the other types, but the custom
            // type has no StartRotateFromOwner gate.
            switch (data.RotationBase)
            {
                case TransformTypes.none:
                    rotationDegree = Vector3.zero;
                    break;
                case TransformTypes.local:
                    rotationDegree = rotationDegree + myTransform.localEulerAngles;
                    break;
            }

            if (data.RotationBase == TransformTypes.source)
            {
                effectTransform.rotation = Quaternion.Euler(rotationDegree + sourceActor.RotationLayer.localEulerAngles);
            }
            else
            {
                effectTransform.localRotation = Quaternion.Euler(rotationDegree);
            }

            // An OffsetBase of none drops the offset. Local rotates the effect position plus the
            // offset by the target's rotation, as in the local-position link type. Any other base
            // keeps the raw offset.
            switch(data.OffsetBase)
            {
                case TransformTypes.none:
                    offset = Vector3.zero;
                    break;
                case TransformTypes.local:
                    offset = targetTransform.TransformDirection(effectTransform.position  + offset);
                    break;
            }

            // A linked effect follows the target through LinkTransform. An unlinked one is placed
            // once at the target's world position plus the offset.
            if (data.IsLinked)
            {
                AddEffectLink(effectTransform.gameObject, targetTransform.gameObject, offset);
            }
            else
            {
                effectTransform.localPosition = targetTransform.position + offset;
            }

        }

    }


    /// <summary>
    /// Each component is drawn with Unity's float Random.Range, between the first vector's value
    /// and the second's.
    /// </summary>
    public static Vector3 GetRandomRotationDegree(Vector3 _rotationDegree, Vector3 _rotationDegreeVariation)
    {
        return new Vector3(Random.Range(_rotationDegree.x, _rotationDegreeVariation.x),
            Random.Range(_rotationDegree.y, _rotationDegreeVariation.y),
            Random.Range(_rotationDegree.z, _rotationDegreeVariation.z));
    }

    /// <summary>
    /// Uses the same per-component draw as GetRandomRotationDegree.
    /// </summary>
    public static Vector3 GetRandomOffset(Vector3 _offset, Vector3 _offsetVariation)
    {
        return new Vector3(Random.Range(_offset.x, _offsetVariation.x),
            Random.Range(_offset.y, _offsetVariation.y),
            Random.Range(_offset.z, _offsetVariation.z));
    }

    /// <summary>
    /// Multiplies the two vectors component by component: (1,2,3) and (2,2,0.5) give (2,4,1.5).
    /// </summary>
    public static Vector3 GetScaledValue(Vector3 s, Vector3 customScale)
    {
        return new Vector3(s.x * customScale.x, s.y * customScale.y, s.z * customScale.z);
    }

    /// <summary>
    /// Link the effect to the specified game object. Copies relative position to local position of actor if ispositionlink is true (and some other stuffs?)
    /// Position link is used to follow object's position & keep the position to the relative degree.
    /// </summary>
    /// <param name="effect">Effect game object to link</param>
    /// <param name="actorObject">Target game object for effect to link to</param>
    private static void AddEffectLink(GameObject effect, GameObject actorObject, Vector3 offset)
    {
        // Pooled effects can keep a LinkTransform from an earlier use, so an existing one is
        // reinitialized and not duplicated.
        LinkTransform linker = effect.GetComponent<LinkTransform>();
        if (linker == null)
        {
            linker = effect.AddComponent<LinkTransform>();
        }

        linker.Init(actorObject.transform, offset);
        linker.Update(); // to sync initial position
    }

    private static void AddRotationLock(GameObject effect, Transform target)
    {
        // An existing RotationLock is reused in the same way. The lock records the target and its
        // current local Euler angles.
        RotationLock rotLocker = effect.GetComponent<RotationLock>();
        if (rotLocker == null)
        {
            rotLocker = effect.AddComponent<RotationLock>();
        }

        rotLocker.SetRotation(target.transform, target.localEulerAngles);
    }
}
