/// <summary>
/// A level's objective.
/// </summary>
public enum BBSLevelObj
{
	CLEAR_LEVEL
}
