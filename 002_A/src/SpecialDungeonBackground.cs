/*
 * Background for the special dungeon scene. Init shows either the enabled or the disabled object
 * of each configured type. A SpecialDungeonClickMessage plays that type's touch animation and,
 * after the configured length, sends the SpecialDungeonEnterMessage that SceneExploreSpecial
 * handles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpecialDungeonBackground : MonoBehaviour
{
	#region property
	[System.Serializable]
	public class SpecialDungeonObject
	{
		public AreaType type;
		public GameObject EnabledObject;
		public GameObject DisabledObject;
		public Animator AnimationController;
		/// <summary>
		/// Seconds waited after starting the touch animation before the enter message is sent.
		/// </summary>
		public float ClickAnimationLength;
	}

	[SerializeField]
	private GameObject EnabledObjectsParent						= null;

	[SerializeField]
	private GameObject DisabledObjectsParent					= null;

	[SerializeField]
	private List<SpecialDungeonObject> Objects					= new List<SpecialDungeonObject>();

	#endregion

	#region system methods
	void Awake()
    {
		MessagingSystem.Instance.AttachListener(typeof(SpecialDungeonClickMessage), HandleSpecialDungeonClickMessage);
    }

	void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(SpecialDungeonClickMessage), HandleSpecialDungeonClickMessage);
		}
	}
	#endregion

	#region message handler
	private bool HandleSpecialDungeonClickMessage(BaseMessage msg)
	{
		var message = msg as SpecialDungeonClickMessage;
		if (message != null)
		{
			ShowClickAnimation(message.areatype);
			return true;
		}

		return false;
	}
	#endregion

	#region methods
	public void Init(List<AreaType> AvailableAreaTypes)
	{
		// Both parents are switched on so that only the per-type objects decide what is visible.
		EnabledObjectsParent.SetActive(true);
		DisabledObjectsParent.SetActive(true);

		foreach (var _object in Objects)
		{
			var isAvailable		= AvailableAreaTypes.Contains(_object.type);
			_object.EnabledObject.SetActive(isAvailable);
			_object.DisabledObject.SetActive(!isAvailable);
		}
	}

	private void ShowClickAnimation(AreaType type)
	{
		// Uses the first entry with the type; a type without an entry plays nothing and never
		// sends the enter message.
		var specialDungeonObject = Objects.Find(v => v.type == type);
		if (specialDungeonObject != null)
		{
			specialDungeonObject.AnimationController.Play("Touch");
			StartCoroutine(WaitForAnimationEnd(type, specialDungeonObject.ClickAnimationLength));
		}
	}

	private IEnumerator WaitForAnimationEnd(AreaType type, float length)
	{
		// WaitForSeconds follows Time.timeScale. The coroutine stops if this object is disabled or
		// destroyed first, and then no enter message is sent.
		yield return new WaitForSeconds(length);

		MessagingSystem.Instance.TriggerMessage(new SpecialDungeonEnterMessage(type));
	}
	#endregion
}

internal class SpecialDungeonEnterMessage : BaseMessage
{
	public AreaType areaType { get; set; }
	public SpecialDungeonEnterMessage(AreaType areaType)
	{
		this.areaType = areaType;
	}
}
