/*
 * Singleton cache of skill presets that loads lazily. On first use it queries every SkillPresetCSV
 * row from Battle.SqliteStore, wraps each valid row in a SkillPreset and files it under its preset
 * id. Find loads the cache if needed, then looks up one caster/slot pair.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;
using SQLite;
using System.Collections.Generic;
using Assets.GameClient.Script.Data;

public class SkillPresetRepository : VALMEBEX.GameLogic.Data.SQLiteRepository, 
    VALMEBEX.GameLogic.Data.IDataRepository
{
    /// <summary>
    /// Maps GetPresetId values to presets.
    /// </summary>
    private Dictionary<int, SkillPreset> presetTable;

    public SkillPresetRepository()
        : base()
    {
        presetTable = new Dictionary<int, SkillPreset>();
    }

    /// <summary>
    /// Loads only once. If the query returns null, onTheFlyCompleted stays false, so the next call
    /// tries again.
    /// </summary>
    public override void OnTheFly()
    {
        if (onTheFlyCompleted)
            return;

        var source = Battle.SqliteStore.Instance.Query<SkillPresetCSV>();
        if (source == null)
            return;

        foreach (var csv in source)
        {
            if (csv == null || !csv.IsValid)
                continue;

            SkillPreset preset = new SkillPreset(csv);
            // The indexer overwrites, so when two rows give the same id, the later one wins.
            presetTable[preset.GetPresetId()] = preset;
        }

        onTheFlyCompleted = true;
    }

    /// <summary>
    /// The preset of a caster hero's UI skill slot, or null.
    /// </summary>
    public SkillPreset Find(int casterHeroId, VALMEBEX.GameLogic.Character.SkillSlots uiSkillSlot)
    {
        OnTheFly();
        SkillPreset preset;
        presetTable.TryGetValue(SkillPreset.GetPresetId(casterHeroId, uiSkillSlot), out preset);
        return preset;
    }

    public void CheckValidity()
    {
    }

    /// <summary>
    /// HasData does not load the cache itself. It stays false until OnTheFly or Find has run and
    /// stored at least one preset.
    /// </summary>
    public bool HasData
    {
        get { return presetTable != null && presetTable.Count > 0; }
    }

    public static SkillPresetRepository Instance
    {
        get
        {
            return SkillPresetRepository.Nested.instance;
        }
    }

    /// <summary>
    /// The nested class's static constructor creates the single instance the first time Instance is
    /// read.
    /// </summary>
    private class Nested
    {
        internal static readonly SkillPresetRepository instance;

        static Nested()
        {
            SkillPresetRepository.Nested.instance = new SkillPresetRepository();
        }
    }
}
