/// <summary>
/// Kinds of numbered cells stored in a level file.
/// </summary>
public enum BBSCellType
{
	NONE,
	BRICK,
	TRIANGLE_LT,
	TRIANGLE_RT,
	TRIANGLE_LB,
	TRIANGLE_RB,
	MORE_BALLS
}
