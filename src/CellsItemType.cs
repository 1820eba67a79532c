/// <summary>
/// Kinds of cells on the board and in the level builder.
/// </summary>
public enum CellsItemType
{
	NONE,
	BRICK,
	TRTL,
	TRTR,
	TRBL,
	TRBR,
	MORE_BALLS,
	LASER,
	PINGPONG,
	REFLECTED
}
