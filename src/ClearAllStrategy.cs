/*
 * Advances play row by row once the balls have landed. The constructor prepares a
 * CellContainterTranslator over the cell container. Each AllBallsGrounded call skips rows that
 * hold no numbered cells, destroys the special cells left in them, and then asks the translator to
 * show the first row that still has one. _current_row is the only state carried between calls, and
 * Init must run first so row 0 is displayed. Reaching the last matrix row ends the game through
 * the callback.
 */
using System;
using UnityEngine;

public class ClearAllStrategy 
{
    private int _current_row;
    private GameObject _cells_container;
    private CellsMatrix _cells_mat;
    private CellsRenderer _cells_renderer;
    private CellContainterTranslator _translator;

    public ClearAllStrategy(Vector2 gp_size, GameObject cells_container, CellsMatrix cells_mat, CellsRenderer cells_renderer)
    {
        _cells_container = cells_container;
        _cells_mat = cells_mat;
        _cells_renderer = cells_renderer;

        _translator = new CellContainterTranslator(cells_container);

        // The translator is fed the rows the renderer has already drawn, so the cells must be
        // rendered before this strategy is built.
        _translator.initAfterRenderCells(cells_renderer.GetRowsRendered());

        _translator.updateRowsFromBottom(DataCenter.Instance.CurrentGameData.EMPTY_ROW_FROM_BOTTOM);

        _translator.UpdateGPSize(gp_size);

        _current_row = 0;

        
    }

    public void Init(Action finish_init)
    {
        _translator.DisplayRow(_current_row, finish_init);
    }


    /// <summary>
    /// Reports through finish_action: true when every remaining row was empty and the game is over,
    /// false otherwise. For example, with 3 rows and _current_row at 1, if rows 1 and 2 hold no
    /// numbered cells, both are cleared, the index reaches 3, and true is sent without any display
    /// call.
    /// </summary>
    public void AllBallsGrounded(Action<bool> finish_action)
    {
        var old_row = _current_row;

        while (_isRowEmpty(_current_row))
        {
            _clearRow(_current_row);

            _current_row++;

            if(_current_row == _cells_mat.GetRows())
            {
                // finish game..
                finish_action(true);
                return;
            }
        }

        // The translator is only asked to move when at least one row was skipped; otherwise the
        // callback fires at once.
        if(old_row != _current_row)
        {
            // show first row .. .
            _translator.DisplayRow(_current_row, () => { finish_action(false); });
        }
        else
        {
            finish_action(false);
        }

    }

    /// <summary>
    /// Destroys and removes laser, pingpong and reflected cells; more-balls and numbered cells are
    /// left in the matrix.
    /// </summary>
    class CleanerVistor : ICellMatrixVisitor
    {

        private CellsMatrix _cells_mat;

        public CleanerVistor(CellsMatrix _cells_mat)
        {
            this._cells_mat = _cells_mat;
        }

        public void visit(MoreBallsCellItem moreBallsCellItem)
        {
        }

        public void visit(ReflectedCellItem reflectedCellItem)
        {
            reflectedCellItem.Mb.StartDestroy();

            _cells_mat.RemoveCell(reflectedCellItem.Row, reflectedCellItem.Col);
        }

        public void visit(PingpongCellItem pingpongCellItem)
        {
            pingpongCellItem.Mb.StartDestroy();

            _cells_mat.RemoveCell(pingpongCellItem.Row, pingpongCellItem.Col);
        }

        public void visit(LaserCellItem laserCellItem)
        {
            laserCellItem.Mb.StartDestroy();

            _cells_mat.RemoveCell(laserCellItem.Row, laserCellItem.Col);
        }

        public void visit(NumberdCellItem numberdCellItem)
        {
        }
    }


    private void _clearRow(int row_idx)
    {
        var row = _cells_mat.GetRow(row_idx);

        var cleaner = new CleanerVistor(_cells_mat);

        while ( row.MoveNext())
        {
            row.Current.Accept(cleaner);
        }

    }


    /// <summary>
    /// A row counts as non-empty as soon as the NumberdCellVisitor callback fires for any of its
    /// cells, and the scan stops there; a row with no cells is empty.
    /// </summary>
    private bool _isRowEmpty(int row_idx)
    {
        var row = _cells_mat.GetRow(row_idx);


        bool brick_exists = false;
        var  check_nums = new NumberdCellVisitor(data =>
        {
            brick_exists = true;
        }, false);

        while (row.MoveNext())
        {
            row.Current.Accept(check_nums);
            if (brick_exists)
            {
                return false;
            }
        }


        return true;
    }

}
