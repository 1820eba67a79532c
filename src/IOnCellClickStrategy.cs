/// <summary>
/// What a level builder cell does when it is set up and when its editor's OK is pressed.
/// </summary>
public interface IOnCellClickStrategy
{
	void Init(MBLBCell mBLBCell, int _row, int _col);
	void OkClicked(MBLBCell mBLBCell, int _row, int _col, CellsItemType type, int int_text);
}
