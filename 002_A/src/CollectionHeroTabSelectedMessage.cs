/*
 * Carries the chosen hero class tab and sort direction; SceneCollectionHeroes rebuilds its hero
 * list from both fields.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Character;

public class CollectionHeroTabSelectedMessage : BaseMessage
{
    public HeroTypes HeroType;
    public bool SortDescending;

    public CollectionHeroTabSelectedMessage(HeroTypes type, bool sortDescending)
    {
        HeroType = type;
        SortDescending = sortDescending;
    }
}
