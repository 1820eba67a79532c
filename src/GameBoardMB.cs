using bbs;
using Core;
using DG.Tweening;
using effects;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameBoardMB : MonoBehaviour
{
    

    public GameObject cell_container;
    public GameObject left_wall;
    public GameObject right_wall;
    public GameObject top_wall;
    public GameObject bottom_wall;
    public GameObject target_surface;
    public GameObject game_bar;
    public GameObject fast_btn;
    public ParticleSystem magic_time_parti;
    public TextMesh magic_time_txt;
    public TextMesh failed_txt;
    public TextMesh balls_count_txt;

    GameObject _ball;

    public float margin_from_top;
    public float margin_from_bottom;

    



    GPBoardScreenFitter _gp_board_fitter;
    
    MBTragetSurface _mb_traget_surface;
    BallsManger _balls_manger;
    CellsRenderer _cells_render;
    CellsMatrix _cells_mat;
     
    RegularCellsStrategy _cells_strtegy;
    ClearAllStrategy _clear_all_strategy;
    private MagicTimeRenderer _magic_time_rendere;
    FailedTimeRenderer _failed_time_rederer;
    TopBarWrapper _top_bar_wrapper;
    int _moves;
    bool _finish_end_anim;
    MBFastBtn _mb_fast_btn;
    Coroutine _fast_btn_show_crt;
    bool _is_won;
    Dictionary<IBall, bool> _ping_pong_balls = new Dictionary<IBall, bool>();
    public void Awake() {
        _mb_fast_btn = fast_btn.GetComponent<MBFastBtn>();
        _mb_traget_surface = target_surface.GetComponent<MBTragetSurface>();
        _mb_traget_surface.OnTargetSelected += _mb_traget_surface_OnTargetSelected;
        _ball = DataCenter.Instance.BallsGameObjDict[BalssItemType.REGUALR];
        var ad_mob_size = AdMobManager.Instance.GetBunnerSize();
        var botom_left_p_norm = Camera.main.ScreenToWorldPoint(new Vector3(0,0, -Camera.main.transform.localPosition.z));
    
        var top_right_p_norm = Camera.main.ScreenToWorldPoint(new Vector3(ad_mob_size.x, ad_mob_size.y, -Camera.main.transform.localPosition.z));
        var ad_mob_size_size = new Vector2(top_right_p_norm.x - botom_left_p_norm.x, top_right_p_norm.y - botom_left_p_norm.y);
        // Grows the bottom margin by the banner's world height so the board stays clear of the ad;
        // this must run before Start passes the margin to GameBoardFitter.
        margin_from_bottom += ad_mob_size_size.y;

       
    }



    // Start is called before the first frame update
    void Start() {
        _mb_fast_btn.Hide();
        failed_txt.gameObject.SetActive(false);
        magic_time_txt.gameObject.SetActive(false);
        _cells_mat = new CellsMatrix();
        _balls_manger = new BallsManger(gameObject, this , balls_count_txt);
        // The ball count is set before the strategy and renderer that take the balls manager are
        // built.
        _balls_manger.UpdateBallsCount(1);
        _cells_strtegy = new RegularCellsStrategy(_cells_mat, _balls_manger);
        _cells_strtegy.BrickRemoved += _cells_strtegy_BrickRemoved;
        _cells_render = new CellsRenderer(cell_container, _cells_mat, _cells_strtegy , _cells_strtegy , new FailedTimeRenderer.WallsStrtegy());
        
        // Render must finish before the fitters run, and before the bricks count is read below.
        _cells_render.Render();

        _gp_board_fitter = new GPBoardScreenFitter(this.gameObject , right_wall, left_wall, top_wall, bottom_wall , target_surface ,fast_btn);
        _gp_board_fitter.StartFit();
        // Uses the full play-area size from GPBoardScreenFitter, not the rendered cell size.
        GameBoardFitter game_board_fitter = new GameBoardFitter(this.gameObject, _gp_board_fitter.GetGamePlaySize() , game_bar , margin_from_bottom, margin_from_top);
        game_board_fitter.Strat();
        
        _balls_manger.UpdateGameBoardSize(_gp_board_fitter.GetGamePlaySize());
        var start_point_gp_p = _balls_manger.UpdateBallsGObj(_ball);
        _mb_traget_surface.Init(left_wall.GetComponent<BoxCollider>(), right_wall.GetComponent<BoxCollider>(), top_wall.GetComponent<BoxCollider>(), _gp_board_fitter.GetGamePlaySize(),_balls_manger.GetBallWorldRadius(),_balls_manger.GetBallGameBoardRadius());
        _magic_time_rendere = new MagicTimeRenderer(gameObject, magic_time_parti, magic_time_txt);
        _magic_time_rendere.UpdateGameBoardSize(_gp_board_fitter.GetGamePlaySize());

        _failed_time_rederer = new FailedTimeRenderer(left_wall, right_wall,failed_txt);

        _moves = DataCenter.Instance.CurrentGameData.CurrentLevel.Moves;
        _top_bar_wrapper = new TopBarWrapper(game_bar);
        _top_bar_wrapper.UpdateMoves(_moves);
        _top_bar_wrapper.InitBricsCount(_cells_strtegy.BricksCount);

        _clear_all_strategy = new ClearAllStrategy(_gp_board_fitter.GetGamePlaySize(), cell_container, _cells_mat, _cells_render);
        GameEffects.Instance.PlayStartLevel();
        // Aiming is enabled only once the clear-all strategy's init callback fires.
        _clear_all_strategy.Init(()=> {
            _mb_traget_surface.SetStartPoint(transform.TransformPoint(start_point_gp_p));
            _mb_traget_surface.SetEnabeld(true);
        });
        bottom_wall.GetComponent<MBBottomWall>().OnCollisionDetected +=GameBoardMB_OnCollisionDetected;

    }

    private void _cells_strtegy_BrickRemoved() {
        _top_bar_wrapper.UpdateBricksCount(_cells_strtegy.BricksCount);
    }

    private void GameBoardMB_OnCollisionDetected(GameObject ball) {
        var mb_ball = ball.GetComponent<IBall>();
        // A ping-pong ball's first ground hit is recorded and ignored; only its second hit clears
        // the flag and goes on to count as landing.
        if (mb_ball.IsPingPong()) {
            if (_ping_pong_balls.ContainsKey(mb_ball)) {
                mb_ball.SetPingPong(false);
            } else {
                _ping_pong_balls[mb_ball] = true;
                GameEffects.Instance.PlayPinpongsHit();
                return;
            }
        }

        System.Action after_position = () => {
            _cells_strtegy.AllBallsGrounded();
            _ping_pong_balls.Clear();
            _clear_all_strategy.AllBallsGrounded((bool is_win) => {
                // _fast_btn_show_crt is set on every shot, and landing only follows a shot.
                StopCoroutine(_fast_btn_show_crt);
                _mb_fast_btn.Hide();
                if (is_win) {
                    _is_won = true;
                    // The board is destroyed before the win animation starts, and _is_won must be
                    // set before _goBackToMap reads it.
                    new DestoryAllBoard(_cells_mat).Do();
                    GameEffects.Instance.PlayWinLevel();
                    var enu = _magic_time_rendere.GetAnimation(FinishEndAnimation);
                    StartCoroutine(enu);

                } else if (_moves == 0) {
                    GameEffects.Instance.PlayLooseLevel();
                    _failed_time_rederer.Play(FinishEndAnimation);
                    
                } else {
                    _mb_traget_surface.SetStartPoint(transform.TransformPoint(_balls_manger.getFirstBallGroundedPosition()));
                    _mb_traget_surface.SetEnabeld(true);
                }
            });
        };
        _balls_manger.BallColliderWithGround(ball, after_position);
 
    }


   
    // Update is called once per frame
    void Update() {
        // After the end animation, a tap goes straight back to the map instead of waiting out the
        // delay.
        if (_finish_end_anim && Input.GetMouseButtonDown(0)) {
            _goBackToMap();
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            DataCenter.Instance.CurrentGameData.GameCb.BackPressed();
        }
    }

    private void FinishEndAnimation() {
        _finish_end_anim = true;
        StartCoroutine(AfterFinishEndAnimation());
    }

    IEnumerator AfterFinishEndAnimation() {
        // After one second this goes back to the map, unless a tap during that second already
        // did.
        yield return new WaitForSeconds(1f);
        _goBackToMap();
    }
    void _goBackToMap() {
        if (!_finish_end_anim) {
            return;
        }
        _finish_end_anim = false;
        if (_is_won) {
            DataCenter.Instance.CurrentGameData.GameCb.GameWon();
        } else {
            DataCenter.Instance.CurrentGameData.GameCb.GameLoose();
        }
    }


    private void _mb_traget_surface_OnTargetSelected(Vector3 start_w_point, Vector3 end_w_point) {
        // A move is spent as soon as a target is chosen, before the balls are fired.
        _moves--;
        bbs.AnalyiticsData.Instance.GameData.CurrentMoves = _moves;
        _top_bar_wrapper.UpdateMoves(_moves);
        _mb_traget_surface.SetEnabeld(false);
        _balls_manger.Shoot(start_w_point, end_w_point);
        // The fast button appears only if the shot is still in progress after 5 seconds; landing
        // stops this coroutine.
        _fast_btn_show_crt = StartCoroutine(_showFastBtn());
    }

    IEnumerator _showFastBtn() {
        yield return  new WaitForSeconds(5f);
        _mb_fast_btn.Show();
    }


    public void OnDestroy() {
        bottom_wall.GetComponent<MBBottomWall>().OnCollisionDetected -= GameBoardMB_OnCollisionDetected;
        _mb_traget_surface.OnTargetSelected -= _mb_traget_surface_OnTargetSelected;
        _cells_strtegy.BrickRemoved -= _cells_strtegy_BrickRemoved;
    }
}
