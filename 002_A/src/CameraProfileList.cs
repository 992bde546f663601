/*
 * Keeps camera profiles grouped by CombatReplayState in a dictionary, which Unity cannot
 * serialize. The serialization callbacks flatten it into a list of state-and-profile pairs before
 * saving and rebuild it after loading. Initialize adds one default profile per standard state and
 * sets the serialized flag that BattleDirectionData checks before using this list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CameraProfileList : ISerializationCallbackReceiver {
	[Serializable]
	public class CameraProfileData {
		public CombatReplayState state;
		public CameraProfile profile;
	}

	Dictionary<CombatReplayState, List<CameraProfile>> profilesDic;
	[SerializeField] List<CameraProfileData> dataList;
	[SerializeField] bool _initialized;

	/// <summary>
	/// Builds a new dataList on every save; a null dictionary saves an empty list.
	/// </summary>
	public void OnBeforeSerialize() {
		dataList = new List<CameraProfileData>();
		if(profilesDic == null) {
			return;
		}

		foreach(var state in profilesDic.Keys) {
			foreach(var profile in profilesDic[state]) {
				dataList.Add(new CameraProfileData() { state = state, profile = profile });
			}
		}
	}

	public bool Initialized { get { return _initialized; } }

	public void OnAfterDeserialize() {
		profilesDic = new Dictionary<CombatReplayState, List<CameraProfile>>();
		// Pairs keep their saved order within each state: [(Ready,A),(InBattle,B),(Ready,C)]
		// becomes Ready [A, C] and InBattle [B].
		foreach(var data in dataList) {
			if(profilesDic.ContainsKey(data.state)) {
				profilesDic[data.state].Add(data.profile);
			} else {
				profilesDic.Add(data.state, new List<CameraProfile>() { data.profile });
			}
		}
	}

	public CameraProfile GetProfile(CombatReplayState state, int index = 0) {
		if((profilesDic != null) && (profilesDic.ContainsKey(state))) {
			if(profilesDic[state].Count > index) {
				return profilesDic[state][index];
			}
		}
		return null;
	}

	public int GetProfilesCount(CombatReplayState state) {
		if((profilesDic != null) && (profilesDic.ContainsKey(state))) {
			return profilesDic[state].Count;
		}
		return 0;
	}

	/// <summary>
	/// Creates the dictionary or the state's list when either is missing and otherwise appends, so
	/// the same profile can be added twice.
	/// </summary>
	public void AddProfile(CombatReplayState state, CameraProfile profile) {
		if(profilesDic == null) {
			profilesDic = new Dictionary<CombatReplayState, List<CameraProfile>>() {
				{
					state, new List<CameraProfile>() { profile }
				}
			};
		} else {

			if(profilesDic.ContainsKey(state)) {
				if(profilesDic[state] == null) {
					profilesDic[state] = new List<CameraProfile>() { profile };
				} else {
					profilesDic[state].Add(profile);
				}
			} else {
				profilesDic.Add(state, new List<CameraProfile>() { profile });
			}
		}
	}

	public void RemoveProfile(CombatReplayState state, int index) {
		if((profilesDic != null) && (profilesDic.ContainsKey(state))) {
			// A state's last remaining profile is never removed, and an index outside the list
			// does nothing. With two profiles, only index 0 or 1 removes an entry.
			if(profilesDic[state].Count > 1 && profilesDic[state].Count > index && index >= 0) {
				profilesDic[state].RemoveAt(index);
			}
		}
	}

	/// <summary>
	/// Only states that are missing, or whose list is null or empty, get the default profile.
	/// Existing lists are left unchanged, and the flag is set either way.
	/// </summary>
	public void Initialize(CameraProfile ready, CameraProfile battle, CameraProfile ending) {
		Dictionary<CombatReplayState, CameraProfile> defaultProfiles = new Dictionary<CombatReplayState, CameraProfile>() {
			{ CombatReplayState.Ready, ready },
			{ CombatReplayState.InBattle, battle },
			{ CombatReplayState.Ending, ending },
		};

		if(profilesDic == null) {
			profilesDic = new Dictionary<CombatReplayState, List<CameraProfile>>();
		}
		foreach(CombatReplayState state in defaultProfiles.Keys) {
			if(!profilesDic.ContainsKey(state)) {
				profilesDic.Add(state, new List<CameraProfile>() { defaultProfiles[state] });
			} else {
				if(profilesDic[state] == null) {
					profilesDic[state] = new List<CameraProfile>() { defaultProfiles[state] };
				}
				else if(profilesDic[state].Count == 0) {
					profilesDic[state].Add(defaultProfiles[state]);
				}
			}
		}

		_initialized = true;
	}
}
