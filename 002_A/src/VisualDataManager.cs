/*
 * Loads visual data prefabs by name from resource paths under EffectData. The hero common and
 * monster common data are cached in static fields, each created on first access with AfterLoad
 * called once per load.
 */
using UnityEngine;

public class VisualDataManager
{
	public const string HeroCommonName = "00000_HeroCommon";
	public const int HeroCommonId = 0;
	
	public const int MonsterCommonId = 200000;
	public const string MonsterCommonName = "02000_MonsterCommon";
	
	public const int HeroDummyId = 1000000;
	public const string HeroDummyName = "10000_DummyForEditor";

    private static HeroVisualData _heroCommon = null;
    public static HeroVisualData HeroCommonEffectData {
		get {
			if (_heroCommon == null) {
                _heroCommon = LoadHeroEffectPrefab(HeroCommonName);
                _heroCommon.AfterLoad();
			}
			return _heroCommon;
		}
	}

    private static HeroVisualData _monsterCommon;
    public static HeroVisualData MonsterCommonEffectData {
		get {
			if (_monsterCommon == null) {
                _monsterCommon = LoadHeroEffectPrefab(MonsterCommonName);
                _monsterCommon.AfterLoad();
			}
			return _monsterCommon;
		}
	}

    public static HeroVisualData LoadHeroEffectPrefab(string effectPrefabName)
    {
        // The path is "EffectData/" plus the name, e.g. HeroCommonName gives
        // "EffectData/00000_HeroCommon". A missing object or a non-GameObject logs an error and
        // returns null.
        Object obj = ResourceWrapper.Load("EffectData/" + effectPrefabName);
        if (obj != null)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                return go.GetComponent<HeroVisualData>();
            }
        }
        VALMEBEX.Core.Diagnostics.FMLogger.Error("LoadHeroEffectData fail : target effectPrefabName {0}", effectPrefabName);
        
        return null;
    }

    public static CardCommonEffectData LoadCardEffectPrefab(int cardId) {
        // Card data lives under "EffectData/Card/" plus the card id, e.g. 1234 gives
        // "EffectData/Card/1234"; a failed load returns null without logging.
        GameObject obj = ResourceWrapper.Load("EffectData/Card/" + cardId) as GameObject;
        if (obj != null) {
            return obj.GetComponent<CardCommonEffectData>();
        }
        return null;
    }
}
