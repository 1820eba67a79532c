/*
 * Unity component for a ping-pong cell drawn as three balls in the shared ping-pong color with
 * falling opacity. It stores the grid position and strategies passed to Init and forwards ball and
 * side-wall contacts from both trigger and collision callbacks. There is no per-step dedupe, so
 * one object touching through both callbacks in a step reaches the strategy twice. StartDestroy
 * removes the object at once, with no effect.
 */
using UnityEngine;

public class MBPingpong : MonoBehaviour, IMBCell
{
	public GameObject Ball_1;
	public GameObject Ball_2;
	public GameObject Ball_3;

	private int _col_idx;
	private IBallHitStrategy _ball_strategy;
	private ICellInitStartegy _init_strategy;
	private ISideWallHitStrategy _side_wall_hit_strategy;
	private int _row_idx;

	private void Awake()
	{
		// The shared color is already normalized to 0 to 1, so only alpha is replaced below.
		var clr = DataCenter.Instance.PING_PONG_COLOR;
		Renderer ren;

		ren = _initBall(Ball_1);
		// Alphas are 1, 0.5 and 0.3 for the first, second and third ball.
		ren.material.color = new Color(clr.r, clr.g, clr.b, 1f);

		ren = _initBall(Ball_2);
		ren.material.color = new Color(clr.r, clr.g, clr.b, 0.5f);

		ren = _initBall(Ball_3);
		ren.material.color = new Color(clr.r, clr.g, clr.b, 0.3f);
	}

	private Renderer _initBall(GameObject obj)
	{
		Renderer ren = obj.GetComponent<Renderer>();
		// Reading .material gives each renderer its own material copy, so these settings do not
		// touch the shared asset.
		ren.material.SetFloat("_Metallic", 0.5f);
		ren.material.SetFloat("_Glossiness", 1f);
		return ren;
	}

	public void OnTriggerEnter(Collider collider)
	{
		// The strategies are null until Init, so contacts before then are ignored.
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

	public void Init(int row_idx, int col_idx, IBallHitStrategy hit_strategy, ICellInitStartegy init_strategy, ISideWallHitStrategy side_wall_hit_strategy)
	{
		_ball_strategy = hit_strategy;
		_init_strategy = init_strategy;
		_side_wall_hit_strategy = side_wall_hit_strategy;
		_row_idx = row_idx;
		_col_idx = col_idx;
		init_strategy.Init(_row_idx, _col_idx, this);
	}

	public void StartDestroy()
	{
		Destroy(gameObject);
	}
}
