/*
 * Event data holding a single energy value that is fixed at construction.
 */
using System;

class EnergyChangedEventArgs : EventArgs
{
	public EnergyChangedEventArgs(int energy)
	{
		Energy = energy;
	}

	public int Energy { get; private set; }
}
