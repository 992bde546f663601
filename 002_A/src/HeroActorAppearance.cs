/*
 * Collects the skinned mesh parts of a hero actor, drives their Animators by condition state name,
 * and swaps or restores one material slot on them. InitWithActor must run first, because it fills
 * the part list that ForEach, ForEachAnimator and ForEachSkinnedMeshRenderer walk. Every other
 * method routes through those walkers, using the mainPart/subPart filters. Play records the last
 * non-outline state so IsPlaying can answer, while SetDefault, PlayDefault and OnEnable replay
 * stored defaults. PlayUVAni combines these pieces to show the victory material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.Core;
using Object = UnityEngine.Object;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;

public class HeroActorAppearance
{
	/// <summary>
	/// One renderer under the actor, with its Animator if it has one and the bookkeeping that
	/// ReplaceMaterial and RevertMaterial need for material slot swaps.
	/// </summary>
	public class Part
	{
		/// <summary>
		/// True only for the renderer whose object name equals BaseActorName exactly; the
		/// mainPart/subPart flags of the walkers select on this.
		/// </summary>
		public bool main;

		public SkinnedMeshRenderer r;

		public Animator a;

		/// <summary>
		/// Material that sat in the swapped slot before the last ReplaceMaterial; RevertMaterial
		/// writes it back when matReplaced is set.
		/// </summary>
		public Material originMat;

		public Material mat;

		public bool matReplaced;
	}

	private List<HeroActorAppearance.Part> parts;

	private HeroActor actor;

	/// <summary>
	/// Last condition passed to Play that is not an outline; outlines play on the same Animators
	/// but do not overwrite this, so IsPlaying compares against body state only.
	/// </summary>
	private string bodyState = string.Empty;

	public string DefaultBodyState
	{
		get;
		set;
	}

	public string DefaultOutline
	{
		get;
		set;
	}

	public void InitWithActor(HeroActor actor)
	{
		this.actor = actor;
		// Rebuilding the list means calling this again discards earlier parts and their saved
		// original materials.
		parts = new List<HeroActorAppearance.Part>();
		SkinnedMeshRenderer[] componentsInChildren = actor.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			SkinnedMeshRenderer skinnedMeshRenderer = componentsInChildren[i];
			// Only renderers whose object name starts with the actor's base name become parts,
			// e.g. base name X gives X as main and X_weapon as a sub part; other renderers are
			// left out of every walker.
			if (skinnedMeshRenderer.gameObject.name.StartsWith(actor.BaseActorName))
			{
				parts.Add(new HeroActorAppearance.Part()
				{
					main = (skinnedMeshRenderer.gameObject.name == actor.BaseActorName),
					r = skinnedMeshRenderer,
					a = skinnedMeshRenderer.gameObject.GetComponent<Animator>()
				});
			}
			// The shader switch below runs for every renderer in the hierarchy, not just the
			// collected parts, and is skipped for both boss entity types so they keep their own
			// shaders.
			if (!(actor.EntityId.EntityType == BattleEntityType.PvEBoss || actor.EntityId.EntityType == BattleEntityType.RaidBoss))
            {
				// Quality and cartoon-render options default to 1 when unset; the two flags pick
				// one of four shaders, e.g. quality on and outlines off gives the NoOutLine
				// variant.
				bool flag = (PlayerPrefs.GetInt("option_quality", 1) == 1);
				bool flag2 = (PlayerPrefs.GetInt("option_cartoonrender", 1) == 1);   //  flag2 == render cartoon outlines?
				Shader shader = null;
				if (flag)
				{
					shader = (flag2 ? Shader.Find("FM_Shader/FM_2Ch_Cha") : Shader.Find("FM_Shader/FM_2Ch_Cha_NoOutLine"));
				}
				else
				{
					shader = (flag2 ? Shader.Find("FM_Shader/FM_2Ch_Cha_NoReflection") : Shader.Find("FM_Shader/FM_2Ch_Cha_NoOutLineReflection"));
				}
				foreach (var materialPerPart in skinnedMeshRenderer.materials)
                {
					materialPerPart.shader = shader;
                }
			}
		}
	}

	public void SetDefault(HeroConditions bodyState, HeroConditions outline)
	{
		this.SetDefault(bodyState.ToString(), outline.ToString());
	}

	public void SetDefault(string bodyState, string outline)
	{
		this.DefaultBodyState = bodyState;
		this.DefaultOutline = outline;
	}

	public void PlayDefault()
	{
		// Outline is played before body state; only the second call updates bodyState when
		// DefaultOutline is an outline condition.
		this.Play(this.DefaultOutline, true, true);
		this.Play(this.DefaultBodyState, true, true);
	}

	public void Play(string conditionName, bool mainPart = true, bool subPart = true)
	{
		if (!ConditionEffectData.IsOutline(conditionName))
		{
			this.bodyState = conditionName;
		}
		this.ForEach(delegate(HeroActorAppearance.Part p)
        {
			// Disabled Animators are skipped, so after EnableAnimator(false) no state is played
			// until the Animators are enabled again.
			if (p != null && p.a != null && p.a.enabled)
			{
				p.a.Play(conditionName);
			}
		}, mainPart, subPart);
	}

	public bool IsPlaying(string conditionName)
	{
		// Ordinal comparison, so this is an exact, case-sensitive match against the stored body
		// state.
		return string.CompareOrdinal(conditionName, this.bodyState) == 0;
	}

	public void SetPropertyBool(string propName, bool value, bool mainPart = true, bool subPart = true)
	{
		this.ForEachAnimator(delegate(Animator a)
        {
			a.SetBool(propName, value);
		}, mainPart, subPart);
	}

	public void SetPropertyInt(string propName, int value, bool mainPart = true, bool subPart = true)
	{
		this.ForEachAnimator(delegate(Animator a)
		{
			a.SetInteger(propName, value);
		}, mainPart, subPart);
	}

	public void SetPropertyFloat(string propName, float value, bool mainPart = true, bool subPart = true)
	{
		this.ForEachAnimator(delegate(Animator a)
		{
			a.SetFloat(propName, value);
		}, mainPart, subPart);
	}

	public void EnableAnimator(bool enable, bool mainPart = true, bool subPart = true)
	{
		this.ForEachAnimator(delegate(Animator a)
		{
			a.enabled = enable;
		}, mainPart, subPart);
	}

	public void ForEach(Action<HeroActorAppearance.Part> func, bool mainPart = true, bool subPart = true)
	{
		if (this.parts == null)
		{
			return;
		}
		foreach (HeroActorAppearance.Part current in this.parts)
		{
			if (current != null)
			{
				// A part is visited when it is main and mainPart is set, or is a sub part and
				// subPart is set; passing both false visits nothing.
				if ((current.main && mainPart) || (!current.main && subPart))
				{
					func(current);
				}
			}
		}
	}

	public void ForEachAnimator(Action<Animator> func, bool mainPart = true, bool subPart = true)
	{
		if (this.parts == null)
		{
			return;
		}
		foreach (HeroActorAppearance.Part current in this.parts)
		{
			if (current != null)
			{
				if ((current.main && mainPart) || (!current.main && subPart))
				{
					if (current.a != null)
					{
						func(current.a);
					}
				}
			}
		}
	}

	public void ForEachSkinnedMeshRenderer(Action<SkinnedMeshRenderer> func, bool mainPart = true, bool subPart = true)
	{
		if (this.parts == null)
		{
			return;
		}
		foreach (HeroActorAppearance.Part current in this.parts)
		{
			if (current != null)
			{
				if ((current.main && mainPart) || (!current.main && subPart))
				{
					if (current.r != null)
					{
						func(current.r);
					}
				}
			}
		}
	}

	public void OnEnable()
	{
		// Nothing plays until SetDefault has stored a body state.
		if (!string.IsNullOrEmpty(this.DefaultBodyState))
		{
			this.Play(this.DefaultBodyState, true, true);
		}
	}

	public void ReplaceMaterial(Material mat, int matIndex, bool makeNull = false, bool mainPart = true, bool subPart = true)
	{
		// A null material is applied only when makeNull is set; otherwise the call does nothing.
		if (mat == null && !makeNull)
		{
			return;
		}
		this.ForEach(delegate(HeroActorAppearance.Part p)
        {
			// Parts without a renderer or with fewer than matIndex+1 slots are skipped, e.g.
			// matIndex 1 on a one-material renderer.
			if (p.r == null || p.r.materials == null || p.r.materials.Length <= matIndex)
			{
				return;
			}
			// The array is edited and then assigned back, since changing entries of the array read
			// from materials does not by itself change the renderer.
			Material[] materials = p.r.materials;
			p.mat = mat;
			// Each call records whatever currently occupies the slot as originMat.
			p.originMat = materials[matIndex];
			materials[matIndex] = mat;
			p.matReplaced = true;
			p.r.materials = materials;
		}, mainPart, subPart);
	}

	public void RevertMaterial(int matIndex, bool mainPart = true, bool subPart = true)
	{
		this.ForEach(delegate(HeroActorAppearance.Part p)
        {
			if (p.matReplaced && p.r != null)
			{
				Material[] materials = p.r.materials;
				// Puts back into the given slot the material that ReplaceMaterial saved for this
				// part.
				materials[matIndex] = p.originMat;
				p.r.materials = materials;
			}
		}, mainPart, subPart);
	}

	public void PlayUVAni(bool thinOutline)
	{
		if (thinOutline)
		{
			// Making fx_outline_thin the default outline means later PlayDefault calls keep the
			// thin outline.
			this.DefaultOutline = HeroConditions.fx_outline_thin.ToString();
			this.ForEachAnimator(delegate(Animator a)
			{
				a.Play(HeroConditions.fx_outline_thin.ToString());
			}, true, true);
		}
		EtcBehaviorVisualData etcEffectData = this.actor.EffectRepository.GetEtcEffectData(EtcBehaviorTypes.victory);
		if (etcEffectData != null)
		{
			// Only the first condition-type effect of the victory visual data is used, and only if
			// it names a material asset path.
			List<EffectData> effectDataListAll = etcEffectData.GetEffectDataListAll((EffectData e) => e.EffectType == EffectTypes.condition);
			if (effectDataListAll != null && effectDataListAll.Count > 0)
			{
				ConditionEffectData conditionEffectData = effectDataListAll[0] as ConditionEffectData;
				if (conditionEffectData != null && !string.IsNullOrEmpty(conditionEffectData.MaterialAssetPath))
				{
					Material material = ResourceWrapper.Load<Material>(conditionEffectData.MaterialAssetPath);
					if (material != null)
					{
						// Animators are disabled before the swap; Play then skips them until they
						// are enabled again.
						this.EnableAnimator(false, true, true);
						// Slot 0 of every part gets the loaded material.
						this.ReplaceMaterial(material, 0, false, true, true);
						if (thinOutline)
						{
							this.ForEachSkinnedMeshRenderer(delegate(SkinnedMeshRenderer r)
                            {
								MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
								// Reading the existing block first keeps other per-renderer
								// overrides while the outline width is set to 0.02 without editing
								// the material itself.
								r.GetPropertyBlock(materialPropertyBlock);
								materialPropertyBlock.SetFloat("_OutLine_Width", 0.02f);
								r.SetPropertyBlock(materialPropertyBlock);
							}, true, true);
						}
					}
				}
			}
		}
	}
}
