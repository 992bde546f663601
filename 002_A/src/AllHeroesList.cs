/*
 * Shows the player's reserve heroes in a grid that can be sorted by battle power and filtered by
 * hero type. The sort settings live on the GamePlayer singleton, not on this component. Awake
 * resets them to highest power first with no type filter. Each button handler changes one setting,
 * updates that button's look, then redraws the grid. InitializeSort must run before the buttons
 * are used, because it stores the match type and wires the grid to the drag handler.
 */
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using UnityEngine;

public class AllHeroesList : MonoBehaviour
{
	[SerializeField]
	protected HeroThumbDragDropHandler AllHeroesNode;

	[SerializeField]
	protected TeamManageHeroListGrid HeroListGrid;

	[SerializeField]
	private UIScrollView HeroListScrollView;

	[SerializeField]
	private UISprite ButtonSortPowerArrow;

	[SerializeField]
	private UISprite ButtonSortPowerArrowSelected;

	[SerializeField]
	private UILabel ButtonSortClassText;

	[SerializeField]
	private UILabel ButtonSortClassTextActivated;

	/// <summary>
	/// Set by InitializeSort and passed to every redraw; until then it holds the enum's default
	/// value.
	/// </summary>
	private MatchTypes currentMatchType;

	private void Awake()
	{
		GamePlayer.Instance.ReserveHeroesSortPriority = TargetPriority.BattlePower;
		GamePlayer.Instance.ReserveHeroesSortOrder = PriorityOrder.Highest;
		GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.None;
	}

	public virtual void InitializeSort(MatchTypes matchType)
	{
		currentMatchType = matchType;
		// The grid takes its drag panel and handler from AllHeroesNode, so drags started in this
		// list go through the same handler as the team slots.
		HeroListGrid.DragPanel = AllHeroesNode.DragPanel;
		HeroListGrid.mainHandler = AllHeroesNode;
		SetSortPowerButton();
		SetSortHeroTypeButton();
		RefreshHeroGrid();
	}

	protected virtual void RefreshHeroGrid()
	{
		HeroListGrid.DrawHeroList(currentMatchType, GamePlayer.Instance.ReserveHeroesSortPriority, GamePlayer.Instance.ReserveHeroesSortOrder, GamePlayer.Instance.ReserveHeroesHeroType);
		// The scroll view is optional; when it is assigned, it is moved back to the start so the
		// redrawn list shows from its first entry.
		if ((bool)HeroListScrollView)
		{
			HeroListScrollView.ResetPosition();
		}
	}

	public void OnSortPowerButtonPressed()
	{
		// The power button only flips the direction between Highest and Lowest; the priority stays
		// BattlePower as set in Awake.
		if (GamePlayer.Instance.ReserveHeroesSortOrder == PriorityOrder.Highest)
		{
			GamePlayer.Instance.ReserveHeroesSortOrder = PriorityOrder.Lowest;
		}
		else
		{
			GamePlayer.Instance.ReserveHeroesSortOrder = PriorityOrder.Highest;
		}
		SetSortPowerButton();
		RefreshHeroGrid();
	}

	public void OnSortClassButtonPressed()
	{
		// Each press moves to the next type in a fixed cycle: MeleeDealer, Tanker, Supporter,
		// RangeDealer, MagicDealer, None, then MeleeDealer again. Any value outside these cases is
		// left unchanged.
		switch (GamePlayer.Instance.ReserveHeroesHeroType)
		{
		case HeroTypes.MeleeDealer:
			GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.Tanker;
			break;
		case HeroTypes.Tanker:
			GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.Supporter;
			break;
		case HeroTypes.Supporter:
			GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.RangeDealer;
			break;
		case HeroTypes.RangeDealer:
			GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.MagicDealer;
			break;
		case HeroTypes.MagicDealer:
			GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.None;
			break;
		case HeroTypes.None:
			GamePlayer.Instance.ReserveHeroesHeroType = HeroTypes.MeleeDealer;
			break;
		}
		SetSortHeroTypeButton();
		RefreshHeroGrid();
	}

	private void SetSortPowerButton()
	{
		// Highest draws the arrow flipped vertically and Lowest draws it unflipped; the selected
		// sprite copies the same flip.
		ButtonSortPowerArrow.flip = ((GamePlayer.Instance.ReserveHeroesSortOrder == PriorityOrder.Highest) ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing);
		ButtonSortPowerArrowSelected.flip = ButtonSortPowerArrow.flip;
		((Component)ButtonSortPowerArrow).gameObject.SetActive(value: true);
		((Component)ButtonSortPowerArrowSelected).gameObject.SetActive(value: false);
	}

	private void SetSortHeroTypeButton()
	{
		((Component)ButtonSortClassText).gameObject.SetActive(value: false);
		// None means no type filter, so the label shows the text for All instead.
		if (GamePlayer.Instance.ReserveHeroesHeroType == HeroTypes.None)
		{
			ButtonSortClassTextActivated.text = GameDataUtility.GetHeroTypeString(HeroTypes.All);
		}
		else
		{
			ButtonSortClassTextActivated.text = GameDataUtility.GetHeroTypeString(GamePlayer.Instance.ReserveHeroesHeroType);
		}
	}
}
