/*
 * Maps effect prefab names to skin CSV records, and maps those names to animation clip names and
 * lengths. The singleton builds its skin table on first access: three fixed entries plus one for
 * each name reported by SkinClientRepository. Clip tables are loaded from Resources on demand and
 * cached per name; the three fixed names get a built-in clip list instead. GetHeroSkillId goes
 * from a model name through the skin and hero repositories to a skill id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;

public class EffectGameDataManager
{
    private Dictionary<string, SkinClientCSV> _skins;
    private List<string> _effectPrefabNames;
    private Dictionary<string, Dictionary<string, float>> _clipNames;
    /// <summary>
    /// The flag is static while the tables belong to the instance; it turns true only at the end of
    /// Initialize.
    /// </summary>
    private static bool _initialized = false;

    private EffectGameDataManager()
    {
        Initialize();
    }

    private static EffectGameDataManager _instance = null;
    public static EffectGameDataManager Instance 
	{
        get
        {
            if (_instance == null)
            {
                _instance = new EffectGameDataManager();
            }
            return _instance;
        }
    }
    
    public bool Initialized
    {
        get { return _initialized; }
    }

    public void Initialize()
    {
		// Works on a copy of the repository's name list.
		_effectPrefabNames = new List<string>(SkinClientRepository.Instance.EffectPrefabNames);

        _skins = new Dictionary<string, SkinClientCSV>();
        // These three names get records built here instead of repository lookups. Dictionary.Add
        // throws on a duplicate key, so a repository name equal to one of them stops the loop
        // below.
        _skins.Add("00000_HeroCommon", new SkinClientCSV { SkinId = 0, effectPrefabName = "00000_HeroCommon" });
        _skins.Add("02000_MonsterCommon", new SkinClientCSV { SkinId = 200000, effectPrefabName = "02000_MonsterCommon" });
        _skins.Add("10000_DummyForEditor", new SkinClientCSV { SkinId = 1000000, effectPrefabName = "10000_DummyForEditor" });

        // Sorting the copy leaves SkinClientRepository.Instance.EffectPrefabNames in its own order; callers of
        // GetEffectPrefabNames get the sorted list.
        _effectPrefabNames.Sort();

        foreach (var effectPrefabName in _effectPrefabNames)
        {
            var skinClientCSV = SkinClientRepository.Instance.FindByEffectPrefabName(effectPrefabName);
            if (skinClientCSV != null)
            {
                _skins.Add(effectPrefabName, skinClientCSV);
            }
            else
            {
                // A name without a record stays in the name list but is missing from _skins, so
                // GetSkinClientCSV throws for it.
                Debug.LogWarning("No skin CSV for " + effectPrefabName);
            }
        }

        // Each Initialize call replaces the clip cache, dropping tables loaded earlier.
        _clipNames = new Dictionary<string, Dictionary<string, float>>();

        _initialized = true;
    }

    public List<string> GetEffectPrefabNames()
    {
        return _effectPrefabNames;
    }

    public SkinClientCSV GetSkinClientCSV(string effectPrefabName)
    {
        // The indexer throws KeyNotFoundException for a name that is not in the table.
        return _skins[effectPrefabName];
    }

    public IEnumerable<SkinClientCSV> GetSkinClientCSVList()
    {
        return _skins.Values;
    }

    public Dictionary<string, float> GetAnimationNamesByHeroName(string effectPrefabName)
    {
        // A null result for a name with no skin is also cached, so later calls return null without
        // logging again.
        if (_clipNames.ContainsKey(effectPrefabName))
        {
            return _clipNames[effectPrefabName];
        }

        if (effectPrefabName == "00000_HeroCommon" || effectPrefabName == "02000_MonsterCommon" || effectPrefabName == "10000_DummyForEditor")
        {
            // Each fixed name gets this whole clip list with every length set to 0, and nothing is
            // loaded.
            var clips = "appearance,attack_1,attack_2,die,idle,knockback,move,skill_1,skill_2,stun,uskill,victory,defeat_1,defeat_2,rest,summon".Split(',');
            _clipNames[effectPrefabName] = new Dictionary<string, float>();
            foreach (var clip in clips)
            {
                _clipNames[effectPrefabName].Add(clip, 0);
            }
            return _clipNames[effectPrefabName];
        }

        var clipNames = GetAnimationNames(effectPrefabName);
        if (clipNames == null || clipNames.Count == 0)
        {
            DebugTools.LogError("No anmination name for " + effectPrefabName);
        }
        _clipNames[effectPrefabName] = clipNames;

        return _clipNames[effectPrefabName];
    }

    private Dictionary<string, float> GetAnimationNames(string effectPrefabName)
    {
        var heroName = "";
		if (!_skins.ContainsKey(effectPrefabName))
		{
			Debug.LogWarning("No skin for " + effectPrefabName);
			return null;
		}
        heroName = _skins[effectPrefabName].modelPrefabName;

        var names = new Dictionary<string, float>();
        // Clips are loaded from the folder resolved for the skin's model prefab name. Each one is
        // keyed by clip name, with its length in seconds.
        var clips = Resources.LoadAll<AnimationClip>("Animation/" + GetAnimationDirectoryName(heroName) + "/");
        foreach (var clip in clips)
        {
            names.Add(clip.name, clip.length);
        }

        if (clips == null || clips.GetLength(0) == 0)
        {
            DebugTools.Log("No animation clip for " + heroName);
        }

        return names;
    }

    private string GetAnimationDirectoryName(string orgModelName)
    {
        var path = Application.dataPath + "/GameDev/Resources/Animation/";
        string targetName = orgModelName;

        // Folders are checked on disk under Application.dataPath while name suffixes are stripped
        // step by step. For example, "abc_02_berserk" tries itself, then "abc_02", then "abc". If
        // none of them exists, an error is logged and the original name is returned.
        if (System.IO.Directory.Exists(path + targetName))
        {
            return targetName;
        }

        // EEBB_ModXXXX_berserk
        if (targetName.EndsWith("_berserk"))
        {
            targetName = targetName.Substring(0, targetName.Length - "_berserk".Length);
        }
        // EEBB_ModXXXX_XX
        if (System.IO.Directory.Exists(path + targetName))
        {
            return targetName;
        }

        // EEBB_ModXXXX
        if (targetName.EndsWith("_00") || targetName.EndsWith("_01") || targetName.EndsWith("_02") || targetName.EndsWith("_03"))
        {
            // Only the suffixes _00 to _03 are stripped, and each is three characters long.
            targetName = targetName.Substring(0, targetName.Length - "_00".Length);
        }
        // EEBB    
        if (System.IO.Directory.Exists(path + targetName))
        {
            return targetName;
        }

        Debug.LogError("Can't find animation directory for " + orgModelName);
        return orgModelName;
    }



	public int GetHeroSkillId(string modelName, SkillSlots skillSlot)
	{
		// Returns -1 when the model has no skin record or the hero's skill table has no entry for
		// the slot.
		var skinCsv = SkinClientRepository.Instance.FindByModelName(modelName);
		if (skinCsv == null)
		{
            Debug.LogError("Cannot find CSV data for model '" + modelName + "'");
			return -1;
		}
        var heroData = HeroDataRepository.Instance.Find(skinCsv.HeroId);
        var skillData = heroData.SkillTable;

		if (skillData != null && skillData.ContainsKey(skillSlot))
		{
			return skillData[skillSlot].SkillId;
		}
		return -1;
	}

}
