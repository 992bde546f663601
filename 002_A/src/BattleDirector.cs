/*
 * Caches battle direction data and looks entries up by DataId. On a first request it loads the
 * entry from resources and runs AfterLoad on it once. When an id has no resource, it falls back to
 * the entry named after CombatTypes.none.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleDirector : MonoBehaviour {

  List<BattleDirectionData> _dataList;
  public List<BattleDirectionData> DataList {
    get {
      if(_dataList == null) {
        _dataList = new List<BattleDirectionData>();
      }
      return _dataList;
    }
  }

  public BattleDirectionData GetData(string bdId) {
    BattleDirectionData data = DataList.Find(d => d.DataId == bdId);
    if(data != null) {
      return data;
    }

    data = ResourceWrapper.Load<BattleDirectionData>(string.Format("BattleDirection/{0}", bdId));
    if(data != null) {
      data.AfterLoad();
      DataList.Add(data);

      return data;
    }

    // Returning null for the default id itself keeps GetDefaultData and GetData from calling each
    // other endlessly; GetDefaultData then turns that null into an exception.
    if(bdId == CombatTypes.none.ToString()) {
      return null;
    }
    return GetDefaultData();
  }

  /// <summary>
  /// Looks up the id named after CombatTypes.none; if that resource is also absent, an exception
  /// is thrown.
  /// </summary>
  BattleDirectionData GetDefaultData() {
    BattleDirectionData data = GetData(CombatTypes.none.ToString());
    if(data == null) {
      throw new System.Exception("Can't find the default battle direction data.");
    }

    return data;
  }
}
