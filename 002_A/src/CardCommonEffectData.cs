/*
 * Stores a card's shared effect settings as a component: an id, a name, frame timings, three
 * behavior flags and an EffectDataHolder. UpdateVersion bumps a serialized version counter.
 */
using UnityEngine;

public class CardCommonEffectData : MonoBehaviour
{
	#region Serialized Field

	[SerializeField]
	private int cardId;
	
	[SerializeField]
	private string cardName;
	
	[SerializeField]
	private int cardEffectFrame = 30;
	
	[SerializeField]
	private int intervalFrame = 15;

	[SerializeField]
	private bool lengthenCardEffectFrame;

	[SerializeField]
	private bool willPlayEffectsRespectively;

	[SerializeField]
	private bool areaEffectToCenter;

	[SerializeField]
	private EffectDataHolder holder;
	
	[SerializeField] 
	private int version = 1;

	#endregion Serialized Field
	
	#region Property

	public int CardId { get { return cardId; } set { cardId = value; } }
	
	public string CardName { get { return cardName; } set { cardName = value; } }

	public int CardEffectFrame { get { return cardEffectFrame; } }

	public int IntervalFrame { get { return intervalFrame; } }

	public bool LengthenCardEffectFrame { get { return lengthenCardEffectFrame; } }

	public bool WillPlayEffectsRespectively { get { return willPlayEffectsRespectively; } }

	public bool AreaEffectToCenter { get { return areaEffectToCenter; } }
	
	/// <summary>
	/// This is an auto-property, so Unity does not serialize it and it lives only at runtime.
	/// </summary>
	public bool Modified{ get; set; }
	
	public EffectDataHolder Holder
	{
		// Creates an empty holder when the field is null, so callers of Holder and AfterLoad never
		// get null.
		get
		{
			if (holder == null)
			{
				holder = new EffectDataHolder();
			}
			
			return holder;
		}
	}

	#endregion Property
	
	#region Method
	
	public void UpdateVersion()
	{
		++version;
	}
	
	/// <summary>
	/// Forwards the post-load step to the holder, creating one first if none exists.
	/// </summary>
	public void AfterLoad()
	{
		Holder.AfterLoad();
	}

	#endregion Method
}
