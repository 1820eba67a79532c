/*
 * Each overload pairs a cell view with either a Collision, from a solid contact, or a Collider,
 * from a trigger contact; MBReflected has only the Collider form. Every call also carries the
 * cell's row and column.
 */
using UnityEngine;

/// <summary>
/// What happens to a cell that a side wall touches.
/// </summary>
public interface ISideWallHitStrategy
{
    void Hit(int row_idx, int col_idx, MBLaser mBLaser, Collision collision);
    void Hit(int row_idx, int col_idx, MBLaser mBLaser, Collider collider);
    void Hit(int row_idx, int col_idx, MBPingpong mBPingpong, Collision collision);
    void Hit(int row_idx, int col_idx, MBPingpong mBPingpong, Collider collider);
    void Hit(int row_idx, int col_idx, MBReflected mBReflected, Collider collider);
    void Hit(int row_idx, int col_idx, IMBNumberedCell mBNumberedBlock, Collision collision);
    void Hit(int row_idx, int col_idx, IMBNumberedCell mBNumberedBlock, Collider collider);
}
