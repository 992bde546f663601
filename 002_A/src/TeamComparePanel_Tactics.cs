using UnityEngine;
using VALMEBEX.GameLogic.Character;

/// <summary>
/// Team stance and initial target of the team compare panel. The stance toggles map one to one
/// to orderToggleValues; the last chosen stance is kept in the client data file.
/// </summary>
public class TeamComparePanel_Tactics : MonoBehaviour
{
	private const string ClientDataKey = "TeamCompareTacticsOrder";

	[SerializeField] private UIToggle[]		orderToggles		= null;
	[SerializeField] private HeroOrder[]	orderToggleValues	= null;
	[SerializeField] private GameObject		disabledCover		= null;
	[SerializeField] private GameObject		targetMarker		= null;

	public HeroOrder Order { get; private set; }

	/// <summary>0 or -1 means no initial target.</summary>
	public int InitialTargetHeroId { get; private set; }

	private HeroThumb targetThumb;

	public void Initialize()
	{
		Initialize(0, HeroOrder.None, ModifyDisabledReason.None);
	}

	public void Initialize(int initialTargetHeroId, HeroOrder order, ModifyDisabledReason disableReason)
	{
		InitialTargetHeroId = initialTargetHeroId;
		targetThumb = null;
		if (targetMarker != null)
			targetMarker.SetActive(false);

		bool editable = (disableReason == ModifyDisabledReason.None);
		if (disabledCover != null)
			disabledCover.SetActive(!editable);
		if (orderToggles != null)
		{
			for (int i = 0; i < orderToggles.Length; i++)
			{
				if (orderToggles[i] != null)
					orderToggles[i].enabled = editable;
			}
		}

		SetTeamOrder(order);
	}

	public void SetTeamOrder(HeroOrder order)
	{
		Order = order;
		if (orderToggles == null || orderToggleValues == null)
			return;

		for (int i = 0; i < orderToggles.Length && i < orderToggleValues.Length; i++)
		{
			if (orderToggles[i] != null)
				orderToggles[i].value = (orderToggleValues[i] == order);
		}
	}

	/// <summary>
	/// Restores the stance saved by OnOrderToggleChanged; an empty or unknown value keeps the
	/// current one.
	/// </summary>
	public void LoadClientData()
	{
		string saved = GamePlayer.Instance.GetClientStringData(ClientDataKey);
		int order;
		if (int.TryParse(saved, out order) && System.Enum.IsDefined(typeof(HeroOrder), order))
		{
			SetTeamOrder((HeroOrder)order);
		}
	}

	/// <summary>
	/// NGUI toggle callback: the toggle that turned on sets the stance, which is saved.
	/// </summary>
	public void OnOrderToggleChanged()
	{
		if (UIToggle.current == null || UIToggle.current.value == false || orderToggles == null || orderToggleValues == null)
			return;

		int index = System.Array.IndexOf(orderToggles, UIToggle.current);
		if (index < 0 || index >= orderToggleValues.Length)
			return;

		Order = orderToggleValues[index];
		GamePlayer.Instance.SetClientStringData(ClientDataKey, ((int)Order).ToString());
	}

	/// <summary>
	/// heroId -1 clears the target; the marker follows the chosen hero's thumb.
	/// </summary>
	public void SetInitialTargetThumb(int heroId, HeroThumb target)
	{
		InitialTargetHeroId = heroId;
		targetThumb = (heroId > 0) ? target : null;

		if (targetMarker != null)
		{
			targetMarker.SetActive(targetThumb != null);
			if (targetThumb != null)
				targetMarker.transform.position = targetThumb.transform.position;
		}
	}
}
