/*
 * Holds a level as a serializable list of cells of four kinds, each of which passes itself to the
 * matching Visit overload of a visitor, so callers never type-check cells. BBSLevelHelper visits
 * every cell once in its constructor with a private visitor that fills a shared
 * row-to-column-to-cell lookup and records the row count and the largest counted number. After
 * construction the helper is read-only: VisitAtIndex hands the cell at a grid position to any
 * caller's visitor, and empty positions are skipped.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class BBSNumberedLevelCell : IBBSLevelCell
{
	public byte row;
	public byte col;
	public short number;
	public BBSCellType type;

	/// <summary>
	/// Double dispatch: overload resolution on the concrete type picks the Visit method for this
	/// cell kind.
	/// </summary>
	public void Accept(IBBSCellVisitor visitor)
	{
		visitor.Visit(this);
	}
}

[Serializable]
public class BBSLazerCell : IBBSLevelCell
{
	public byte row;
	public byte col;
	public bool is_ver;

	public void Accept(IBBSCellVisitor visitor)
	{
		visitor.Visit(this);	
	}
}

[Serializable]
public class BBSPingpongCell : IBBSLevelCell 
{
	public byte row;
	public byte col;

	public void Accept(IBBSCellVisitor visitor)
	{
		visitor.Visit(this);	
	}
}

[Serializable]
public class BBSReflectedCell : IBBSLevelCell 
{
	public byte row;
	public byte col;

	public void Accept(IBBSCellVisitor visitor)
	{
		visitor.Visit(this);	
	}
}

[Serializable]
public class BBSLevel
{
	public BBSLevelObj Obj;
	public List<IBBSLevelCell> Data;
	public int Moves;

	public BBSLevel()
	{
		Data = new List<IBBSLevelCell>();
		Obj = BBSLevelObj.CLEAR_LEVEL;
		Moves = 0;
	}
}

public class BBSLevelHelper
{
	private BBSLevel _level;
	/// <summary>
	/// Outer key is the row, inner key the column; the constructor's visitor writes into this same
	/// dictionary instance, so it is complete once the constructor returns.
	/// </summary>
	private Dictionary<int, Dictionary<int, IBBSLevelCell>> _data;
	private int _rows_count;
	private int _max_number;

	public BBSLevelHelper(BBSLevel level)
	{
		_level = level;
		_data = new Dictionary<int, Dictionary<int, IBBSLevelCell>>();

		var visitor = new BBSCellVisitor(_data);
		foreach (var item in _level.Data)
		{
			item.Accept(visitor);
		}
		_rows_count = visitor.GetRowCount();
		_max_number = visitor.GetMaxNumber();
	}

	public int GetRowCount()
	{
		return _rows_count;
	}

	public int GetMaxNumber()
	{
		return _max_number;
	}

	/// <summary>
	/// Positions with no cell do nothing, so sparse grids and out-of-range indices are harmless
	/// here.
	/// </summary>
	public void VisitAtIndex(int row_idx, int col_idx, IBBSCellVisitor visitor)
	{
		if (_data.ContainsKey(row_idx) && _data[row_idx].ContainsKey(col_idx))
		{
			_data[row_idx][col_idx].Accept(visitor);
		}
	}

	private class BBSCellVisitor : IBBSCellVisitor
	{
		private Dictionary<int, Dictionary<int, IBBSLevelCell>> _data;
		private int _row_count;
		private int _max_number;

		public BBSCellVisitor(Dictionary<int, Dictionary<int, IBBSLevelCell>> data)
		{
			_data = data;
		}

		public void Visit(BBSNumberedLevelCell bBSLevelCell)
		{
			// MORE_BALLS and NONE numbers are left out of the maximum; bricks numbered 5 and 12
			// plus a MORE_BALLS cell numbered 20 give 12.
			if (bBSLevelCell.type != BBSCellType.MORE_BALLS && bBSLevelCell.type != BBSCellType.NONE)
			{
				// The maximum starts at 0, so a level with no counted cells, or only negative
				// numbers, reports 0.
				_max_number = Math.Max(_max_number, bBSLevelCell.number);
			}
			_common_visit(bBSLevelCell, bBSLevelCell.row, bBSLevelCell.col);
		}

		public void Visit(BBSLazerCell bBSLazerCell)
		{
			_common_visit(bBSLazerCell, bBSLazerCell.row, bBSLazerCell.col);
		}

		public void Visit(BBSPingpongCell bBSPingpongCell)
		{
			_common_visit(bBSPingpongCell, bBSPingpongCell.row, bBSPingpongCell.col);
		}
		public void Visit(BBSReflectedCell bBSReflectedCell)
		{
			_common_visit(bBSReflectedCell, bBSReflectedCell.row, bBSReflectedCell.col);
		}

		public void _common_visit(IBBSLevelCell cell, int row_idx, int col_idx)
		{
			var row_exists = _data.ContainsKey(row_idx);
			Dictionary<int, IBBSLevelCell> row_dict = null;
			if (row_exists)
			{
				row_dict = _data[row_idx];
			}
			else
			{
				row_dict = new Dictionary<int, IBBSLevelCell>();
				_data[row_idx] = row_dict;
			}
			// A later cell at an already used position replaces the earlier one.
			row_dict[col_idx] = cell;
			// The row count is the highest row index plus one: cells only in rows 0 and 4 give 5,
			// with rows 1 to 3 empty.
			_row_count = Math.Max(_row_count, row_idx+1);
		}

		public int GetRowCount()
		{
			return _row_count;
		}

		public int GetMaxNumber()
		{
			return _max_number;
		}
	}
}
