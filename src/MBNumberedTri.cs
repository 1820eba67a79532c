/*
 * Unity component for a numbered triangle cell: it shows its number as text and tints the
 * triangle. On each ball hit it flashes a gray overlay, and it hands ball and side-wall contacts
 * to strategies supplied in Init. A per-physics-step dictionary ensures that an object touching
 * through both the trigger and collision callbacks, or more than once in a step, yields one hit;
 * FixedUpdate clears it. Destruction has two phases: StartDestroy removes the visible parts and
 * plays particles, and Update destroys the object once the particles finish. After StartDestroy,
 * number, color and hit calls are ignored.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MBNumberedTri : MonoBehaviour, IMBNumberedCell
{
	public GameObject skillText;
	public GameObject tri;
	public GameObject colliders;
	public GameObject GrayBrick;
	public ParticleSystem parti_sys;

	private TextMesh _txt;
	private Renderer brick_renderer;
	private Renderer gray_block_renderer;

	private IBallHitStrategy _ball_strategy;
	private ICellInitStartegy _init_strategy;
	private int _row_idx;
	private int _col_idx;

	private bool _start_destroy;

	/// <summary>
	/// Keys are objects already handled since the last FixedUpdate; the bool value is not read.
	/// </summary>
	private Dictionary<UnityEngine.GameObject, bool> _had_hit_in_this_frame = new Dictionary<GameObject, bool>();
	private ISideWallHitStrategy _side_wall_hit_strategy;
    private Sequence _cur_gray_anim;
	private bool _first_time_update_clr = true;

	private void Awake()
	{
		_txt = skillText.GetComponent<TextMesh>();
		brick_renderer = tri.GetComponent<Renderer>();
		brick_renderer.material.SetFloat("_Metallic", 0.5f);
		brick_renderer.material.SetFloat("_Glossiness", 1f);

		gray_block_renderer = GrayBrick.GetComponent<Renderer>();
		gray_block_renderer.material.SetFloat("_Metallic", 0.5f);
		gray_block_renderer.material.SetFloat("_Glossiness", 1f);

		// The overlay starts as fully transparent gray; each hit makes it opaque and fades it out
		// again.
		var clr = Color.gray;
		clr.a = 0f;
		gray_block_renderer.material.color = clr;
	}

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update () {
        if (_start_destroy)
        {
            // The object outlives StartDestroy until the particle burst has fully finished.
            if (!parti_sys.IsAlive())
            {
                Destroy(gameObject);
            }
        }
	}

	private void FixedUpdate()
	{
		// In Unity's step order, FixedUpdate runs before the physics callbacks, so the dedupe set
		// covers exactly one physics step.
		_had_hit_in_this_frame.Clear();
	}

	public void Init(int row_idx, int col_idx, IBallHitStrategy hit_strategy, ICellInitStartegy init_strategy, ISideWallHitStrategy side_wall_hit_strategy)
	{
		_ball_strategy = hit_strategy;
		_init_strategy = init_strategy;
		_side_wall_hit_strategy = side_wall_hit_strategy;
		_row_idx = row_idx;
		_col_idx = col_idx;
		// Runs after the fields are stored, so anything the strategy calls back on this cell sees
		// them set.
		init_strategy.Init(_row_idx, _col_idx, this);
	}

	public void UpdateNumber(int number)
	{
		if (_start_destroy) { return; }
		_txt.text = Convert.ToString(number);
	}

	public void UpdateBrickColor(Color clr)
	{
        if (_start_destroy) { return; }
		// The particle start color follows the brick, so the destroy burst matches the cell's
		// current color.
		var parti_main = parti_sys.main;
		parti_main.startColor = clr;

		// The first color is set instantly so a new cell does not tween from the material's
		// default; later changes tween over one second.
		if (!_first_time_update_clr)
		{
			brick_renderer.material.DOColor(clr, 1f);
		}
		else
		{
			brick_renderer.material.color = clr;
			_first_time_update_clr = false;
		}
	}

	public void OnTriggerEnter(Collider collider)
	{
		if (_start_destroy)	{ return; }

		if (_had_hit_in_this_frame.ContainsKey(collider.gameObject))
		{
			return;
		}
		_had_hit_in_this_frame[collider.gameObject] = true;

		if (_ball_strategy != null && collider.gameObject.tag == "ball")
		{
            // The gray flash starts before the strategy runs, and the strategy may itself call
            // StartDestroy.
            _changeColorAfterHit();
			_ball_strategy.Hit(_row_idx, _col_idx, this, collider);
		}

		if (_side_wall_hit_strategy != null && collider.gameObject.tag == "game_side_walls")
		{
			_side_wall_hit_strategy.Hit(_row_idx, _col_idx, this, collider);
		}
	}

    public void OnCollisionEnter(Collision collision)
    {
        if (_start_destroy) { return; }

        if (_had_hit_in_this_frame.ContainsKey(collision.gameObject))
        {
            return;
        }
        _had_hit_in_this_frame[collision.gameObject] = true;

        if (_ball_strategy != null && collision.gameObject.tag == "ball")
        {
            _changeColorAfterHit();
            _ball_strategy.Hit(_row_idx, _col_idx, this, collision);
        }

        if (_side_wall_hit_strategy != null && collision.gameObject.tag == "game_side_walls")
        {
            _side_wall_hit_strategy.Hit(_row_idx, _col_idx, this, collision);
        }
    }

    private void _changeColorAfterHit()
    {
        if (_cur_gray_anim != null)
        {
            // Kill(false) stops the previous fade without completing it, so a quick second hit
            // restarts from full gray.
            _cur_gray_anim.Kill(false);
        }

        gray_block_renderer.material.color = Color.gray;
        _cur_gray_anim = DOTween.Sequence().Append(
            gray_block_renderer.material.DOFade(0f, 0.2f)
        ).OnComplete(() =>
        {
            // Clearing the field lets the next hit skip the kill.
            _cur_gray_anim = null;    
        });
    }

	public void StartDestroy()
	{
        // Repeated calls are ignored, so the particles play once.
        if (_start_destroy) { return; }
		_start_destroy = true;

		// Removing the colliders first ends further contacts while the particles play.
		Destroy(colliders);
		Destroy(GrayBrick);
		Destroy(tri);
		Destroy(skillText);
		parti_sys.Play();
	}
}
