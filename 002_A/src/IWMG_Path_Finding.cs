/**
 * @file IWMG_Path_Finding.cs
 * the interface for Path Finding functions
 */

using UnityEngine;
using System.Collections.Generic;

///interface for Path Finding functions
public interface IWMG_Path_Finding {
	//! Finds the shortest path between two nodes
	List<WMG_Link> FindShortestPathBetweenNodes (WMG_Node fromNode, WMG_Node toNode);
	//! Finds the shortest path between two nodes, taking link weights into account
	List<WMG_Link> FindShortestPathBetweenNodesWeighted (WMG_Node fromNode, WMG_Node toNode, bool includeRadii);
}
