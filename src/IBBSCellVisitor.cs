/// <summary>
/// Visitor over stored level cells, with a Visit overload per cell class.
/// </summary>
public interface IBBSCellVisitor
{
	void Visit(BBSNumberedLevelCell bBSLevelCell);
	void Visit(BBSLazerCell bBSLazerCell);
	void Visit(BBSPingpongCell bBSPingpongCell);
	void Visit(BBSReflectedCell bBSReflectedCell);
}
