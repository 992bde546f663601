/*
 * Carries the id of a chosen hero so a listener can open that hero's info popup.
 */
using UnityEngine;

public class CollectionHeroSelectedMessage : BaseMessage
{
    public int HeroId;

    public CollectionHeroSelectedMessage(int heroId)
    {
        HeroId = heroId;
    }
}
