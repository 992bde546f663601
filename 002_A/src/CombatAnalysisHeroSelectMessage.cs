/// <summary>
/// Message object carrying a team side flag and a hero id, both settable after construction.
/// </summary>
internal class CombatAnalysisHeroSelectMessage : BaseMessage
{
    public CombatAnalysisHeroSelectMessage(bool leftTeam, int heroId)
    {
        IsLeftTeam = leftTeam;
        HeroId = heroId;
    }

    public bool IsLeftTeam { get; set; }
    public int HeroId { get; set; }    
}
