/// <summary>
/// A cell model held in the CellsMatrix.
/// </summary>
public interface ICellMatrix
{
    int Row { get; }
    int Col { get; }
    void Accept(ICellMatrixVisitor visitor);
}
