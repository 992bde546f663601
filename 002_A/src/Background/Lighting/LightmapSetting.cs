/*
 * Holds lightmap data for one background and applies it to a target hierarchy. Apply installs the
 * textures as the scene's global lightmap array, then points named renderers at entries of that
 * array with their scale and offset, then sets the main light's alreadyLightmapped flag. Paths are
 * resolved relative to the target's transform, and missing paths, renderers or lights are skipped.
 */
using System;
using UnityEngine;

namespace Background.Lighting {
	[Serializable]
	public class LightmapInfo {
		public string rendererPath;
		public int lightmapIndex = 0;
		public Vector4 lightmapScaleOffset = Vector4.zero;
	}
	
	[Serializable]
	public class MainLight {
		public string mainLightPath;
		public bool alreadyLightmapped = false;
	}
	
	[Serializable]
	public class LightmapSetting {
		[SerializeField]
		public Texture2D[] lightmaps;

		[SerializeField]
		public LightmapInfo[] lightmapInfoArray;

		[SerializeField]
		public MainLight mainLight;

		public void Apply(GameObject go){
			ApplyLightmaps();
			ApplyLightmapInfo(go);
			ApplyMainLight(go);
		}

		private void ApplyLightmaps(){
			// A null or empty array leaves the scene's existing lightmaps in place.
			if(lightmaps!=null && lightmaps.Length>0){
				LightmapData[] data = new LightmapData[lightmaps.Length];
				for(int i=0;i<lightmaps.Length;i++){
					data[i]=new LightmapData();
					data[i].lightmapFar = lightmaps[i];
				}
				LightmapSettings.lightmaps = data;
			}
		}

		private void ApplyLightmapInfo(GameObject go){
			if(lightmapInfoArray != null && lightmapInfoArray.Length > 0){ 
                for(int i=0;i<lightmapInfoArray.Length;i++){ 
                    if(!string.IsNullOrEmpty(lightmapInfoArray[i].rendererPath)){ 
                        Transform transform = go.transform.FindChild(lightmapInfoArray[i].rendererPath);
						if(transform != null){
							// Every sibling with the same name as the found child gets the values,
							// since FindChild returns just one of them.
							foreach(Transform t in transform.parent){
								if( t.name == transform.name ){
									MeshRenderer renderer = t.GetComponent<MeshRenderer>();
									if(renderer != null){
										// Index into the array installed by ApplyLightmaps, which
										// is why that step runs first in Apply.
										renderer.lightmapIndex = lightmapInfoArray[i].lightmapIndex;
										renderer.lightmapScaleOffset = lightmapInfoArray[i].lightmapScaleOffset;
									}
								}
							}
						}
					}
				}
			}
		}
		
		private void ApplyMainLight(GameObject go) {
			if(mainLight != null && !string.IsNullOrEmpty(mainLight.mainLightPath)) {
				Transform transform = go.transform.FindChild(mainLight.mainLightPath);
				if(transform != null) {
					Light light = transform.GetComponent<Light>();
					if(light != null) {
						// Set to whatever MainLight.alreadyLightmapped holds.
						light.alreadyLightmapped = mainLight.alreadyLightmapped;
					}
				}
			}
		}
	}
}
