/*
 * A grid cell that shows a "+N" count and passes ball and side-wall contacts to the strategies
 * given in Init. StartDestroy starts a one-way teardown: it removes the sphere collider and ring,
 * turns the text white, plays a scale-and-fade sequence and starts the particles. After that,
 * number, color and contact calls are ignored. Update destroys the object only once the particles
 * are no longer alive and the text sequence has completed, so neither effect is cut short.
 */
using UnityEngine;
using DG.Tweening;

public class MBMoreBalls : MonoBehaviour, IMBNumberedCell {

    public GameObject CountText;
    public GameObject Ring;
    public ParticleSystem PartiSys;

    IBallHitStrategy _ball_strategy;
    ICellInitStartegy _init_strategy;
    ISideWallHitStrategy _side_wall_hit_strategy;

    int _row_idx;
    int _col_idx;
    bool _start_destroy;
    TextMesh _txt;

    SpriteRenderer _ring_renderer;

    bool _text_destroy_anim_end;

    void Awake()
    {
        _txt = CountText.GetComponent<TextMesh>();
        _ring_renderer = Ring.GetComponent<SpriteRenderer>();
    }

    void Update ()
    {
        if(_start_destroy && !PartiSys.IsAlive() && _text_destroy_anim_end)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {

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
        // A number of 3 is shown as "+3".
        _txt.text = "+" + number.ToString();
    }

    public void UpdateBrickColor(Color clr)
    {
        if (_start_destroy)
            return;

        var particle_main = PartiSys.main;
        // The main module is a struct accessor, and setting startColor on it changes the particle
        // system itself.
        particle_main.startColor = clr;
        _txt.color = clr;
    }

    public void OnTriggerEnter(Collider collider)
    {
        if (_start_destroy)
            return;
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
        if (_start_destroy)
            return;
        if (_ball_strategy != null && collision.gameObject.tag == "ball")
        {
            _ball_strategy.Hit(_row_idx, _col_idx, this, collision);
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
        // Removing the collider first stops further contacts while the effects play out.
        Destroy(GetComponent<SphereCollider>());
        Destroy(Ring);
        _txt.color = Color.white;
        var original_scale = CountText.transform.localScale;
        // Scales uniformly to 1.3 times the original x scale over 1 second; for example, 1.0
        // becomes 1.3.
        var scale_tween = CountText.transform.DOScale(original_scale.x * 1.3f, 1.0f).SetEase(Ease.OutCubic);
        var fade_tween = DOTween.ToAlpha(() => _txt.color, x => _txt.color = x, 0, 3.0f).SetEase(Ease.OutCubic);
        Sequence seq = DOTween.Sequence();
        seq.Append(scale_tween);
        // Join runs the 3-second fade alongside the 1-second scale, so the sequence, and its
        // OnComplete, ends after 3 seconds.
        seq.Join(fade_tween);
        seq.OnComplete(() =>
        {
            _text_destroy_anim_end = true;
        });
        seq.Play();
        PartiSys.Play();
    }
}
