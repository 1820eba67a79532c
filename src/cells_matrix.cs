/*
 * Holds the board's cell models in a row-by-column grid. Each item records its row, column, game
 * object and behaviour component. Accept hands the item to the visitor overload for its own type,
 * so callers branch on kind without casts. CellsMatrix must be sized with InitWithSize first.
 * Empty slots hold null, AddCell and RemoveCell keep a running count, and GetAll and GetRow yield
 * only non-null cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NumberdCellItem : ICellMatrix
{
    public int Row { get; private set; }
    public int Col { get; private set; }
    public GameObject Gobj { get; private set; }
    public IMBNumberedCell Mb { get; private set; }
    /// <summary>
    /// Writable so that hits can lower it.
    /// </summary>
    public int Number { get; set; }


    public NumberdCellItem(int row_idx, int col_idx, GameObject gobj, IMBNumberedCell mb, int number)
    {
        Row = row_idx;
        Col = col_idx;
        Number = number;
        Mb = mb;
        Gobj = gobj;
    }

    public void Accept(ICellMatrixVisitor visitor)
    {
        visitor.visit(this);
    }
}

public class MoreBallsCellItem : ICellMatrix
{
    public int Row { get; private set; }
    public int Col { get; private set; }
    public GameObject Gobj { get; private set; }
    public IMBNumberedCell Mb { get; private set; }
    /// <summary>
    /// The number of balls this cell adds when collected.
    /// </summary>
    public int Number { get; set; }

    public MoreBallsCellItem(int row_idx, int col_idx, GameObject gobj, IMBNumberedCell mb, int number)
    {
        Row = row_idx;
        Col = col_idx;
        Number = number;
        Mb = mb;
        Gobj = gobj;
    }

    public void Accept(ICellMatrixVisitor visitor)
    {
        visitor.visit(this);
    }
}

public class LaserCellItem : ICellMatrix
{
    /// <summary>
    /// The item's fixed firing axis, read during laser hits and setup.
    /// </summary>
    public enum Driection { VERTICAL, HORIZONTAL }

    public LaserCellItem(int row_idx, int col_idx, GameObject gobj, MBLaser mb, Driection direction)
    {
        Row = row_idx;
        Col = col_idx;
        Direction = direction;
        Mb = mb;
        Gobj = gobj;
    }

    public GameObject Gobj { get; private set; }

    public Driection Direction { get; private set; }

    public MBLaser Mb { get; private set; }

    public int Row { get; private set; }

    public int Col { get; private set; }

    public void Accept(ICellMatrixVisitor visitor)
    {
        visitor.visit(this);
    }
}

public class PingpongCellItem : ICellMatrix
{
    public PingpongCellItem(int row_idx, int col_idx, GameObject gobj, MBPingpong mb)
    {
        Row = row_idx;
        Col = col_idx;
        Mb = mb;
        Gobj = gobj;
    }

    public GameObject Gobj { get; private set; }

    public MBPingpong Mb { get; private set; }

    public int Row { get; private set; }

    public int Col { get; private set; }

    public void Accept(ICellMatrixVisitor visitor)
    {
        visitor.visit(this);
    }
}

public class ReflectedCellItem : ICellMatrix
{
    public ReflectedCellItem(int row_idx, int col_idx, GameObject gobj, MBReflected mb)
    {
        Row = row_idx;
        Col = col_idx;
        Mb = mb;
        Gobj = gobj;
    }

    public GameObject Gobj { get; private set; }

    public MBReflected Mb { get; private set; }

    public int Row { get; private set; }

    public int Col { get; private set; }

    public void Accept(ICellMatrixVisitor visitor)
    {
        visitor.visit(this);
    }
}

public class CellsMatrix
{
    private List<List<ICellMatrix>> cells_matrix;
    private int _cells_count = 0;

    public CellsMatrix()
    {
    }

    /// <summary>
    /// Fills every slot with null so that AddCell, GetItem and RemoveCell can index any in-range
    /// position; calling it again replaces the grid but keeps the old count.
    /// </summary>
    public void InitWithSize(int rows_count, int col_count)
    {
        cells_matrix = new List<List<ICellMatrix>>(rows_count);
        for (int row = 0; row < rows_count; row++)
        {
            cells_matrix.Add(new List<ICellMatrix>(col_count));
            for (int col = 0; col < col_count; col++)
            {
                cells_matrix[row].Add(null);
            }
        }
    }

    /// <summary>
    /// On an occupied slot the error is only logged: the new item still replaces the old one, and
    /// the count still grows.
    /// </summary>
    public void AddCell(ICellMatrix item)
    {
        if (cells_matrix[item.Row][item.Col] != null)
        {
            Debug.LogError("will override exist cell");
        }

        _cells_count++;

        cells_matrix[item.Row][item.Col] = item;
    }

    /// <summary>
    /// Returns null for an empty slot; indices outside the grid throw from the list indexer.
    /// </summary>
    internal ICellMatrix GetItem(int row_idx, int col_idx)
    {
        return cells_matrix[row_idx][col_idx];
    }

    public bool HasCell(int row_idx, int col_idx)
    {
        return cells_matrix[row_idx][col_idx] != null;
    }

    public int GetRows()
    {
        return cells_matrix.Count;
    }

    /// <summary>
    /// Walks rows top to bottom and columns left to right, checking each slot only as the caller
    /// advances, so cells removed during the walk are skipped if not yet reached.
    /// </summary>
    public IEnumerator<ICellMatrix> GetAll()
    {
        for (int row_idx = 0; row_idx < cells_matrix.Count; row_idx++)
        {
            for (int col_idx = 0; col_idx < cells_matrix[row_idx].Count; col_idx++)
            {
                ICellMatrix cell = cells_matrix[row_idx][col_idx];
		if (cell != null)
                {
                    yield return cell;
                }
            }
        }
    }

    public IEnumerator<ICellMatrix> GetRow(int row_idx)
    {
        for (int col_idx = 0; col_idx < cells_matrix[row_idx].Count; col_idx++)
        {
            ICellMatrix cell = cells_matrix[row_idx][col_idx];
            if (cell != null)
            {
                yield return cell;
            }
        }
    }

    /// <summary>
    /// True when every slot in the row is null; a row of width zero counts as empty.
    /// </summary>
    public bool IsRowEmpty(int row_idx)
    {
        var row = cells_matrix[row_idx];
        for (int i = 0; i < row.Count; i++)
        {
            if (cells_matrix[row_idx][i] != null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Unlike GetItem and HasCell, indices past the end return false instead of throwing.
    /// </summary>
    public bool IfExist(int row_idx, int col_idx)
    {
        if (row_idx >= cells_matrix.Count || cells_matrix[row_idx].Count <= col_idx)
        {
            return false;
        }
        return cells_matrix[row_idx][col_idx] != null;
    }

    public ICellMatrix RemoveCell(int row_idx, int col_idx)
    {
        var removed_cell = cells_matrix[row_idx][col_idx];
        // The count drops even when the slot was already empty.
        cells_matrix[row_idx][col_idx] = null;
        _cells_count--;
        return removed_cell;
    }

    public void PrintDebug()
    {
    }

    public int GetCount()
    {
        return _cells_count;
    }
}
