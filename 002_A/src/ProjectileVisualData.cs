/*
 * Groups what is needed to show one named projectile: a ProjectileBaseEffectData that describes
 * the flight, and an EffectDataHolder with the further effect data tied to it. The list queries
 * and AfterLoad all pass through to the holder. Holder recreates an empty holder if
 * deserialization left it null, so callers going through it never get null.
 */
using VALMEBEX.GameLogic.Skills;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ProjectileVisualData
{
    [SerializeField]
    private String _projectileName;
    
    [SerializeField]
    private ProjectileBaseEffectData _projectileBaseEffectData;

    [SerializeField]
    private EffectDataHolder _holder;
    
    public ProjectileVisualData(string projectileName)
    {
        _projectileName = projectileName;
        // The constructor fills both references. Serialization can still restore a null holder,
        // which the Holder getter repairs. The base effect data has no such fallback, and its
        // setter accepts null.
        _projectileBaseEffectData = new ProjectileBaseEffectData();
        _holder = new EffectDataHolder();
    }
    
    public String ProjectileName
    {
        get { return _projectileName; }
        set { _projectileName = value; }
    }
    
    public ProjectileBaseEffectData ProjectileBaseEffectData
    {
        get { return _projectileBaseEffectData; }
        set { _projectileBaseEffectData = value; }
    }

    public EffectDataHolder Holder
    {
        get
        {
            if (_holder == null)
                _holder = new EffectDataHolder();

            return _holder;
        }
    }

    public List<EffectData> EffectDataList
    {
        get { return Holder.EffectDataList; }
    }

    public List<EffectData> GetEffectDataListAll(Predicate<EffectData> match)
    {
        return Holder.FindAll(match);
    }

    public bool Exists(Predicate<EffectData> match)
    {
        return Holder.Exists(match);
    }
    
    public void AfterLoad()
    {
        Holder.AfterLoad();
    }

}
