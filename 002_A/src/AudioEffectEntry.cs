/*
 * Plays a configured sound when the effect starts and, if WillRepeat is set, replays it during the
 * keep phase at a fixed frame interval. On start the sound is flagged as ultimate-skill audio when
 * the source's skill id matches the hero's Ultimate slot skill, and that flag is reused for every
 * repeat.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Character;

public class AudioEffectEntry : EffectEntry
{
	private AudioEffectData audioED;
	private bool isUltimateSkillSound;
	private int repeatFrame;

	public AudioEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
		audioED = ed as AudioEffectData;
	}

	protected override EffectData data { get { return audioED; } }

	public override void Init() {
		// Repeat interval in frames, as returned by EffectService.ComputeFrames; zero disables
		// repeats in Keep.
		repeatFrame = EffectService.ComputeFrames(audioED.RepeatFrame);
	}

	public override bool CanStart() {
		if (!base.CanStart() || audioED == null) {
			return false;
		}
		
		return true;
	}
	
	public override bool OnStart() {
		if (!base.OnStart()) {
			return false;
		}
		
		// Marks the sound as ultimate when the playing skill is the hero's Ultimate slot skill.
		isUltimateSkillSound = false;
		if (source != null && source.actor != null) {
            var hero = VALMEBEX.GameLogic.Data.HeroDataRepository.Instance.Find(source.actor.HeroId);
			if (hero != null && hero.SkillTable.ContainsKey(SkillSlots.Ultimate)) {
				VALMEBEX.GameLogic.Data.HeroSkillActionData skill = hero.SkillTable[SkillSlots.Ultimate];
				if (skill != null && skill.SkillId == source.skillId) {
					isUltimateSkillSound = true;
				}
			}
		}
		
		float pan = 0.0f;
		if (audioED.IsVoice)
		{
			// Voice lines are panned by team: -0.7 for the Right team and 0.7 otherwise.
			pan = source.actor.Team == VALMEBEX.GameLogic.Logic.TeamSide.Right ? -0.7f : 0.7f;
		}

		SoundEffectManager.Instance.PlayClipAtPoint(audioED.AudioName, pan, audioED.VolumeFactor, audioED.Pitch, isUltimateSkillSound, audioED.IsVoice, false);
		return true;
	}

	public override void Keep(int currentFrame, int totalFrames, float interpolationFactor) {
		// Replays whenever currentFrame is a multiple of the interval, e.g. an interval of 30
		// replays at frames 30, 60, 90 and so on.
		if (audioED.WillRepeat && repeatFrame != 0 && currentFrame % repeatFrame == 0) {
			PlayAudio();
		}
	}
	
	private void PlayAudio()
	{
		// Repeats play centered and not as voice, whatever IsVoice says.
		SoundEffectManager.Instance.PlayClipAtPoint(audioED.AudioName, 0.0f, audioED.VolumeFactor, audioED.Pitch, isUltimateSkillSound, false, false);
	}
}
