/*
 * Wraps a MessageText in a small class hierarchy. MessageBase holds the text and ToString returns
 * it. Each subclass keeps the objects it is built from and sets the text through
 * NewStatisticsKey(team) in its constructor.
 */
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;

namespace Battle
{
	public abstract partial class MessageBase
	{
		#region fields - per battle

		protected MessageText message;

		#endregion

		#region Constructor/Unitialization/Override

		protected MessageBase() {}

		#endregion

		public override string ToString()
		{
			// Relies on message being set, which both subclass constructors do.
			return this.message.ToString();
		}
	}

	public class SourcedMessage : MessageBase
	{
		private BattleBase _card;

		public SourcedMessage(BattleBase card, string team)
		{
			this._card = card;
			this.message = NewStatisticsKey(team);
		}
	}

	public class TargetedMessage : MessageBase
	{
		private Team _card;

		private Hero2 _extraValue;

		private Hero2 _val2;

		public TargetedMessage(Team card, Hero2 val, string team)
		{
			this._card = card;
			this._val2 = val;
			// Only _val2 takes the Hero2 argument; _extraValue is explicitly left null.
			this._extraValue = null;
			this.message = NewStatisticsKey(team);
		}
	}
}
