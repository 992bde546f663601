/*
 * Serializable set of scene render values that Apply copies onto Unity's global RenderSettings, so
 * whichever instance applied last defines fog, ambient light, skybox, halo and flare for the whole
 * scene.
 */
using System;
using UnityEngine;

namespace Background.Lighting {
	[Serializable]
	public class RenderSetting {
		[SerializeField] public bool fog = true;
		[SerializeField] public Color fogColor = new Color(0.537f, 0.32f, 0f, 1f);
		[SerializeField] public FogMode fogMode = FogMode.Linear;
		[SerializeField] public float fogDensity = 1f;
		[SerializeField] public float linearFogStart = 0f;
		[SerializeField] public float linearFogEnd = 250f;
		[SerializeField] public Color ambientLight = new Color(0.5f, 0.5f, 0.5f, 1f);
		[SerializeField] public Material skyboxMaterial = null;
		[SerializeField] public float haloStrength = 0.5f;
		[SerializeField] public float flareStrength = 1.0f;
		[SerializeField] public Texture2D haloTexture;
		[SerializeField] public Texture2D spotCookie = null;
		[SerializeField] public float flareFadeSpeed = 3f;
		
		public void Apply() {
			RenderSettings.fog = fog;
			RenderSettings.fogColor = fogColor;
			RenderSettings.fogMode = fogMode;
			// fogDensity affects only the exponential fog modes; the start and end distances below
			// are used by Linear mode.
			RenderSettings.fogDensity = fogDensity;
			RenderSettings.fogStartDistance = linearFogStart;
			RenderSettings.fogEndDistance = linearFogEnd;
			RenderSettings.ambientLight = ambientLight;
			// A null material leaves the scene with no skybox.
			RenderSettings.skybox = skyboxMaterial;
			RenderSettings.haloStrength = haloStrength;
			RenderSettings.flareStrength = flareStrength;
			RenderSettings.flareFadeSpeed = flareFadeSpeed;
		}
	}	
}
