/*
 * A hero-thumb drag item. It records its match type as the handler's current mode, reports drag
 * progress to a TeamManagePopupDragDropHandler when that is the main handler, and on release lets
 * mainHandler.ChangeTeamhero apply the drop. Items whose object name starts with "Hero_" act as
 * drop targets in that popup, so they never send the popup callbacks themselves.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class HeroThumbDragDropItem : UIDragDropItem
{
	public MatchTypes matchType;
	public int HeroIndex;
    public int HeroId = -1;
	private int SkinId = 0;

	public HeroThumbDragDropHandler mainHandler;
	public GameObject DragPanel;

	/// <summary>
	/// Static and dereferenced on every release, so it must be assigned before any drag ends.
	/// </summary>
	public static GameObject SourceObject = null;

	protected override void OnDragDropStart()
	{
		if (matchType != MatchTypes.None)
		{
			HeroThumbDragDropHandler.currentMode = matchType;
		}

		PlayerHero hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(HeroIndex);
		// Cached here so that the move callbacks can pass the skin without looking the hero up
		// again each frame.
		SkinId = hero.SkinId;

		if(this.mainHandler is TeamManagePopupDragDropHandler && !this.name.StartsWith("Hero_"))
		{
			TeamManagePopupDragDropHandler handler = this.mainHandler as TeamManagePopupDragDropHandler;
			handler.OnThumbDragStart(HeroId, SkinId);
		}

		// The item is reparented under DragPanel before the base drag starts.
		this.gameObject.transform.parent = this.DragPanel.transform;
		base.OnDragDropStart();
	}

	protected override void OnDragDropMove(Vector2 delta)
	{
		if(this.mainHandler is TeamManagePopupDragDropHandler && !this.name.StartsWith("Hero_"))
		{
			TeamManagePopupDragDropHandler handler = this.mainHandler as TeamManagePopupDragDropHandler;
			GameObject hoveredObject = UICamera.hoveredObject;
			if(hoveredObject != null &&
				hoveredObject != this.gameObject &&
				hoveredObject.GetComponent<HeroThumbDragDropItem>() != null &&
				hoveredObject.name.StartsWith("Hero_"))
			{
				int hoveredHeroId = hoveredObject.GetComponent<HeroThumbDragDropItem>().HeroId;
				// Hovering over a target with the same hero id is reported as -1, meaning no
				// distinct hovered hero.
				if(hoveredHeroId == this.HeroId)
					hoveredHeroId = -1;
				handler.OnThumbDragHoveredStart(HeroId, SkinId, hoveredHeroId);
			}
			else
			{
				handler.OnThumbDragStart(HeroId, SkinId);
			}
		}
		base.OnDragDropMove(delta);
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		if(mainHandler.ChangeTeamhero(surface))
		{
			//동료 변경 성공시 컨티뉴~
		}
		else
		{
			// When a drop fails during the team-manage tutorial, the tutorial's drag step is
			// reset.
			if(TutorialManager.Instance.IsMetaActive("teammanage_hardcode"))
			{
				TutorialManager.Instance.InitDragStep();
			}
		}
		// SourceObject is shifted back by HeroThumb.DraggableIndicateOffset on x and y, and z is
		// kept.
		Vector3 pos = SourceObject.transform.localPosition;
		SourceObject.transform.localPosition = new Vector3(
			pos.x - HeroThumb.DraggableIndicateOffset.x,
			pos.y - HeroThumb.DraggableIndicateOffset.y,
			pos.z);

		if(this.mainHandler is TeamManagePopupDragDropHandler && !this.name.StartsWith("Hero_"))
		{
			TeamManagePopupDragDropHandler handler = this.mainHandler as TeamManagePopupDragDropHandler;
			handler.OnThumbDragEnd();
		}
		base.OnDragDropRelease(surface);
	}

}
