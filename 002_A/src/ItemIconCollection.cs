/*
 * Item icon subtype that only adds a serialized holding-indicator sprite field.
 */
using UnityEngine;

public class ItemIconCollection : ItemIconUI
{
	[SerializeField]
	private UISprite CurrentHoldingIndicator;
}
