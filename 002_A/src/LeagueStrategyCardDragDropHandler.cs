using UnityEngine;

public class LeagueStrategyCardDragDropHandler : MonoBehaviour
{
    /// <summary>
    /// Only a drop of the same card from the list is rejected here; every path returns false.
    /// </summary>
    public bool ChangeLeagueCard(GameObject surface, bool fromList, int dragDropCardId)
    {
        if (fromList)      // 새 카드를 리스트에서 끌어와 놓는경우!
        {
            StrategyCardUI cardUi = surface.GetComponent<StrategyCardUI>();
            if (cardUi != null)
            {
                if (cardUi.cardId == dragDropCardId)      // 같은 카드를 끌어온 경우 드랍 무시
                {
                    return false;
                }
            }
        }

        return false;
    }
}
