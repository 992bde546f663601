/// <summary>
/// Phases of a battle scene, from preparing to the ending.
/// </summary>
public enum BattleState
{
	None,
	Preparing,
	PrepareEnding,
	InBattle,
	CardTargetSelect,
	ShowCard,
	ShowTargetPopup,
	ShowEnding,
	AskContinue,
}
