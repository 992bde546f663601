/// <summary>
/// UIToggle group ids of the client's tab bars (each toggle's group is set on its prefab).
/// </summary>
public enum GroupIdList
{
	TeamManagePopupTabButton = 20,
}
