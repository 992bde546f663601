/*
 * Message carrying the list of recommended arena opponents. The list is set once in the
 * constructor and can only be read from outside.
 */
using System.Collections.Generic;

using Assets.GameClient.Script.Network.Handlers;

public class ArenaRecommendOpponentsMessage : BaseMessage
{
	public ArenaRecommendOpponentsMessage(List<A.ArenaOpponentInfo> teams)
	{
		TeamList = teams;
	}

	public List<A.ArenaOpponentInfo> TeamList
	{
		get;
		private set;
	}
}
