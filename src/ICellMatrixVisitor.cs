/// <summary>
/// Visitor over cell models, with a visit overload for each of five item classes.
/// </summary>
public interface ICellMatrixVisitor
{
    void visit(MoreBallsCellItem moreBallsCellItem);
    void visit(ReflectedCellItem reflectedCellItem);
    void visit(PingpongCellItem pingpongCellItem);
    void visit(LaserCellItem laserCellItem);
    void visit(NumberdCellItem numberdCellItem);
}
