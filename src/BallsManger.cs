/*
 * Creates, launches and gathers the ball objects on a game board, and animates the ball-count
 * text. UpdateGameBoardSize must run before UpdateBallsGObj, which derives the resting height and
 * clones the template ball. Shoot tops the clone cache up to the count and launches the balls one
 * by one from a coroutine. Each ball is watched by a checker coroutine that redirects it when it
 * gets stuck moving along one axis. BallColliderWithGround stops that checker and slides the ball
 * to where the round's first ball landed; after the last ball it runs the caller's callback and
 * lets Shoot run again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

public class BallsManger
{
    /// <summary>
    /// Used four ways: as the delay between launches, as the polling period of each checker, as an
    /// extra lift above the board bottom in the resting height, and as the size of the sideways
    /// push a checker gives.
    /// </summary>
    private const float _BALLS_SHOOTING_INTERVAL = 0.1f;

    private GameObject _game_board;
    private List<GameObject> _balls_cache = new List<GameObject>();
    private int _balls_count = 0;
    private GameObject _ball;
    private float _min_ball_y;
    private int _balls_shooted;
    private int _balls_grounded;
    private Vector2 _game_board_size;

    private MonoBehaviour _animator_balls;
    private TextMesh _balls_count_txt;
    private float _text_y;
    /// <summary>
    /// (-99, -99) marks that no resting point has been set yet; UpdateBallsGObj tests x against -99
    /// and then places the first point at the board's horizontal centre.
    /// </summary>
    private Vector3 _first_ball_grounded_pos = new Vector3(-99, -99);
    private Tweener _count_txt_tween;
    private float _txt_count_scale;
    private Sequence _txt_count_sequence;

    private Dictionary<GameObject, Coroutine> balls_pos_checkers_coroutines = new Dictionary<GameObject, Coroutine>();

    public BallsManger(GameObject game_board, MonoBehaviour animator_balls, TextMesh balls_count_txt)
    {
        _game_board = game_board;
        _animator_balls = animator_balls;
        _balls_count_txt = balls_count_txt;
        // The text's starting x scale is kept as the base for the count pulse, which grows to
        // twice this value and then returns to it.
        _txt_count_scale = _balls_count_txt.transform.localScale.x;
    }

    public void UpdateBallsCount(int count)
    {
        if(_txt_count_sequence != null)
        {
            _txt_count_sequence.Kill();
        }

        _txt_count_sequence = DOTween.Sequence();
        var grow_tween = _balls_count_txt.transform.DOScale(_txt_count_scale * 2, 1.0f);
        grow_tween.SetEase(Ease.OutCubic);
        var shrink_tween = _balls_count_txt.transform.DOScale(_txt_count_scale, 0.5f);
        shrink_tween.SetEase(Ease.OutCubic);

        var old = _balls_count;
        var tweener = DOTween.To(() => old, x => _balls_count_txt.text = "X" + x, count, 1.0f);
        tweener.SetEase(Ease.OutCubic);

        var seq = DOTween.Sequence();
        seq.Append(grow_tween);
        seq.Append(shrink_tween);

        _txt_count_sequence.Append(seq);
        // Join lines the counter up with the appended pulse, so the counter's one second runs
        // alongside the grow step and the whole sequence lasts 1.5 seconds.
        _txt_count_sequence.Join(tweener);
        _txt_count_sequence.OnComplete(() => { _txt_count_sequence = null; });
        _txt_count_sequence.Play();

        // Stored at once, so GetBallsCount and Shoot see the new count before the text animation
        // ends.
        _balls_count = count;
    }

    public int GetBallsCount()
    {
        return _balls_count;
    }

    public void UpdateGameBoardSize(Vector2 size)
    {
        _game_board_size = size;
    }

    public Vector3 UpdateBallsGObj(GameObject ball)
    {
        _ball = ball;

        var ball_game_board_radius = _ball.GetComponent<SphereCollider>().radius *
                                    _ball.GetComponent<RectTransform>().localScale.x;

        // Resting height in board-local space is the bottom edge plus one ball radius plus the 0.1
        // interval; a board height of 10 and a radius of 0.2 give -5 + 0.2 + 0.1 = -4.7.
        _min_ball_y = 0;
        _min_ball_y -= _game_board_size.y * 0.5f;
        _min_ball_y += ball_game_board_radius;
        _min_ball_y += _BALLS_SHOOTING_INTERVAL;

        _text_y = _min_ball_y;
        _text_y += ball_game_board_radius;
        _text_y += 0.3f;
        _balls_count_txt.transform.localPosition = new Vector3(0, _text_y, 0);

        // Only the first call sets the resting point, at x = 0; later calls keep the x that
        // BallColliderWithGround stored for the last round's first grounded ball.
        if (_first_ball_grounded_pos.x == -99)
        {
            _first_ball_grounded_pos = new Vector3(0, _min_ball_y, 0);
        }

        var w_pos = _game_board.transform.TransformPoint(_first_ball_grounded_pos);
        _addBall(w_pos);
        return _first_ball_grounded_pos;
    }

    public float GetBallWorldRadius()
    {
        return GetBallGameBoardRadius() * _game_board.transform.lossyScale.x;
    }

    public float GetBallGameBoardRadius()
    {
        return _ball.GetComponent<SphereCollider>().radius * _ball.GetComponent<RectTransform>().localScale.x;
    }

    public void Shoot(Vector3 start_w_point, Vector3 end_w_point)
    {
        if (_balls_shooted > 0)
        {
            Debug.LogError("Try shoot but not all balls collected");
            return;
        }

        // Creates clones at the launch point until the cache holds the current count; any extra
        // cached balls are left unused.
        for (var i = _balls_cache.Count; i < _balls_count; i++)
        {
            _addBall(start_w_point);
        }

        var delta_x = end_w_point.x - start_w_point.x;
        var delta_y = end_w_point.y - start_w_point.y;
        // Scales the drag so that the magnitudes of the two force components add up to 1300,
        // whatever the drag length. A drag of (3, 4) gives a ratio of 1300 / 7 ≈ 185.7 and a force
        // of about (557, 743).
        var ratio = 1300 / (Mathf.Abs(delta_y) + Mathf.Abs(delta_x));

        _animator_balls.StartCoroutine(_startShooting(start_w_point, delta_x, delta_y, ratio, _balls_count));
        _balls_shooted = _balls_count;
    }

    private void _addBall(Vector3 w_point)
    {
        var ballgb = GameObject.Instantiate(_ball, _game_board.transform);
        ballgb.transform.localScale = _ball.GetComponent<RectTransform>().localScale;
        ballgb.transform.position = w_point;
        // The collider stays off until the ball is launched, so idle clones take no part in
        // collisions.
        ballgb.GetComponent<SphereCollider>().enabled = false;

        _balls_cache.Add(ballgb);
    }

    private IEnumerator _startShooting(Vector3 start_w_point, float delta_x, float delta_y, float ratio, int balls_count)
    {
        for (var i = 0; i < balls_count; i++)
        {
            var current_ball = _balls_cache[i];
            current_ball.GetComponent<Rigidbody>().isKinematic = false;
            current_ball.GetComponent<Rigidbody>().AddForce(new Vector3(delta_x * ratio, delta_y * ratio));
            current_ball.GetComponent<SphereCollider>().enabled = true;
            var coroutine = _animator_balls.StartCoroutine(_posChecker(current_ball));
            balls_pos_checkers_coroutines[current_ball] = coroutine;

            yield return new WaitForSeconds(_BALLS_SHOOTING_INTERVAL);
        }
    }

    private IEnumerator _posChecker(GameObject ball)
    {
        var iball = ball.GetComponent<IBall>();

        var rb = ball.GetComponent<Rigidbody>();
        int counter_y = 0;
        int counter_x = 0;
        while (true)
        {
            float abs_v_y = Math.Abs(rb.velocity.y);
            float abs_v_x = Math.Abs(rb.velocity.x);
            var mag = rb.velocity.magnitude;
            // The threshold falls as speed rises: at speed 10 it is 1 / 120 ≈ 0.0083, so a
            // component counts as still only when it is tiny compared with the total speed.
            var min_value = 1 / (mag * 12);
            if (abs_v_y < min_value)
            {
                counter_y++;
            }
            else
            {
                counter_y = 0;
            }

            if (abs_v_x < min_value)
            {
                counter_x++;
            }
            else
            {
                counter_x = 0;
            }

            // Ten samples in a row, about one second, with almost no vertical speed mean the ball
            // is moving flat. It gets a direction that keeps the sign of its x velocity, plus a
            // vertical offset of 0.1 aimed toward the board's centre line.
            if(counter_y == 10)
            {
                float sign = abs_v_x / rb.velocity.x;
                float offset = _BALLS_SHOOTING_INTERVAL;
                if (ball.transform.localPosition.y > 0)
                {
                    offset = -1 * _BALLS_SHOOTING_INTERVAL;
                }
                iball.SetDirection(new Vector3(sign, offset));
                counter_y = 0;
            }

            // Same test on the other axis: a ball bouncing straight up and down gets an x offset
            // of 0.1 toward the centre and keeps the sign of its y velocity.
            if(counter_x == 10)
            {
                float sign = abs_v_y / rb.velocity.y;
                float offset = _BALLS_SHOOTING_INTERVAL;
                if (ball.transform.localPosition.x > 0)
                {
                    offset = -1 * _BALLS_SHOOTING_INTERVAL;
                }
                counter_x = 0;
                iball.SetDirection(new Vector3(offset, sign));
            }

            yield return new WaitForSeconds(_BALLS_SHOOTING_INTERVAL);
        }
    }

    public Vector3 getFirstBallGroundedPosition()
    {
        return _first_ball_grounded_pos;
    }

    public void BallColliderWithGround(GameObject ball, Action all_balls_grounded)
    {
        ball.GetComponent<SphereCollider>().enabled = false;
        ball.GetComponent<Rigidbody>().isKinematic = true;

        // The ball must still have a checker entry, that is, be in flight; a second call for the
        // same ball finds no key, and the dictionary indexer throws.
        _animator_balls.StopCoroutine(balls_pos_checkers_coroutines[ball]);
        balls_pos_checkers_coroutines.Remove(ball);

        _balls_grounded++;
        // The first ball to land in a round fixes the gathering point at its own x and at the
        // resting height, and the count text slides there over one second.
        if (_balls_grounded == 1)
        {
            _first_ball_grounded_pos = new Vector3(ball.transform.localPosition.x, _min_ball_y, ball.transform.localPosition.z);
            if(_count_txt_tween != null)
            {
                _count_txt_tween.Kill();
            }
            _count_txt_tween = _balls_count_txt.transform.DOLocalMoveX(_first_ball_grounded_pos.x, 1);
            _count_txt_tween.SetEase(Ease.OutCubic);
            _count_txt_tween.OnComplete(() => { _count_txt_tween = null;});
            _count_txt_tween.Play();
        }

        ball.transform.localPosition = new Vector3(ball.transform.localPosition.x, _first_ball_grounded_pos.y, ball.transform.localPosition.z);

        var ball_tweener_action = ball.transform.DOLocalMoveX(_first_ball_grounded_pos.x, 1);
        ball_tweener_action.SetEase(Ease.OutCubic);

        // When the last shot ball lands, both counters reset, which lets Shoot run again, and the
        // callback waits for this ball's slide to finish, since it was the last one started.
        if (_balls_grounded == _balls_shooted)
        {
            _balls_grounded = _balls_shooted = 0;
        
            ball_tweener_action.OnComplete(() => { all_balls_grounded(); }); 
        }

        ball_tweener_action.Play();
    }
}
