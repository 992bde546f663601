/// <summary>
/// How a visual's animation is played.
/// </summary>
public enum AnimationPlayType
{
}
