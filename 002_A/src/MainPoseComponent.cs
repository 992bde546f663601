/*
 * Plays a hero's main-screen idle pose. The stand animation is the base, and after a wait the
 * action animation plays once with the stand queued after it. InitWithActor, called from Start,
 * picks the pose data, starts the stand animation, measures both clips and sets the first wait.
 * Update counts that wait down and repeats the action while the pose auto-plays. PlayMainAction
 * plays the same pair on a touch, with a different sound every TouchTimeForSound touches.
 */
using UnityEngine;


public class MainPoseComponent : MonoBehaviour {
    //----------------------------------------------------------------------
    // ?µÎ•ò
    //----------------------------------------------------------------------

    // 메인 준비 자세의 데이터.
    public HeroMainPoseData MainPose;

    // 영웅 유닛.
    HeroActor actorCache;
    /// <summary>
    /// Lazily caches the HeroActor on the same GameObject and looks it up again while the cache is
    /// null.
    /// </summary>
    public HeroActor Actor {
        get {
            if ( actorCache==null ) {
                actorCache = this.gameObject.GetComponent<HeroActor>();
            }
            return actorCache;
        }
    }

    // 대기 모션의 시간.
    float standAnimTime = 0.0f;
    // 액션 모션의 시간.
    float actionAnimTime = 0.0f;

    // 자동 재생하기까지 기다려야 하는 시간. 초기화하면 자동 재생을 하지 않음.
    float waitStandTime = 5f;
    //----------------------------------------------------------------------
    // 기본 
    //----------------------------------------------------------------------
    void Start()
    {
        InitWithActor();
    }

    void Update()
    {
        // Auto-play needs an actor and pose data that is valid and has AutoPlay on; otherwise the
        // timer doesn't run.
        if ( Actor==null 
            || MainPose==null
            || MainPose.IsValid==false 
            || MainPose.AutoPlay==false ) {
            return;
        }
        // 타이머 감소.
        waitStandTime -= Time.deltaTime;
        if ( waitStandTime>0 ) {
            return;
        }

        Actor.PlayAnimation(MainPose.MainActionAnimationName);
        Actor.PlayQueuedAnimation(MainPose.MainStandAnimationName);
        // Example: action 2 s, stand 1.5 s and NextInterval 3 give 2 + 4.5 = 6.5 s until the next
        // action, which is the action plus three stand loops.
        waitStandTime = actionAnimTime+(standAnimTime*MainPose.NextInterval);
    }


    void OnDestroy()
    {
        actorCache = null;
    }

    //----------------------------------------------------------------------
    // 클릭해서 터치 재생. 
    //----------------------------------------------------------------------
    int touchTime = 0;
    public void PlayMainAction()
    {

        // Touch playback ignores IsValid and AutoPlay; only an actor and pose data are required.
        if ( Actor!=null && MainPose!=null ) {
            Actor.PlayAnimation(MainPose.MainActionAnimationName);
            Actor.PlayQueuedAnimation(MainPose.MainStandAnimationName);
            // 사운드 출력.
            if ( MainPose!=null 
                && MainPose.TouchTimeForSound>0
                && ((++touchTime) >= MainPose.TouchTimeForSound) ) {
                touchTime = 0;
                SoundEffectManager.Instance.PlayClipAtPoint(
                    MainPose.MultiTouchSoundName,
                    0.0f , // delay
                    1.0f , // volume
                    1.0f , // pitch
                    false , // loop
                    true,  // is 2d sound
                    false//is bgm
                );
            }else{
                SoundEffectManager.Instance.PlayClipAtPoint(
                    MainPose.TouchSoundName ,
                    0.0f , // delay
                    1.0f , // volume
                    1.0f , // pitch
                    false , // loop
                    true,  // is 2d sound
                    false//is bgm
                );
            }
        }
    }


    // 생성된 유닛에서 초기화.
    public void InitWithActor()
    {
        if ( Actor==null ) {
            return;
        }
        // 이펙트 모션이 없을 경우.
        var effectMotion = this.Actor.EffectRepository;
        if ( effectMotion == null) {
            return;
        }

        // Falls back to the common hero pose when the actor has no pose of its own, inherits its
        // parent's pose, or has an invalid one.
        if(effectMotion.MainPose == null  || 
			effectMotion.MainPose.InheritParent == true || 
			effectMotion.MainPose.IsValid == false ) {
            MainPose = VisualDataManager.HeroCommonEffectData.MainPose;
        }else{
            MainPose = effectMotion.MainPose;
        }
        // Without both animation names nothing is played, and the clip times stay at 0.
        if ( MainPose == null || 
            string.IsNullOrEmpty( MainPose.MainActionAnimationName ) || 
            string.IsNullOrEmpty( MainPose.MainStandAnimationName )) {
            return;
        }
        Actor.PlayAnimationForce(MainPose.MainStandAnimationName);

        standAnimTime = GetAnimationTime(this.Actor , MainPose.MainStandAnimationName);
        actionAnimTime = GetAnimationTime(this.Actor , MainPose.MainActionAnimationName);

        // Example: a stand clip of 1.5 s with StartInterval 2 waits 3 s before the first action.
        waitStandTime = standAnimTime * MainPose.StartInterval;
    }

    /// <summary>
    /// Returns the length of the first clip that matches the name. It returns 1.0 s when the
    /// Animation component is missing or no clip matches.
    /// </summary>
    static float GetAnimationTime(HeroActor actor , string animationName)
    {
        var animation = actor.AnimationLayer.gameObject.GetComponent<Animation>();

        if ( animation==null) {
            return 1.0f;
        }
        // @ 기호는 접미사 생략인데 제대로 구현하지 않음.
        if ( animationName.IndexOf("@")>=0 ) {
            foreach(AnimationState animState in animation) {
                if ( animState.name == animationName ) {
                    return animState.length;
                }
            }
        } else {
            foreach(AnimationState animState in animation) {
                // Without "@" the name matches as a suffix, so "Stand" matches a clip named
                // "Hero@Stand".
                if ( animState.name.EndsWith(animationName) ) {
                    return animState.length;
                }
            }
        }

        return 1.0f;
    }
}
