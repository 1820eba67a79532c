/// <summary>
/// A cell stored in a level file.
/// </summary>
public interface IBBSLevelCell
{
	void Accept(IBBSCellVisitor visitor);
}
