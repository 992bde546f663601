/// <summary>
/// Chat channels; SceneCommonChat parses them from the tab names.
/// </summary>
public enum ChatType
{
	Default,
	League,
	Guild,
	Local,
	Notify,
}
