/// <summary>
/// Message carrying a hero index, set once by its constructor.
/// </summary>
public class SelectSpecterChaseJoinHeroMessage : BaseMessage
{
	public int HeroIndex;

	public SelectSpecterChaseJoinHeroMessage(int heroIndex)
	{
		HeroIndex = heroIndex;
	}
}
