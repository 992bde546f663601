/*
 * Applies one background's global render settings and lightmaps to a target object, then registers
 * itself as current in BackgroundManager. ApplyTo runs on enable when applyToGameObject is set, or
 * when called directly. With keepPreviousRenderSetting it remembers the setting that was current
 * before it and re-applies that one on disable; otherwise disabling clears the current setting.
 */
using UnityEngine;

namespace Background.Lighting {
/// <summary>
/// Background 마다 세팅 값을 정의한 컴포넌트: 라이팅맵<LightmapSetting>, 라이팅<RenderSetting>
/// </summary>
	public class BackgroundSetting : MonoBehaviour {
		private GameObject backgroundTarget = null;
		[SerializeField] public bool applyToGameObject = false;
		[SerializeField] public bool applyToTargetBackground = false;
		[SerializeField] public bool applyRenderSettingWhenEditorLoaded = true;
		[SerializeField] public string backgroundTargetName = string.Empty;
		[SerializeField] public LightmapSetting lightmapSetting;
		[SerializeField] public RenderSetting renderSetting;
		
		[SerializeField] public bool keepPreviousRenderSetting = false;
		private BackgroundSetting previous = null;
		[SerializeField]
		public string mapId = string.Empty;
		
		public GameObject BackgroundTarget {
			get { return backgroundTarget; }
			set { backgroundTarget = value;}
		}
		
		public void ApplyTo(GameObject go) {
			if(go != null) {
				if(renderSetting != null)
					renderSetting.Apply();
				
				if(lightmapSetting != null)
					lightmapSetting.Apply(go);
				
				backgroundTarget = go;
				backgroundTargetName = go.name;
				// Read before SetCurrent(this) below, so it captures the predecessor rather than
				// this instance.
				previous = keepPreviousRenderSetting?BackgroundManager.Instance.GetCurrent():null;
				BackgroundManager.Instance.SetCurrent(this);
			}
		}
		
		void OnEnable() {

			if(applyToGameObject) {
				ApplyTo(this.gameObject);
			}
		}
		
		void OnDisable() {
			if(keepPreviousRenderSetting && previous != null) {
				// Making the predecessor's own predecessor current first lets its ApplyTo record
				// that as its previous, so the chain unwinds one step per disable.
				BackgroundManager.Instance.SetCurrent(previous.previous);
				previous.ApplyTo(previous.backgroundTarget);
				BackgroundManager.Instance.SetCurrent(previous);
			}else {
				BackgroundManager.Instance.SetCurrent(null);
			}
		}
	}
}
