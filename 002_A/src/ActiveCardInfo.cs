/*
 * Holds the state of one strategy card slot: the card and target ids, an activated flag, and the
 * UI widgets that show the card, all as plain settable properties.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Logic;

public class ActiveCardInfo
{
    public ActiveCardInfo() { }

    public int CardId { get; set; }

    public EntityId TargetId { get; set; }

    public bool Activated { get; set; }

    public GameObject GameObj { get; set; }

    public UITexture texture { get; set; }

    public UILabel name { get; set; }

    public UILabel remain { get; set; }

    public UISprite screen { get; set; }

    public GameObject hidden { get; set; }

    public int colorIndex { get; set; }

    public bool isLeft { get; set; }


}
