// -------------------------------------------------------
// 매터리얼 이펙트 데이터.
// Parameter를 어떤 프로퍼티에 넣을 것인지 하려했지만, 이러면 스크립트 수준에서 만들어야 하므로 나중에.
// 그래서 쉐이더에 유니크한 파라메테를 지정하면
// -------------------------------------------------------
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MaterialEffectData : EffectData
{
    /// <summary>
    /// Selects which pair, floats or Vector4s, MaterialProperty uses.
    /// </summary>
    public enum PropertyTypes { Float, Vector4 }

    [Serializable]
    public class MaterialProperty
    {
		public PropertyTypes PropType;
		public string PropName = string.Empty;
        public float FloatStart;
        public float FloatEnd;
        
        public Vector4 Vector4Start = Vector4.zero;
        public Vector4 Vector4End = Vector4.zero;
    }

    /// <summary>
    /// Zero-based slot in the renderer's material array that gets swapped.
    /// </summary>
    [SerializeField]
    private int _materialIndex;             // 몇번 째 매터리얼 교체.
    [SerializeField]
    private bool _replaceMaterial = true;   // true면 교체. false면 단순히 eff 매터리얼 사용.
    [SerializeField]
    private bool _removeMaterial;           // 매터리얼 날려.
    [SerializeField]
	private bool _mainObjectOnly;           // 단독 오브젝트만 적용.(주로 probuilder)
	[SerializeField]
	private bool _nullMaterial;				// 매터리얼 초기화
    [SerializeField]
    private string _materialAssetPath = string.Empty;                  // 사용할 머테리얼 패스.
    [SerializeField]
    private bool _disableConditionAnimator = true;          // 컨디션으로 변경되는 거 막는데. 굳이 기본로딩해서랑 겹치게 하지 말자.
    [SerializeField]
    private bool _revertMaterial = true;     // 원래 매터리얼로 재성.
    [SerializeField]
    private bool _easingProperties = true;     // easing로 property 보간

    /// <summary>
    /// Each entry sets a shader property from its start to its end value; EasingProperties says
    /// whether the values are eased between them.
    /// </summary>
    [SerializeField]
    private List<MaterialProperty> _props;

    public MaterialEffectData() : base(EffectTypes.material) { }

    public bool ReplaceMaterial { get { return _replaceMaterial; } }
    public int MaterialIndex { get { return _materialIndex; } }
    public string MaterialAssetPath { get { return _materialAssetPath; } }
    public bool _DisableConditionAnimator { get { return _disableConditionAnimator; } }
    public bool RemoveMaterial { get { return _removeMaterial; } }
    public bool RevertMaterial { get { return _revertMaterial; } }
    public bool MainObjectOnly { get { return _mainObjectOnly; } }
	public bool NullMaterial{ get{ return _nullMaterial; } }
    public List<MaterialProperty> Properties { get { return _props; } }

    public bool EasingProperties { get { return _easingProperties; } }
    
    public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
    {        
        return new MaterialEffectEntry(this, source, target, option);
    }
}
