/*
 * Message naming the clicked hero thumbnail by index, hero id and team side, all fixed at
 * construction. The shorter constructors chain to the full one, defaulting the id to 0 and the
 * side to TeamSide.None.
 */
using VALMEBEX.GameLogic.Logic;

internal class HeroThumbClickedMessage : BaseMessage
{
    public int HeroIndex
    {
        get;
        private set;
    }

    public int HeroId
    {
        get;
        private set;
    }

    public TeamSide TeamSide
    {
        get;
        private set;
    }

    public HeroThumbClickedMessage() : this(0, 0, TeamSide.None)
    {
    }

    public HeroThumbClickedMessage(int heroIndex) : this(heroIndex, 0, TeamSide.None)
    {
    }

    public HeroThumbClickedMessage(int heroIndex, int heroId) : this(heroIndex, heroId, TeamSide.None)
    {
    }

    public HeroThumbClickedMessage(int heroIndex, int heroId, TeamSide teamSide)
    {
        HeroIndex = heroIndex;
        HeroId = heroId;
        TeamSide = teamSide;
    }
}
