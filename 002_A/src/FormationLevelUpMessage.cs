/// <summary>
/// An empty message type; SetFormationTypeUI re-applies its formation buttons when one is
/// triggered.
/// </summary>
public class FormationLevelUpMessage : BaseMessage
{
}
