/*
 * Per-GameObject string key/value store. Integers are stored as their text form.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 데이터를 메타저장.
/// </summary>
public class MetaValue : MonoBehaviour {
    Dictionary<string, string> metaDic = new Dictionary<string, string>();

    public void Set(string key, string value)
    {
        // Setting an existing key replaces its value.
        metaDic[key] = value;
    }

    public void SetInt(string key, int value)
    {
        metaDic[key] = value.ToString();
    }

    public string Get(string key)
    {
        if (metaDic.ContainsKey(key))
        {
            return metaDic[key];
        }
        
        // A missing key returns an empty string, not null.
        return string.Empty;
    }

    public int GetInt(string key)
    {
        if (metaDic.ContainsKey(key))
        {
            // int.Parse throws if the key was stored through Set with non-numeric text.
            return int.Parse(metaDic[key]);
        }

        // A missing key returns -1, which looks the same as a stored -1.
        return -1;
    }
}
