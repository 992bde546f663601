/*
 * Schedules heroes to play their appearance behaviour and become visible after a per-hero frame
 * delay. AddAppearanceEffect turns a camera setting into one entry per hero: a team start frame
 * plus extra delay that is either evenly spread or random. UpdateApperance counts each entry up
 * once per call and fires it when its delay is reached. Fired entries are dropped whether or not
 * the hero was still alive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Logic;

internal class CameraEffectManager
{
    private List<AppearanceEffectEntry> _appearanceEffectEntries = new List<AppearanceEffectEntry>();

    private class AppearanceEffectEntry
    {
        public HeroActor heroActor;
        public bool isOurTeam;
        public int startFrame;
        public int frame;
    }

    public void UpdateApperance()
    {
        foreach (AppearanceEffectEntry e in _appearanceEffectEntries)
        {
            // The counter rises before the check, so entries with a startFrame of 0 or 1 both fire
            // on the first update.
            e.frame++;
            if (e.frame >= e.startFrame)
            {
                if (e.heroActor != null && e.heroActor.IsAlive)
                {
                    e.heroActor.PlayEtcBehavior(EtcBehaviorTypes.appearance, true);
                    e.heroActor.Show();
                }
            }
        }
        // Fired entries are removed after the loop, because a List cannot be modified while
        // foreach walks it.
        _appearanceEffectEntries.RemoveAll((e) => e.frame >= e.startFrame);
    }

    public void AddAppearanceEffect(IEnumerable<HeroActor> actors, CameraAnimationSetting camSetting)
    {
        AddAppearanceEffect(actors, camSetting.LeftTeamAppearanceFrame, camSetting.RightTeamAppearanceFrame, camSetting.AppearanceFrameVariation, camSetting.InSerialOrder);
    }

    private void AddAppearanceEffect(IEnumerable<HeroActor> heroActorsList, int leftTeamStartFrame, int rightTeamStartFrame, int variation, bool inSerialOrder)
    {
        int leftTeamCount = 0;
        int rightTeamCount = 0;

        // This first pass counts each side so that serial offsets can be spread across the whole
        // team.
        foreach (var ha in heroActorsList)
        {
            if (ha.Team == TeamSide.Left)
            {
                leftTeamCount++;
            }
            else
            {
                rightTeamCount++;
            }
        }

        int lt = 0;
        int rt = 0;

        // random delay until startFrame
        int variationFrame = EffectService.ComputeFrames(variation);

        int leftStFrame = EffectService.ComputeFrames(leftTeamStartFrame);
        int rightStFrame = EffectService.ComputeFrames(rightTeamStartFrame);

        foreach (var ha in heroActorsList)
        {
            var isLeft = ha.Team == TeamSide.Left;

            var startFrame = isLeft ? leftStFrame : rightStFrame;
            // A negative converted start frame skips every hero of that team.
            if (startFrame < 0)
            {
                continue;
            }

            AppearanceEffectEntry entry = new AppearanceEffectEntry();
            entry.heroActor = ha;
            entry.isOurTeam = isLeft;
            entry.frame = 0;
            entry.startFrame = startFrame;

            if (inSerialOrder)
            {
                if (entry.isOurTeam && leftTeamCount > 1)
                {
                    // Offsets are spread evenly with integer division. With three left heroes and
                    // variationFrame 12, the offsets are 0, 6 and 12. A single-hero team gets no
                    // offset.
                    entry.startFrame += variationFrame * (lt++) / (leftTeamCount - 1);
                }
                else if (!entry.isOurTeam && rightTeamCount > 1)
                {
                    entry.startFrame += variationFrame * (rt++) / (rightTeamCount - 1);
                }
            }
            else
            {
                // The integer overload of Random.Range excludes its upper bound, so this adds 0
                // through variationFrame - 1 frames.
                entry.startFrame += UnityEngine.Random.Range(0, variationFrame);
            }
            _appearanceEffectEntries.Add(entry);
        }
    }
}
