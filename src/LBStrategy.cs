/*
 * Links editor cells to an LBCellsCollection. Each cell loads its stored type through Init and is
 * remembered, OkClicked writes a new value to the collection before redrawing the cell, and type
 * changes are broadcast to every remembered cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class LBStrategy : IOnCellClickStrategy
{
	private LBCellsCollection _collection;
	private List<MBLBCell> mb_cells = new List<MBLBCell>();
	

	public LBStrategy (LBCellsCollection collection)
	{
		this._collection = collection;
	}


	public void Init (MBLBCell mBLBCell, int _row, int _col)
	{
		var info = this._collection.GetDataAtIndex (_row, _col);

		mBLBCell.UpdateCurrentCellType (info.Type, info.Text);

		// A cell that calls Init twice is listed twice.
		mb_cells.Add (mBLBCell);
	}

	public void OkClicked (MBLBCell mBLBCell, int _row, int _col, CellsItemType type, int int_text)
	{
		_collection.UpdateOrCreateCell (_row, _col, new LBCellsCollection.CellData (type, int_text));

		mBLBCell.UpdateCurrentCellType (type, int_text);
	}


    public void UpdateTypeForAllEditableCells(CellsItemType type)
    {
        foreach(var i in mb_cells)
        {
            i.UpdateEditableType(type);
        }
    }
}
