/*
 * Holds a process-wide list of denied feature names, created through a nested class's static
 * initializer. The list is filled from the property names of a JSON object, and any feature not on
 * the list counts as allowed.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class FeatureManager
{
    public FeatureManager()
    {

    }

    public static FeatureManager Instance
    {
        get
        {
            return Nested.instance;
        }
    }

    class Nested
    {
        static Nested() { }
        internal static readonly FeatureManager instance = new FeatureManager();
    }

    List<string> DenyFeatureList = new List<string>();

    public void SyncDenyFeature(JObject denyFeatureObj)
    {
        // The list is replaced on each sync. Only property names are kept, and a null object
        // allows every feature.
        DenyFeatureList.Clear();

        if (denyFeatureObj != null)
        {
            var enu = denyFeatureObj.GetEnumerator();

            while (enu.MoveNext() == true)
            {
                DenyFeatureList.Add(enu.Current.Key);
            }
        }
    }

    /// <summary>
    /// Before any sync the list is empty, so every feature passes.
    /// </summary>
    public bool CheckFeature(string strFeature)
    {
        return DenyFeatureList.Contains(strFeature) == false;
    }
}
