/*
 * Pairs an IContainable with a ContainOption; the one-argument constructor chains to the
 * two-argument one with Inclusion as the option.
 */
namespace Battle
{
	using VALMEBEX.Core.NMath;
	using VALMEBEX.GameLogic.Logic;

	public class ContainmentRule
	{
		private IContainable containable;
		private ContainOption containOption;

		public ContainmentRule (IContainable containable) : this (containable, VALMEBEX.GameLogic.Logic.ContainOption.Inclusion)
		{
		}

		public ContainmentRule (IContainable containable, ContainOption containOption)
		{
			// The containable is stored without a null check, and the option cannot be changed
			// after construction.
			this.containable = containable;
			this.ContainOption = containOption;
		}

		public ContainOption ContainOption {
			get {
				return this.containOption;
			}
			private set {
				this.containOption = value;
			}
		}
	}

}
