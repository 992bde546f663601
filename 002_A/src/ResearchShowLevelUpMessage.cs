/// <summary>
/// Message that carries one research type, set at construction and read-only afterwards.
/// </summary>
internal class ResearchShowLevelUpMessage : BaseMessage
{
    public ResearchShowLevelUpMessage(GamePlayerResearchLab.ResearchType type)
    {
        ResearchType = type;
    }

    public GamePlayerResearchLab.ResearchType ResearchType { get; private set; }
}
