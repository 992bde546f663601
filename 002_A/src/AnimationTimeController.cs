using UnityEngine;

/// <summary>
/// Holds an animator's current state at the time a drag asks for (TargetNormalizedTime) and plays
/// the sound once when the drag passes SoundPlayThreshold; DragEnd lets the animation run on.
/// </summary>
public class AnimationTimeController : MonoBehaviour
{
    public Animator Anim;
    public bool PlaySound;
    public string SoundFileName;
    public float SoundPlayThreshold;
    public bool IsSoundPlayed;

    private float targetNormalizedTime;

    public float TargetNormalizedTime
    {
        get { return targetNormalizedTime; }
        set
        {
            targetNormalizedTime = value;
            if (Anim != null)
            {
                Anim.speed = 0f;
                Anim.Play(Anim.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, value);
            }
            if (PlaySound && !IsSoundPlayed && value >= SoundPlayThreshold)
            {
                IsSoundPlayed = true;
                SoundEffectManager.Instance.PlayClip(SoundFileName);
            }
        }
    }

    public void DragEnd()
    {
        if (Anim != null)
        {
            Anim.speed = 1f;
        }
        IsSoundPlayed = false;
    }
}
