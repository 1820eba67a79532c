/*
 * Unity component for a cell that sends a falling ball back up. When a ball enters its trigger
 * after moving downward, it gets an upward direction with a random sideways part that reverses its
 * horizontal travel. An optional callback is told about each redirected ball, and then the ball
 * and side-wall strategies get the contact. Only trigger contacts are handled.
 */
using System;
using UnityEngine;

public class MBReflected : MonoBehaviour, IMBCell
{
	private int _col_idx;
	private IBallHitStrategy _ball_strategy;
	private ICellInitStartegy _init_strategy;
	private ISideWallHitStrategy _side_wall_hit_strategy;
	private int _row_idx;
	private Action<IBall> _ball_direction_changed;

	public void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "ball")
		{
			var ball = collider.gameObject.GetComponent<IBall>();
			// A last position above the current one means the ball is moving down; balls moving up
			// pass without a redirect.
			if (ball.GetLastLocalPosition().y > collider.gameObject.transform.localPosition.y)
			{
				float pos_or_neg = 1f;
				// A ball that moved right gets a negative x: last x 1 and now 1.5 gives direction
				// (-r, 1, 0), with r drawn from 0 to 2.
				if (collider.gameObject.transform.localPosition.x > ball.GetLastLocalPosition().x)
				{
					pos_or_neg = -1f;
				}
				ball.SetDirection(new Vector3(UnityEngine.Random.Range(0f, 2f) * pos_or_neg, 1f, 0f));

				// Set through setBallReflectedAction; when it is null the notification is skipped.
				if (_ball_direction_changed != null)
				{
					_ball_direction_changed(ball);
				}
			}
		}

		// Runs for every ball contact, including upward balls that were not redirected.
		if (_ball_strategy != null && collider.gameObject.tag == "ball")
		{
			_ball_strategy.Hit(_row_idx, _col_idx, this, collider);
		}

		if (_side_wall_hit_strategy != null && collider.gameObject.tag == "game_side_walls")
		{
			_side_wall_hit_strategy.Hit(_row_idx, _col_idx, this, collider);
		}
	}

	public void setBallReflectedAction(Action<IBall> action)
	{
		_ball_direction_changed = action;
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
