/*
 * Declares the handler that a ball contact is reported to, with one Hit overload for each cell
 * behaviour, located by grid row and column. Collision overloads serve physical contacts and
 * Collider overloads serve trigger contacts; the reflected cell has only a trigger form.
 */
using UnityEngine;

public interface IBallHitStrategy
{
    void Hit(int row_idx, int col_idx, MBNumberedBlock mBNumberedBlock, Collision collision);
    void Hit(int row_idx, int col_idx, MBNumberedTri mBNumberedTri, Collision collision);

    void Hit(int row_idx, int col_idx, MBNumberedTri mBNumberedTri, Collider collider);
    void Hit(int row_idx, int col_idx, MBNumberedBlock mBNumberedBlock, Collider collider);
    void Hit(int row_idx, int col_idx, MBMoreBalls mBMoreBalls, Collider collider);
    void Hit(int row_idx, int col_idx, MBMoreBalls mBMoreBalls, Collision collision);

    void Hit(int row_idx, int col_idx, MBLaser mBLaser, Collision collision);
    void Hit(int row_idx, int col_idx, MBLaser mBLaser, Collider collider);
    void Hit(int row_idx, int col_idx, MBPingpong mBPingpong, Collision collision);
    void Hit(int row_idx, int col_idx, MBPingpong mBPingpong, Collider collider);
    void Hit(int row_idx, int col_idx, MBReflected mBReflected, Collider collider);
}
