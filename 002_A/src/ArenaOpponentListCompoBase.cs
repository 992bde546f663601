/*
 * Base for the arena opponent and ranking lists. It holds the scroll view, the grid and the
 * element prefab. BuildList adds count new elements under the grid, and keeps in OpponentList
 * those whose prefab carries ArenaOpponentElement. Init is an empty hook for subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

using Assets.GameClient.Script.Network.Handlers;

public class ArenaOpponentListCompoBase : MonoBehaviour
{
	[SerializeField]	protected UIScrollView					ScrollView					= null;
	[SerializeField]	protected UIGrid						Grid						= null;
	[SerializeField]	protected GameObject					ArenaOpponentElement		= null;

	protected List<ArenaOpponentElement>						OpponentList = new List<ArenaOpponentElement>();

	public virtual void Init() { }

	/// <summary>
	/// Appends without clearing, so calling it twice adds both batches.
	/// </summary>
	protected void BuildList(int count)
	{
		for (int i = 0; i < count; ++i)
		{
			GameObject			go				= NGUITools.AddChild(Grid.gameObject, this.ArenaOpponentElement);
			ArenaOpponentElement	item				= go.GetComponent<ArenaOpponentElement>();
			if (null != item)
			{
				OpponentList.Add(item);
			}
		}
	}
}
