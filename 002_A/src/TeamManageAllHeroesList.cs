/*
 * All-heroes list for the team-manage popup; it gives the match type to its drag-drop handler
 * before the base setup draws the list.
 */
using VALMEBEX.GameLogic.Data;

public class TeamManageAllHeroesList : AllHeroesList
{
	private TeamManagePopupDragDropHandler DragDropHandler;

	public override void InitializeSort(MatchTypes matchType)
	{
		DragDropHandler = (AllHeroesNode as TeamManagePopupDragDropHandler);
		if (DragDropHandler != null)
		{
			DragDropHandler.currentMatchType = matchType;
		}
		base.InitializeSort(matchType);
	}
}
