/*
 * A numbered brick cell. It shows a number, takes its color from UpdateBrickColor, and on each
 * ball contact calls the hit strategy and flashes a gray overlay that fades out. Awake caches both
 * renderers, sets their materials to metallic 0.5 and glossiness 1, and makes the overlay fully
 * transparent. StartDestroy removes the collider, brick, overlay and text and plays the particles.
 * Update destroys the object once the particles are no longer alive. After StartDestroy, number,
 * color and contact calls are ignored.
 */
using UnityEngine;
using DG.Tweening;

public class MBNumberedBlock : MonoBehaviour, IMBNumberedCell
{

    public GameObject skillText;
    public GameObject GrayBlock;
    public GameObject brick;
    public ParticleSystem parti_sys;

    TextMesh _txt;

    Renderer brick_renderer;
    Renderer gray_block_renderer;

    IBallHitStrategy _ball_strategy;
    ICellInitStartegy _init_strategy;

    int _row_idx;
    int _col_idx;
    bool _start_destroy;
    ISideWallHitStrategy _side_wall_hit_strategy;

    Sequence _cur_gray_anim;

    /// <summary>
    /// The first color is applied at once; later changes tween over 1 second, so a newly placed
    /// brick does not fade in from its default color.
    /// </summary>
    bool _first_time_update_clr = true;

    void Awake()
    {
        _txt = skillText.GetComponent<TextMesh>();
        brick_renderer = brick.GetComponent<Renderer>();
        brick_renderer.material.SetFloat("_Metallic", 0.5f);
        brick_renderer.material.SetFloat("_Glossiness", 1.0f);
        gray_block_renderer = GrayBlock.GetComponent<Renderer>();
        gray_block_renderer.material.SetFloat("_Metallic", 0.5f);
        gray_block_renderer.material.SetFloat("_Glossiness", 1.0f);
        Color clr = Color.gray;
        // Alpha 0 keeps the gray overlay invisible until a hit flashes it.
        clr.a = 0.0f;
        gray_block_renderer.material.color = clr;
    }

    void Start()
    {

    }

    void Update()
    {
        if (_start_destroy && !parti_sys.IsAlive())
        {
            Destroy(gameObject);
        }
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

    public void UpdateNumber(int number)
    {
        if (_start_destroy)
            return;
        _txt.text = number.ToString();
    }

    public void UpdateBrickColor(Color clr)
    {
        if (_start_destroy)
            return;

        // Particles take the new color immediately, even when the brick itself is still tweening
        // toward it.
        var particle_main = parti_sys.main;
        particle_main.startColor = clr;
        if (!_first_time_update_clr)
            brick_renderer.material.DOColor(clr, 1.0f);
        else
        {
            brick_renderer.material.color = clr;
            _first_time_update_clr = false;
        }
    }

    public void OnTriggerEnter(Collider collider)
    {
        if (_start_destroy)
            return;
        if (_ball_strategy != null && collider.gameObject.tag == "ball")
        {
            _ball_strategy.Hit(_row_idx, _col_idx, this, collider);
            // The flash follows only ball contacts, not side-wall contacts, and runs after the
            // strategy has handled the hit.
            _changeColorAfterHit();
        }
        if (_side_wall_hit_strategy != null && collider.gameObject.tag == "game_side_walls")
        {
            _side_wall_hit_strategy.Hit(_row_idx, _col_idx, this, collider);
        }
    }

    void _changeColorAfterHit()
    {
        // Killing the running flash lets a quick second hit restart from full gray instead of two
        // fades fighting over the same material.
        if (_cur_gray_anim != null)
            _cur_gray_anim.Kill();

        // The overlay jumps to opaque gray and then fades to alpha 0 over 0.2 seconds.
        gray_block_renderer.material.color = Color.gray;
        var fade_tween = gray_block_renderer.material.DOFade(0.0f, 0.2f);
        _cur_gray_anim = DOTween.Sequence();
        _cur_gray_anim.Append(fade_tween);
        // Clearing the reference on completion marks that no flash is running, so the next hit has
        // nothing to kill.
        _cur_gray_anim.OnComplete(() => { _cur_gray_anim = null; });
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (_start_destroy)
            return;
        if (_ball_strategy != null && collision.gameObject.tag == "ball")
        {
            _ball_strategy.Hit(_row_idx, _col_idx, this, collision);
            _changeColorAfterHit();
        }
        if (_side_wall_hit_strategy != null && collision.gameObject.tag == "game_side_walls")
        {
            _side_wall_hit_strategy.Hit(_row_idx, _col_idx, this, collision);
        }
    }

    public void StartDestroy()
    {
        if (_start_destroy)
            return;
        _start_destroy = true;
        // Stops the flash before the overlay it animates is destroyed below.
        _cur_gray_anim.Kill();
        _cur_gray_anim = null;

        
        // Removing the collider ends further trigger and collision callbacks while the particles
        // play.
        Destroy(GetComponent<BoxCollider>());

        Destroy(brick);
        Destroy(GrayBlock);
        Destroy(skillText);

        parti_sys.Play();
    }
}
