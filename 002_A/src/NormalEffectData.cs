/*
 * Data for a standard spawned effect on top of TransformEffectData. It uses either a single asset
 * or a list picked round-robin or at random. It also carries a bone name, a repeat interval, a
 * fixed height and beam settings. Reading EffectAsset in round-robin mode advances an internal
 * index, so each read can return a different asset. HasNullAsset checks whichever asset mode is
 * active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public partial class NormalEffectData : TransformEffectData
{
	public enum ChoiceAssetTypes { roundrobin, random }

	/// <summary>
	/// Not serialized, so it starts at 0 after load and is shared by every EffectAsset read on this
	/// instance.
	/// </summary>
	private int currentAssetIndex; // assetList에서 순환해서 꺼내올 아이템 인덱스.

    [SerializeField]
    private bool _mutipleAssets;
	[SerializeField]
	private ChoiceAssetTypes _choiceAssetType;
	[SerializeField]
	private List<GameObject> _effectAssetList = new List<GameObject>();

    [SerializeField]
    private GameObject _effectAsset;
    [SerializeField]
    private string _boneName;
    [SerializeField]
    private bool _repeat;                   // 단적인 이펙트 사운드
    [SerializeField]
    private int _repeatFrames = 30;
    [SerializeField]
    private bool _useFixedHeight;           // 높이 지정 여부.
    [SerializeField]
    private float _fixedHeight;             // 높이 지정시 높이 지정.
    [SerializeField]
    private bool _isBeam;                   // 빔 모양인지 여부.
    [SerializeField]
    private float _beamLength = 10;         // 만약 빔 길이가 정해진 길이 이상이면  죽이기 빔 길이.
	[SerializeField]
	private bool _beamTextureScaling = false;
	
    public NormalEffectData() : base(EffectTypes.normal)
	{
	}

    public bool MultipleAssets
    {
        get { return _mutipleAssets; }
    }

    public IEnumerable<GameObject> EffectAssetList
    {
        get { return _effectAssetList; }
    }

    public GameObject EffectAsset
    {
        get
        {
			if(_mutipleAssets && _effectAssetList != null && _effectAssetList.Count > 0)
			{
				switch(_choiceAssetType)
				{
					case ChoiceAssetTypes.roundrobin :
						// With three assets the reads give items 0, 1, 2, 0, and so on; the modulo
						// on read also keeps the index in range if the list has shrunk.
						var asset = _effectAssetList[currentAssetIndex % _effectAssetList.Count];
						currentAssetIndex = (currentAssetIndex + 1) % _effectAssetList.Count;
						return asset;
						
					case ChoiceAssetTypes.random :
						// The integer overload of Random.Range excludes the upper bound, so any
						// index from 0 to Count-1 can come back.
						return _effectAssetList[UnityEngine.Random.Range(0, _effectAssetList.Count)];
				}
			}

			// Used when multiple mode is off or the list is null or empty.
			return _effectAsset; 			
		}
    }

    public string BoneName
    { get { return _boneName; } }

    public bool IsRepeatCreation { get { return _repeat; } }

    public int RepeatFrame { get { return _repeatFrames; } }

    public bool UseFixedHeight { get { return _useFixedHeight; } }

    public float FixedHeight { get { return _fixedHeight; } }

    public bool IsBeam { get { return _isBeam; } }

    public float BeamLength { get { return _beamLength; } }

	public bool BeamTextureScaling{ get{ return _beamTextureScaling; } }

    public override bool HasNullAsset()
    {
        // In multiple mode a null or empty list, or any null element, counts as missing, and the
        // single _effectAsset is not checked.
        if (_mutipleAssets) return (null == _effectAssetList || _effectAssetList.Count == 0 || _effectAssetList.Exists(a => null == a));
        else return null == _effectAsset;
    }
}
