public partial class SoundEffectManager
{
    /// <summary>
    /// Plays a battle sound effect given by number: the SFX clip stored under that number, at the
    /// SFX volume.
    /// </summary>
    public void PlaySfx(int sfxId)
    {
        PlayClip(sfxId.ToString(), false);
    }
}
