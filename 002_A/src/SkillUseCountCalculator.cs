/*
 * Estimates how often a hero's slot skill is used over a fixed span: it finds the skill, scales
 * its start and repeat cooldowns by an optional condition, then counts one first use plus repeats.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

public class SkillUseCountCalculator
{
    public static float CalculateSkillUseCount(int heroId, SkillSlots skillSlot, int skillLevel, int condition)
    {
        HeroData heroData = HeroDataRepository.Instance.Find(heroId);
        IDictionary<SkillSlots, HeroSkillActionData> heroSkillActionListBySlot = heroData.SkillTable;
        SkillData skillData;
        // A slot missing from the hero, or a skill id without data, returns 0.
        if (heroSkillActionListBySlot.ContainsKey(skillSlot) == false || false == SkillDataRepository.Instance.TryGetValue(heroSkillActionListBySlot[skillSlot].SkillId, out skillData)) {
            return 0;
        }
        float cooltime = skillData.StartCoolTimeByLevel[skillLevel];
        float normalCooltime = skillData.CoolTimeByLevel[skillLevel];

        ConditionEffectTableCSV conditionData = ConditionEffectRepository.Instance.Find(condition);
        if (conditionData != null) {
            float startCooltimeRate = 1f;
            float normalCooltimeRate = 1f;
            startCooltimeRate = skillSlot == SkillSlots.Ultimate ? conditionData.UltStartCoolAddrateMax : conditionData.StartCoolAddrateMax;
            normalCooltimeRate = skillSlot == SkillSlots.Ultimate ? conditionData.UltCoolAddrateMax : conditionData.CoolAddrateMax;

            // A rate above 1 shortens the cooldown; a zero rate zeroes it, and results truncate to
            // whole numbers.
            cooltime = (int)(startCooltimeRate == 0f ? 0f : cooltime / startCooltimeRate);
            normalCooltime = (int)(normalCooltimeRate == 0f ? 0f : normalCooltime / normalCooltimeRate);
        }

        const int kAverageStageTotalTime = 60 * 60;
        const float kStageCount = 2;

        float skillUseCount = 1;
        float startCoolCount = 1;
        // Example: start 30, normal 60 gives 1 + (7200 - 30) / 60 = 120.5 uses; a zero normal
        // cooldown gives 1.
        float remainTime = (kAverageStageTotalTime * kStageCount) - cooltime;
        float normalCoolCount = normalCooltime == 0 ? 0 : (remainTime / normalCooltime);
        skillUseCount = startCoolCount + normalCoolCount;
        return skillUseCount;
    }
}
