/*
 * Applies ball contacts and initial setup to the cells held in a CellsMatrix, fetching the model
 * at the given row and column and acting through a visitor for the expected kind. A physical hit
 * takes one point off a numbered cell and removes it at zero, lowering BricksCount and raising
 * BrickRemoved. A trigger on a more-balls cell adds its number to the balls manager's count and
 * removes it. A horizontal laser takes one point off each numbered cell in its row. Init shows
 * numbers, colours and laser directions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Setup hooks called for each cell behaviour with its grid position.
/// </summary>
public interface ICellInitStartegy
{
    void Init(int row_idx, int col_idx, MBNumberedBlock mBNumberedBlock);
    void Init(int row_idx, int col_idx, MBNumberedTri mBNumberedTri);
    void Init(int row_idx, int col_idx, MBMoreBalls mBMoreBalls);
    void Init(int row_idx, int col_idx, MBLaser mBLaser);
    void Init(int row_idx, int col_idx, MBPingpong mBPingpong);
    void Init(int row_idx, int col_idx, MBReflected mBReflected);
}

static class NumberedBlockColor
{
    /// <summary>
    /// Maps a cell number to one of the shared colours in equal bands. The number is capped at
    /// MAX_NUMBER - 1, and the index is ceil(number / (MAX_NUMBER / colour count)) - 1. With 5
    /// colours each band is 10 wide, so 10 gives colour 0, 23 gives colour 2, and 49 or more gives
    /// colour 4. The number must be at least 1, since 0 or less gives index -1.
    /// </summary>
    public static UnityEngine.Color get(int number)
    {
        var _number = Math.Min(number, MAX_NUMBER - 1);

        var numbers_per_color = MAX_NUMBER / (float)DataCenter.Instance.colors.Count;
        var color_index = (int)Math.Ceiling(_number / numbers_per_color);

        return DataCenter.Instance.colors[color_index - 1];
    }

    public static int MAX_NUMBER = 50;
}

public class RegularCellsStrategy : IBallHitStrategy, ICellInitStartegy
{
    /// <summary>
    /// Grows by one for each numbered cell initialised and shrinks by one for each numbered cell
    /// destroyed.
    /// </summary>
    public int BricksCount { get; private set; }
    public event BrickRemovedHandler BrickRemoved;

    private CellsMatrix _cells_mat;
    /// <summary>
    /// These record which pingpong, reflected and laser items were touched during the current
    /// round; AllBallsGrounded clears them.
    /// </summary>
    private Dictionary<MBPingpong, bool> _pp_hited = new Dictionary<MBPingpong, bool>();
    private Dictionary<MBReflected, bool> _reflected_hited = new Dictionary<MBReflected, bool>();
    private Dictionary<MBLaser, bool> _laser_hited = new Dictionary<MBLaser, bool>();
    private static Action<IBall> cm;
    private BallsManger _balls_manager;

    public RegularCellsStrategy(CellsMatrix cells_mat, BallsManger balls_manager)
    {
        _cells_mat = cells_mat;
        _balls_manager = balls_manager;
        BricksCount = 0;
    }

    private void _onBrickRemoved()
    {
        if(BrickRemoved != null)
        {
            BrickRemoved();
        }
    }

    #region Call from Balls_Manager
    public void AllBallsGrounded()
    {
        _laser_hited.Clear();
        _pp_hited.Clear();
        _reflected_hited.Clear();
    }


    #region Hit

    #region hitWithRigidBodyCollision
    /// <summary>
    /// hit brick without trigger
    /// </summary>
    /// <param name="row_idx"></param>
    /// <param name="col_idx"></param>
    /// <param name="mBNumberedBlock"></param>
    /// <param name="collision"></param>
    public void Hit(int row_idx, int col_idx, MBNumberedBlock mBNumberedBlock, Collision collision)
    {
        _hit_brick(row_idx, col_idx, mBNumberedBlock, collision);
    }

    /// <summary>
    /// hit numberes trinagle item
    /// </summary>
    /// <param name="row_idx"></param>
    /// <param name="col_idx"></param>
    /// <param name="mBNumberedTri"></param>
    /// <param name="collision"></param>
    public void Hit(int row_idx, int col_idx, MBNumberedTri mBNumberedTri, Collision collision)
    {
        _hit_brick(row_idx, col_idx, mBNumberedTri, collision);
    }


    public void Hit(int row_idx, int col_idx, MBMoreBalls more_balls, Collision collision)
    {
    }
    #endregion
    #region hitWithColiderTrigger
    /// <summary>
    /// hit numberes trinagle item
    /// </summary>
    /// <param name="row_idx"></param>
    /// <param name="col_idx"></param>
    /// <param name="mBNumberedTri"></param>
    /// <param name="collider"></param>
    public void Hit(int row_idx, int col_idx, MBNumberedTri mBNumberedTri, Collider collider)
    {
        _hit_brick(row_idx, col_idx, mBNumberedTri, collider);
    }

    /// <summary>
    /// hit brick with trigger
    /// </summary>
    /// <param name="row_idx"></param>
    /// <param name="col_idx"></param>
    /// <param name="mBNumberedBlock"></param>
    /// <param name="collider"></param>
    public void Hit(int row_idx, int col_idx, MBNumberedBlock mBNumberedBlock, Collider collider)
    {
        _hit_brick(row_idx, col_idx, mBNumberedBlock, collider);
    }

    /// <summary>
    /// The callback reads the cell's Number before removing the cell, then raises the count by it:
    /// 5 balls and a cell showing 3 give UpdateBallsCount(8).
    /// </summary>
    public void Hit(int row_idx, int col_idx, MBMoreBalls more_balls, Collider collider)
    {
        effects.GameEffects.Instance.PlayMoreBallsHit();
        var cell_mat = _cells_mat.GetItem(row_idx, col_idx);
        cell_mat.Accept(new MoreBallsCellVisitor((data) =>
        {
            int _count = data.Number;
            _cells_mat.RemoveCell(row_idx, col_idx);
            more_balls.StartDestroy();

            _balls_manager.UpdateBallsCount(_balls_manager.GetBallsCount() + _count);
        }));
    }
    #endregion


    public void Hit(int row_idx, int col_idx, MBLaser mb_laser, Collision collision)
    {
    }

    public void Hit(int row_idx, int col_idx, MBLaser mb_laser, Collider collider)
    {
        effects.GameEffects.Instance.PlayLaserHit();
        // The laser visitor's callback writes the direction into this nullable local, which stays
        // null when the cell is not a laser.
        LaserCellItem.Driection? _direction = null;
        var cell_mat = _cells_mat.GetItem(row_idx, col_idx);
        cell_mat.Accept(new LaserCellVisitor((data) =>
        {
            _direction = data.Direction;
        }));

        // Only a horizontal laser changes bricks here: each numbered cell in the row loses one
        // point, and the false flag lets other cell kinds in the row pass without an error.
        if (_direction.HasValue && _direction.Value == LaserCellItem.Driection.HORIZONTAL)
        {
            var cell_num_objs = _cells_mat.GetRow(row_idx);
            // Removing a brick mid-sweep only nulls a slot that has already been visited, which
            // leaves GetRow's index-based walk undisturbed.
            while (cell_num_objs.MoveNext())
            {
                var cell = cell_num_objs.Current;
                cell.Accept(new NumberdCellVisitor((data) =>
                {
                    _decrease_brick(data, 1);

                }, false));
            }
        }

        mb_laser.ShootLazer();
        _laser_hited[mb_laser] = true;
    }

    public void Hit(int _row_idx, int _col_idx, MBPingpong mBPingpong, Collision collision)
    {
    }
    public void Hit(int _row_idx, int _col_idx, MBPingpong mBPingpong, Collider collider)
    {
        var ball = collider.gameObject.GetComponent<IBall>();
        // Only a ball not already in pingpong mode plays the effect and is switched; repeat
        // contacts just record the item.
        if (!ball.IsPingPong())
        {
            effects.GameEffects.Instance.PlayPingpongHit();
            ball.SetPingPong(true);
        }

        _pp_hited[mBPingpong] = true;
    }

    public void Hit(int _row_idx, int _col_idx, MBReflected mBReflected, Collider collider)
    {
        _reflected_hited[mBReflected] = true;
    }

    private void _hit_brick(int row_idx, int col_idx, IMBNumberedCell mBNumberedBlock, Collision collision)
    {
        effects.GameEffects.Instance.PlayBrickHit();
        var cell_mat = _cells_mat.GetItem(row_idx, col_idx);
        cell_mat.Accept(new NumberdCellVisitor((data) =>
        {
            _decrease_brick(data, 1);
        }));
    }

    private void _decrease_brick(NumberdCellItem cell_item, int count)
    {
        // A cell at 4 hit once drops to 3 and is redrawn with 3 and its colour band; a cell at 1
        // drops to 0, leaves the matrix, starts its destroy and fires BrickRemoved.
        cell_item.Number -= count;

        if (cell_item.Number <= 0)
        {
            _cells_mat.RemoveCell(cell_item.Row, cell_item.Col);
            cell_item.Mb.StartDestroy();
            BricksCount--;
            _onBrickRemoved();
        }
        else
        {
            cell_item.Mb.UpdateNumber(cell_item.Number);

            var _new_color = NumberedBlockColor.get(cell_item.Number);
            cell_item.Mb.UpdateBrickColor(_new_color);
        }
    }

    private void _hit_brick(int row_idx, int col_idx, IMBNumberedCell mBNumberedBlock, Collider collider)
    {

    }

    #endregion
    #endregion
    #region ICellInitStartegy

    public void Init(int row_idx, int col_idx, MBNumberedBlock mBNumberedBlock)
    {
        _init_brick(row_idx, col_idx, mBNumberedBlock);
    }

    public void Init(int row_idx, int col_idx, MBNumberedTri mBNumberedTri)
    {
        _init_brick(row_idx, col_idx, mBNumberedTri);
    }

    public void Init(int row_idx, int col_idx, MBMoreBalls mb_more_balls)
    {
        var cell_mat = _cells_mat.GetItem(row_idx, col_idx);
        cell_mat.Accept(new MoreBallsCellVisitor((data) =>
        {
            mb_more_balls.UpdateNumber(data.Number);
        }));

        mb_more_balls.UpdateBrickColor(DataCenter.Instance.MORE_BALLS_COLOR);
    }

    private void _init_brick(int row_idx, int col_idx, IMBNumberedCell mBNumberedBlock)
    {
        var cell_mat = _cells_mat.GetItem(row_idx, col_idx);
        cell_mat.Accept(new NumberdCellVisitor((data) =>
        {
            mBNumberedBlock.UpdateNumber(data.Number);
            BricksCount++;
            mBNumberedBlock.UpdateNumber(data.Number);
            var _new_color = NumberedBlockColor.get(data.Number);
            mBNumberedBlock.UpdateBrickColor(_new_color);
        }));
    }

    public void Init(int row_idx, int col_idx, MBLaser mb_laser)
    {
        var cell_mat = _cells_mat.GetItem(row_idx, col_idx);
        cell_mat.Accept(new LaserCellVisitor((data) =>
        {
            // Translates the model's direction enum into the behaviour's own enum; any value other
            // than VERTICAL becomes HORIZONTAL.
            mb_laser.UpdateDirection(data.Direction == LaserCellItem.Driection.VERTICAL ?
                                        MBLaser.Direction.VERTICAL :
                                        MBLaser.Direction.HORIZONTAL);
        }));
    }

    public void Init(int _row_idx, int _col_idx, MBPingpong mBPingpong)
    {
    }

    public void Init(int _row_idx, int _col_idx, MBReflected mBReflected)
    {
        // Registers a callback on the reflected item that plays the reflect effect for each ball
        // it reflects.
        mBReflected.setBallReflectedAction((IBall ball) =>
        {
            effects.GameEffects.Instance.PlayReflectedHit();

        });
    }

    #endregion

}
