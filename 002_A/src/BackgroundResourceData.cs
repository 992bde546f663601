using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable] // BackgroundResource전용. BackgroundResourceItems 의 row
public class BackgroundResourceItem {
	public string themeCode = null;
	public int itemId = 0;
	public string backgroundName = null;
	public string prefabPath = null;

	public GameObject prefabObj = null;
	public GameObject settingPrefab = null;

	/// <summary>
	/// D2 pads to at least two digits: themeCode "T" with itemId 7 gives "T07", and itemId 123
	/// gives "T123". themeCode must be set first; callers copy it from the theme.
	/// </summary>
	public string GetMapId() {	return themeCode + itemId.ToString("D2"); }

	/// <summary>
	/// Example: "Assets/GamePatch/Resources/Bg/x.prefab" gives "Bg/x". Other paths keep their
	/// folders and only lose ".prefab". Null or empty gives an empty string.
	/// </summary>
	public string GetResourcePath() {
		if(string.IsNullOrEmpty(prefabPath)) return string.Empty;
		string path = prefabPath;
		if(path.StartsWith("Assets/GamePatch/Resources/")) {
			int idx = path.IndexOf("Resources/");
			if(idx >= 0) path = path.Substring(idx+"Resources/".Length);
		}
		// remove extension
		if(path.EndsWith(".prefab")) {
			path = path.Substring(0, path.Length-".prefab".Length);
		}
		return path;
	}

	public string GetSettingResourcePath() { return "BackgroundSettings/" + GetMapId(); }

   /// <summary>
   /// prefabObj(=  배경 프리팹에 + 배경세팅스크립트 넣을 수 있도록)을 새로 만들어 배경으로 적용한다
   /// : prefabObj 에 필요한 경우 settingPrefab 의 정보(배경 세팅 정보)를 다운받고, 배경에 적용한다
   /// </summary>
   /// <param name="bPooling">PrefabPoolingSingletoneComponent에서 Bg를 Pool로 관리할지 - pooling를 하는 경우 prefabObj의 자식의 BackgroundSetting(설정값)를 새로 생성하지 않고 기존 자식의 BackgroundSetting에서 가져온다</param>	
	public UnityEngine.GameObject ApplyBackground(bool bPooling = false) {
		string rp = GetResourcePath();
		prefabObj = ResourceWrapper.Load<GameObject>(rp);
		if(prefabObj == null) {
			Debug.LogError("Can't find resource for '"+rp+ "'");
			return null;
		}
		
		GameObject prefab_clone = null;
		// The pooled path skips loading the setting prefab and renaming. It relies on a
		// BackgroundSetting already inside the pooled prefab.
		if(bPooling) {
			prefab_clone = PrefabPoolingSingletonComponent.Instance.Spawn(prefabObj,GameObjectLifecycle.Game);
		} else {
			prefab_clone = UnityEngine.GameObject.Instantiate(prefabObj,Vector3.zero,Quaternion.identity) as GameObject; // StageResource 에 있는 원본 자체는 바꾸지 않는다
			prefab_clone.name = "[bg]" + backgroundName; // currency와 tilebox를 배경에 넣으면서 [Bg0000]BgShimmeringFireShaderdes 이렇게 되어 bg99(배경 대표스트링)를 떼어냄
			GameObject settingprefab = ResourceWrapper.Load<GameObject>(GetSettingResourcePath());
			if(settingprefab != null) {
				GameObject pb = GameObject.Instantiate(settingprefab,Vector3.zero,Quaternion.identity) as GameObject;
				if(pb != null) {
					Background.Lighting.BackgroundSetting bgsetting = pb.GetComponent<Background.Lighting.BackgroundSetting>();
					if(bgsetting != null) {
						// backgroundTarget is not serialized
						bgsetting.BackgroundTarget = prefab_clone;
						bgsetting.backgroundTargetName = prefab_clone.name;
						// pb gets the clone's parent, so it is a sibling and not a child. The
						// GetComponentInChildren lookup below only finds settings inside the
						// background prefab, and replacing the background does not destroy pb.
						pb.transform.parent = prefab_clone.transform.parent;
					} else {
						GameObject.Destroy(pb);
					}
					pb.name = GetMapId();
				}
			}
		}
		
		// we should execute setting script
		Background.Lighting.BackgroundSetting prefab_clone_bgsetting = prefab_clone.GetComponentInChildren<Background.Lighting.BackgroundSetting>();
		if(prefab_clone_bgsetting != null) {
			prefab_clone_bgsetting.ApplyTo(prefab_clone);
		}
		
		BackgroundManager.Instance.SetBackground(prefab_clone);
		
		prefab_clone.SetActive(true);
		
		ShaderRemapper.RemapChildrenShaders(prefab_clone.transform);
		
		if(bPooling) {
			return prefab_clone;
		}

		//#! prefab_clone 은 따로 관리 하지 않는다. 대신, 자식으로 들어간 BackgroundSetting 설정 값은 각자 알아서 해줌
		return null;
	}
}

