/*
 * A grid cell that briefly shows a laser line when ShootLazer is called and hands ball and
 * side-wall contacts to strategy objects. Init must run first: it stores the row, column and
 * strategies, then calls the init strategy with this cell. Awake caches the line's renderer and
 * tints the line's start color. Start hides the line. Each shot turns the renderer on and starts a
 * 0.3 second coroutine that hides it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MBLaser : MonoBehaviour, IMBCell {

    public enum Direction
    {
        VERTICAL,
        HORIZONTAL
    }

    public GameObject LaserLine;

    IBallHitStrategy _ball_strategy;
    ICellInitStartegy _init_strategy;
    ISideWallHitStrategy _side_wall_hit_strategy;

    Direction _direction = Direction.HORIZONTAL;
    int _row_idx;
    int _col_idx;
    bool _start_destroy;

    Coroutine _laser_shooted_cort;
    Renderer _laser_renderer;

    void Awake()
    {
        _laser_renderer = LaserLine.GetComponent<Renderer>();
        Color lazer_color = DataCenter.Instance.GREEN_LAZER_COLOR;
        // Color is a struct, so the alpha of the local copy is changed before it is assigned; the
        // start color becomes 60% opaque.
        lazer_color.a = 0.6f;
        LaserLine.GetComponent<LineRenderer>().startColor = lazer_color;
    }

    void Start ()
    {
        _laser_renderer.enabled = false;
        _updateLineSize();
    }

    public void Init(int row_idx, int col_idx, IBallHitStrategy hit_strategy, 
                     ICellInitStartegy init_strategy, ISideWallHitStrategy side_wall_hit_strategy)
    {
        _ball_strategy = hit_strategy;
        _init_strategy = init_strategy;
        _side_wall_hit_strategy = side_wall_hit_strategy;
        _row_idx = row_idx;
        _col_idx = col_idx;
        init_strategy.Init(_row_idx, _col_idx, this);
    }

    public void UpdateDirection(Direction direction)
    {
        _direction = direction;
    }

    void _updateLineSize()
    {
    }

    public void ShootLazer()
    {
        _laser_renderer.enabled = true;
        // Stopping the previous timer keeps an older shot from hiding the line of a newer one
        // early, so every shot stays visible for the full 0.3 seconds.
        if (_laser_shooted_cort != null)
        {
            StopCoroutine(_laser_shooted_cort);
        }
        _laser_shooted_cort = StartCoroutine(_laserCoroutine());
    }

    IEnumerator _laserCoroutine()
    {
        yield return new WaitForSeconds(0.3f);
        _laser_renderer.enabled = false;
    }

    public void OnTriggerEnter(Collider collider)
    {
        // The tag checks are separate ifs, and a null strategy just skips its branch.
        if (_ball_strategy != null && collider.gameObject.tag == "ball")
        {
            _ball_strategy.Hit(_row_idx, _col_idx, this, collider);
        }
        if (_side_wall_hit_strategy != null && collider.gameObject.tag == "game_side_walls")
        {
            _side_wall_hit_strategy.Hit(_row_idx, _col_idx, this, collider);
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (_ball_strategy != null && collision.gameObject.tag == "ball")
        {
            _ball_strategy.Hit(_row_idx, _col_idx, this, collision);
        }
        if (_side_wall_hit_strategy != null && collision.gameObject.tag == "game_side_walls")
        {
            _side_wall_hit_strategy.Hit(_row_idx, _col_idx, this, collision);
        }
    }

    void Update () {

    }

    public void StartDestroy()
    {
        // The flag makes repeated calls harmless: Destroy is requested only on the first call.
        if (_start_destroy)
            return;
        _start_destroy = true;
        Destroy(gameObject);
    }
}
