/*
 * Stores loosely typed effect settings in a two-level dictionary keyed by effect name and setting
 * type, behind a lazily created singleton. Set creates the inner table on demand. Both Get
 * overloads return a stored value only when its runtime type fits the requested type. Remove drops
 * an inner table once it is empty.
 */
using System;
using System.Collections.Generic;

public class EffectSetting
{
    private static EffectSetting instance;

    private EffectSetting()
    {
        _settings = new Dictionary<string, Dictionary<EffectSettingTypes, object>>();
    }

    public static EffectSetting Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EffectSetting();
            }
            return instance;
        }
    }

    public void Set(string name, EffectSettingTypes settingType, object value)
    {
        if (!_settings.ContainsKey(name))
        {
            _settings[name] = new Dictionary<EffectSettingTypes, object>();
        }
        // Setting the same name and type again overwrites the earlier value.
        _settings[name][settingType] = value;
    }

    public bool Contains(string name, EffectSettingTypes settingType)
    {
        return _settings.ContainsKey(name) && _settings[name].ContainsKey(settingType);
    }

    public T? Get<T>(string name, EffectSettingTypes settingType) where T : struct
    {
        if (!Contains(name, settingType))
        {
            return null;
        }

        var ret = _settings[name][settingType];
        // Values are not converted: a boxed int requested as float fails this check, and the
        // result is null.
        if (typeof(T).IsAssignableFrom(ret.GetType()))
        {
            return (T)ret;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// This overload also accepts reference types, and returns defaultValue when the key is missing
    /// or the type does not fit.
    /// </summary>
    public T Get<T>(string name, EffectSettingTypes settingType, T defaultValue)
    {
        if (!Contains(name, settingType))
        {
            return defaultValue;
        }

        var ret = _settings[name][settingType];
        if (typeof(T).IsAssignableFrom(ret.GetType()))
        {
            return (T)ret;
        }
        else
        {
            return defaultValue;
        }
    }

    public bool Remove(String name, EffectSettingTypes settingType)
    {
        if (Contains(name, settingType))
        {
            _settings[name].Remove(settingType);
            // Empty inner tables are removed so that the outer dictionary holds only names that
            // still have settings.
            if (_settings[name].Count == 0)
            {
                _settings.Remove(name);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    public void Cleanup()
    {
        _settings.Clear();
    }

    private Dictionary<string, Dictionary<EffectSettingTypes, object>> _settings;
}