[Serializable] // BackgroundResourceTheme 전용. themes 의 row
public class BackgroundResourceTheme {
	public CombatTypes themeType;
	public string themeName = null;
	public List<BackgroundResourceItem> items = null;
	public string themeCode = null;
}

[Serializable]
public class BackgroundResourceData {
	/// <summary>
	/// Holds only the latest result of SetBackgroundByMapId. Non-pooled applies set it to null.
	/// </summary>
	public static GameObject pooledBackgroundObj = null;
	public static GameObject pooledPrefabObj = null;
	
	private static BackgroundResourceData _instance = new BackgroundResourceData();
	private BackgroundResourceData() {
		// The constructor clears the statics. The instance is made with the class, before any
		// value is assigned to them, so a background set before Instance is first read stays.
		Initialize();
	}

	public static BackgroundResourceData Instance {
		get {
			if(_instance == null) _instance = new BackgroundResourceData();
			return _instance;
		}
	}
	
	private void Initialize()
	{
		pooledBackgroundObj = null;
		pooledPrefabObj = null;
	}
	
	/// <summary>
	/// 배경 자원 ppo 2번째 데이터: 배경 설정 
	/// </summary>
	/// <param name="bgType">배경에 실린 정보: 콤뱃 타입(UnitKind)</param>
	/// <param name="themeName">배경 정보: 테마 key</param>
	/// <param name="index">배경 정보: 배경 테마 에 속한 배경 인덱스</param>
	public static void SetBackground(CombatTypes bgType, string themeName, int index, bool useDefaultWhenNotFound = true) {
		if(GameData.BackgroundResourceRepository.Instance.ThemeTable == null) {
			Debug.LogWarning("NULL BackgroundResourceData");
			return;
		}
		
		if(GameData.BackgroundResourceRepository.Instance.ThemeTable.ContainsKey(bgType)) {
			BackgroundResourceTheme t = GameData.BackgroundResourceRepository.Instance.ThemeTable[bgType].Find(delegate(BackgroundResourceTheme th) {
				return (th.themeName == themeName);
			});
			if(t != null) {
				if(t.items != null && t.items.Count > 0) {
					if(index < 0 || index >= t.items.Count)
						index = UnityEngine.Random.Range(0, t.items.Count);
					// GetMapId and the setting path read themeCode, so it is copied in before
					// applying.
					t.items[index].themeCode = t.themeCode;
					t.items[index].ApplyBackground(false);
					return;
				}
			}
		}
		

		// The fallback is the first theme with items, in dictionary enumeration order. With
		// useDefaultWhenNotFound false, an unmatched request changes nothing.
		if(useDefaultWhenNotFound) {
			foreach(var theme_list in GameData.BackgroundResourceRepository.Instance.ThemeTable.Values) {
				foreach(BackgroundResourceTheme th in theme_list) {
					if(th.items != null && th.items.Count > 0) {
						th.items[0].themeCode = th.themeCode;
						th.items[0].ApplyBackground(false);
						return;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 배경 자원 ppo 2번째 데이터: 배경 설정 
	/// </summary>
	/// <param name="mapId">배경 정보: mapId = 테마 key + 테마 안에 배경 index(어떤 배경>)</param>
	public static void SetBackgroundByMapId(string mapId, bool useDefaultWhenNotFound = true, bool bPooling = false) {
		BackgroundResourceItem bgri = null;
		if(mapId.Contains(",")) { // 만약 ,로 배경을 분리한 경우 ,를 떼어내고, 랜덤으로 그 중 하나를 선택해 배경으로 적용한다.
			string[] backGrounds = mapId.Split(',');
			if(backGrounds != null && backGrounds.Length > 0) {
				string selectedMapId = backGrounds[UnityEngine.Random.Range(0, backGrounds.Length)];

				if(!GameData.BackgroundResourceRepository.Instance.ItemTable.TryGetValue(selectedMapId,out bgri)) { // dictioary에서 mapId에 해당하는 배경이 있는지 갖고 온다; 없으면 실패
					string errMessage = string.Format("cannot SetBackgroundByMapId [mapid {0}]. no data - {1}", mapId, selectedMapId);
					Debug.LogWarning(errMessage);					
				}
			}
		}else if(GameData.BackgroundResourceRepository.Instance.ItemTable.ContainsKey(mapId)) {
			bgri = GameData.BackgroundResourceRepository.Instance.ItemTable[mapId];
		}else {
			foreach(var backgroundItem in GameData.BackgroundResourceRepository.Instance.ItemTable.Values) {
				bgri = backgroundItem;
				break;
			}
		}
		
		if(bgri != null) {
			pooledBackgroundObj = bgri.ApplyBackground(bPooling);
		}
		
		if(bgri == null && useDefaultWhenNotFound) {
			foreach(var theme_list in GameData.BackgroundResourceRepository.Instance.ThemeTable.Values) {
				foreach(BackgroundResourceTheme th in theme_list) {
					if(th.items != null && th.items.Count > 0) {
						th.items[0].themeCode = th.themeCode;
						pooledBackgroundObj = th.items[0].ApplyBackground(bPooling);
						return;
					}
				}
			}
		}
	}
	
	public void DespawnPooledBackground() {
		if(pooledBackgroundObj != null) {
			PrefabPoolingSingletonComponent.Instance.Despawn(pooledBackgroundObj);
			pooledBackgroundObj = null;
		}
	}
	
	/// <summary>
	/// prefabObj is set only by ApplyBackground. A comma id picks at random, so the pool removed
	/// may not match the one spawned.
	/// </summary>
	public void DestroyPooledBackground(string mapId) {		
		BackgroundResourceItem bgri = GetBackgroundResourceItem(mapId);
		if(bgri != null) {
			PrefabPoolingSingletonComponent.Instance.Remove(bgri.prefabObj);
		}
	}
	
	/// <summary>
	/// Uses the same selection as SetBackgroundByMapId but applies nothing, and always falls back
	/// to the first theme item.
	/// </summary>
	public BackgroundResourceItem GetBackgroundResourceItem(string mapId) {
		BackgroundResourceItem bgri = null;
		if(mapId.Contains(",")) { // 만약 ,로 배경을 분리한 경우 ,를 떼어내고, 랜덤으로 그 중 하나를 선택해 배경으로 적용한다.
			string[] backGrounds = mapId.Split(',');
			if(backGrounds != null && backGrounds.Length > 0) {
				bgri = GameData.BackgroundResourceRepository.Instance.ItemTable[backGrounds[UnityEngine.Random.Range(0, backGrounds.Length)]];
			}
		}else if(GameData.BackgroundResourceRepository.Instance.ItemTable.ContainsKey(mapId)) {
			bgri = GameData.BackgroundResourceRepository.Instance.ItemTable[mapId];
		}else {
			foreach(var backgroundItem in GameData.BackgroundResourceRepository.Instance.ItemTable.Values) {
				bgri = backgroundItem;
				break;
			}
		}
		
		if(bgri != null) {
			return bgri;
		}else {
			foreach(var theme_list in GameData.BackgroundResourceRepository.Instance.ThemeTable.Values) {
				foreach(BackgroundResourceTheme th in theme_list) {
					if(th.items != null && th.items.Count > 0) {
						return th.items[0];
					}
				}
			}
		}
		return null;
	}
}
