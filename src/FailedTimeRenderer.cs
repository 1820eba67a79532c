/*
 * Plays the level-failed animation: the side walls slide in toward the center, slide back out, and
 * then the failed text scales up from zero, after which an optional callback runs. Play first
 * gives both walls gravity-free rigidbodies and makes their box colliders triggers, so the moving
 * walls overlap cells instead of pushing them. WallsStrtegy is a side-wall hit strategy that
 * starts the destroy of whatever cell component it receives.
 */
using DG.Tweening;
using UnityEngine;
using System;
public class FailedTimeRenderer
{
    /// <summary>
    /// Durations in seconds for the wall close step, the wall open step and the text scale step.
    /// </summary>
    const float WALL_CLOSE_DURATION = 2.0f;
    const float WALL_OPEN_DURATION = 1.0f;
    const float TEXT_SCALE_DURATION = 1.0f;

    GameObject _left_wall;
    GameObject _right_wall;

    TextMesh _failed_txt;


    public FailedTimeRenderer( GameObject left_wall, GameObject right_wall , TextMesh failed_txt) {
        _left_wall = left_wall;
        _right_wall = right_wall;
        _failed_txt = failed_txt;
    }

    /// <summary>
    /// Every overload ignores the row, column and contact argument and only calls StartDestroy on
    /// the component it is given.
    /// </summary>
    public class WallsStrtegy : ISideWallHitStrategy {
        public WallsStrtegy() { }
        public void Hit(int _row_idx, int _col_idx, MBLaser mBLaser, Collision collision) {
            mBLaser.StartDestroy();
        }

        public void Hit(int _row_idx, int _col_idx, MBPingpong mBPingpong, Collision collision) {
            mBPingpong.StartDestroy();
        }

        public void Hit(int _row_idx, int _col_idx, MBReflected mBReflected, Collider collider) {
            mBReflected.StartDestroy();
        }

        public void Hit(int _row_idx, int _col_idx, MBPingpong mBPingpong, Collider collider) {
            mBPingpong.StartDestroy();
        }

        public void Hit(int _row_idx, int _col_idx, MBLaser mBLaser, Collider collider) {
            mBLaser.StartDestroy();
        }

        public void Hit(int row_idx, int col_idx, IMBNumberedCell mBNumberedBlock, Collision collision) {
            mBNumberedBlock.StartDestroy();
        }

        public void Hit(int row_idx, int col_idx, IMBNumberedCell mBNumberedBlock, Collider collider) {
           
            mBNumberedBlock.StartDestroy();
        }
    }

    

    public void Play(Action finish_anim) {
        _left_wall.AddComponent<Rigidbody>().useGravity = false;
        _right_wall.AddComponent<Rigidbody>().useGravity = false;
        _right_wall.GetComponent<BoxCollider>().isTrigger = true;
        _left_wall.GetComponent<BoxCollider>().isTrigger = true;

       
        // The starting x positions are read before any tween, so the open tweens can return each
        // wall to where it began.
        var left_local_pos_x = _left_wall.transform.localPosition.x;
        var right_local_pos_x = _right_wall.transform.localPosition.x;
        // The closing targets are fixed local x values of -0.5 and 0.5, whatever the board width.
        var left_close_tween = _left_wall.transform.DOLocalMoveX(-0.5f, WALL_CLOSE_DURATION);
        var right_close_tween = _right_wall.transform.DOLocalMoveX(0.5f, WALL_CLOSE_DURATION);
        left_close_tween.SetEase(Ease.OutCubic);
        right_close_tween.SetEase(Ease.OutCubic);

        var left_open_tween = _left_wall.transform.DOLocalMoveX(left_local_pos_x, WALL_OPEN_DURATION);
        var right_open_tween = _right_wall.transform.DOLocalMoveX(right_local_pos_x, WALL_OPEN_DURATION);

        _failed_txt.gameObject.SetActive(true);
        // The text's current scale is read as the tween target before the scale is set to zero, so
        // the text grows from nothing back to its configured size.
        var text_current_scale = _failed_txt.transform.localScale;
        var scale_text_tween = _failed_txt.transform.DOScale(text_current_scale, TEXT_SCALE_DURATION);
        _failed_txt.transform.localScale = new Vector3(0, 0, 0);
        scale_text_tween.SetEase(Ease.OutCubic);

        // Join adds a tween to the current step and Append starts a new one. The walls close
        // together for 2 s, open together for 1 s, and then the text scales for 1 s, 4 s in all.
        var sequence = DOTween.Sequence();
        sequence.Join(left_close_tween);
        sequence.Join(right_close_tween);
        sequence.Append(left_open_tween);
        sequence.Join(right_open_tween);
        sequence.Append(scale_text_tween);
        // With a null callback the animation still plays, but nothing is notified when it ends.
        if (finish_anim != null) {
            sequence.OnComplete(finish_anim.Invoke);
        }
        sequence.Play();
        
    }
}
