/// <summary>
/// Grade-up progress states, with None as the zero default value.
/// </summary>
public enum GradeUpStates
{
	None,
	GradeUpAvailable,
	GradeUpProcessing,
	GradeUpFinished
}
