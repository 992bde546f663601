/// <summary>
/// Task states 0 to 6; a default value is None, and Error and Failed are distinct.
/// </summary>
enum TaskState
{
	None	= 0,
	Started	= 1,
	Running	= 2,
	Error	= 3,
	Stopped	= 4,
	Failed	= 5,
	Success	= 6,
}
