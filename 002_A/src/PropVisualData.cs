/*
 * Pairs a prop name with its base effect data and an EffectDataHolder of further effects. List
 * queries and AfterLoad are forwarded to the holder, which Holder recreates empty whenever it is
 * null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PropVisualData
{
    [SerializeField]
    private String _propName;
    [SerializeField]
    private PropBaseEffectData _baseED;
    [SerializeField]
    private EffectDataHolder _holder;

    public PropVisualData(string propName)
    {
        _propName = propName;
        // The constructor leaves _baseED unset, and BaseED has no setter. Its value can therefore
        // come only from serialized data, and it is null on an instance built in code.
        _holder = new EffectDataHolder();
    }

    public String PropName
    {
        get { return _propName; }
        set { _propName = value; }
    }

    public PropBaseEffectData BaseED
    {
        get { return _baseED; }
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
