/// <summary>
/// Panel kinds: None is implicitly 0, FullScreen 1 and Popup 2.
/// </summary>
public enum PanelType
{
	None,
	FullScreen	= 1,
	Popup		= 2,
}
