using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// A team layout: one placement per squad slot, in slot order. Positions are for the left team,
	/// measured from the battleground's lower left corner; the right team mirrors them.
	/// </summary>
	public class Formation
	{
		public Formation()
		{
			this.Placements = new List<Placement>();
		}

		public FormationTypes Type { get; set; }

		public List<Placement> Placements { get; set; }

		public int Capacity
		{
			get { return this.Placements.Count; }
		}

		public Placement GetPlacement(int index)
		{
			return this.Placements[index];
		}
	}

	public class Placement
	{
		public FormationBuffPositionType PositionType { get; set; }

		public Vector2 Position { get; set; }
	}
}
