/*
 * Holds a level editor's cell grid as a sparse map from row to column to CellData and converts it
 * to and from a BBSLevel. The constructor runs a CellVisitor over every loaded cell and stores the
 * result. GetDataAtIndex and UpdateOrCreateCell read and write single positions, and
 * GenerateBBSLevel walks the map back into level cells. Numbered cells are translated through
 * DataCenter's two type maps, while laser, pingpong and reflected cells are handled directly; for
 * a laser, Text holds 1 for vertical and 0 otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class LBCellsCollection
{
	public LBCellsCollection(BBSLevel level_data)
	{
		this.LevelData = level_data;

		var visitor = new CellVisitor();

		// A null level gives an empty grid; when two loaded cells share a position, the later one
		// overwrites the earlier.
		if (this.LevelData != null) {
			foreach (var i in this.LevelData.Data)
			{
				// Accept must come before GetCell, which returns only the cell from the most
				// recent visit.
				i.Accept (visitor);

				var data = visitor.GetCell ();

				UpdateOrCreateCell(data.Row, data.Col, data.CellData);
			}
		}
	}

	public BBSLevel LevelData {get;private set;}


	/// <summary>
	/// Creates the inner column map on the first write to a row; writing an existing position
	/// replaces its data.
	/// </summary>
	public void UpdateOrCreateCell(int row_idx, int col_idx, CellData cell_data)
	{
		Dictionary<int, CellData> row_cols;
		var has_key = _data.TryGetValue (row_idx, out row_cols);

		if (!has_key) {
			row_cols = new Dictionary<int, CellData> ();
			_data [row_idx] = row_cols;
		}

		row_cols[col_idx] = cell_data;
	}

	/// <summary>
	/// Positions never written return a fresh NONE cell rather than null, so callers can read Type
	/// and Text directly.
	/// </summary>
	public CellData GetDataAtIndex(int row_idx, int col_idx)
	{
		Dictionary<int, CellData> row_cols;
		var has_row = _data.TryGetValue (row_idx, out row_cols);

		if (has_row && row_cols.ContainsKey(col_idx)) {
			return row_cols [col_idx];
		}

		return CellData.Empty ();
	}


	/// <summary>
	/// Cells come out in the dictionaries' enumeration order, not sorted by row or column. Row and
	/// column are narrowed to byte and numbers to short, so only indices 0 to 255 keep their value.
	/// </summary>
	public BBSLevel GenerateBBSLevel()
	{
		BBSLevel lv = new BBSLevel ();

		foreach (var i in _data) {
			var row_idx = i.Key;
			var row_data = i.Value;

			foreach (var j in row_data) {
				var col_idx = j.Key;
				var cell_data = j.Value;

				IBBSLevelCell new_cell = null;

				// NONE cells, and types matched by none of the branches, produce no level cell and
				// are left out of the result.
				if (cell_data.Type != CellsItemType.NONE) {
                    if (cell_data.Type == CellsItemType.LASER)
                    {
                        var lzCell = new BBSLazerCell();
                        new_cell = lzCell;
                        lzCell.row = (byte)row_idx;
                        lzCell.col = (byte)col_idx;
                        // A count of 1 is vertical, as loading reads is_ver back into Text.
                        lzCell.is_ver = cell_data.Text == 1;
                    }                    
                    else if (cell_data.Type == CellsItemType.PINGPONG)
                    {
                        var ppCell = new BBSPingpongCell();
                        new_cell = ppCell;
                        ppCell.row = (byte)row_idx;
                        ppCell.col = (byte)col_idx;
                    }
                    else if (cell_data.Type == CellsItemType.REFLECTED)
                    {
                        var rfCell = new BBSReflectedCell();
                        new_cell = rfCell;
                        rfCell.row = (byte)row_idx;
                        rfCell.col = (byte)col_idx;
                    }
                    else if(DataCenter.Instance.CellItemToNumberedCell.ContainsKey(cell_data.Type))
                    {
                        var cell_type = DataCenter.Instance.CellItemToNumberedCell[cell_data.Type];
                        var cell = new BBSNumberedLevelCell();
                        new_cell = cell;
                        cell.row = (byte)row_idx;
                        cell.col = (byte)col_idx;
                        cell.type = cell_type;
                        cell.number = (short)cell_data.Text;
                    }
				}

				if (new_cell != null) {
					lv.Data.Add (new_cell);
				} else {
					var msg = "unknowen new cell data : type : " + cell_data.Type.ToString () + " row :" + row_idx + " col :" + col_idx + " txt : " + cell_data.Text;
				}
			}
		}

		return lv;
	}


	/// <summary>
	/// Keeps only the last visited cell; GetCell returns null before any visit.
	/// </summary>
	class CellVisitor : IBBSCellVisitor
	{
		private CellVisitorData data;

        public CellVisitor()
        {

        }

		public class CellVisitorData {
			public CellData CellData { get; set; }
			public int Row { get; set; }
			public int Col { get; set; }
		}

		public CellVisitorData GetCell() {
			return data;
		}

		public void Visit(BBSNumberedLevelCell bBSLevelCell)
		{
			// A numbered type with no entry in NumberedCellToCellItem makes this dictionary lookup
			// throw.
			var data = new CellData (DataCenter.Instance.NumberedCellToCellItem[bBSLevelCell.type], bBSLevelCell.number);

			this.data = new CellVisitorData ();

			this.data.Row = bBSLevelCell.row;
			this.data.Col = bBSLevelCell.col;
			this.data.CellData = data;
		}

        public void Visit(BBSLazerCell bBSLazerCell)
        {
            var data = new CellData(CellsItemType.LASER, bBSLazerCell.is_ver ? 1 : 0);

            this.data = new CellVisitorData();

            this.data.Row = bBSLazerCell.row;
            this.data.Col = bBSLazerCell.col;
            this.data.CellData = data;
        }

        public void Visit(BBSPingpongCell bBSPingpongCell)
        {
            var data = new CellData(CellsItemType.PINGPONG, 0);

            this.data = new CellVisitorData();

            this.data.Row = bBSPingpongCell.row;
            this.data.Col = bBSPingpongCell.col;
            this.data.CellData = data;
        }

        public void Visit(BBSReflectedCell bBSReflectedCell)
        {
            var data = new CellData(CellsItemType.REFLECTED, 0);

            this.data = new CellVisitorData();

            this.data.Row = bBSReflectedCell.row;
            this.data.Col = bBSReflectedCell.col;
            this.data.CellData = data;
        }
    }
	


	/// <summary>
	/// Text carries the numbered cell's count, the laser orientation flag, or 0 for pingpong and
	/// reflected cells.
	/// </summary>
	public class CellData {
		public CellData (CellsItemType type, int txt)
		{
			this.Type = type;
			this.Text = txt;
		}

		public static CellData Empty() {
			return new CellData (CellsItemType.NONE, 0);
		}

		public CellsItemType Type { get; private set; }
		public int Text { get; private set; }
	}

	private Dictionary<int, 			// row_idx 
		Dictionary<int,		// col_idx
		CellData>>	_data = new Dictionary<int, Dictionary<int, CellData>>();

	
}
