/*
 * Drives one level of play. Start builds the cells and fits the board and bar to the screen, then
 * creates the ball manager, renderers and strategies, and enables aiming once the clear-all
 * strategy's start callback runs. Each selected target spends a move and shoots. When a ball hits
 * the bottom wall, the ball manager handles it and the clear-all strategy then reports a win; with
 * no win, the level is lost if moves are used up, and otherwise aiming is enabled again. Both end
 * animations lead back to the map, either on a tap or after one second, and the result is reported
 * through the game callback. OnDestroy removes the handlers added in Awake and Start.
 */
using bbs;
using Core;
using DG.Tweening;
using effects;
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
    
    MBTragetSurface _mb_target_surface;
    BallsManger _balls_manager;
    CellsRenderer _cells_renderer;
    CellsMatrix _cells_mat;
     
    RegularCellsStrategy _cells_strategy;
    ClearAllStrategy _clear_all_strategy;
    private MagicTimeRenderer _magic_time_renderer;
    FailedTimeRenderer _failed_time_renderer;
    TopBarWrapper _top_bar_wrapper;
    int _moves;
    bool _finish_end_anim;
    MBFastBtn _mb_fast_btn;
    Coroutine _fast_btn_show_crt;
    bool _is_won;
    Dictionary<IBall, bool> _ping_pong_balls = new Dictionary<IBall, bool>();
    /// <summary>
    /// Adds the ad banner's height, converted to world units, to the bottom margin. Start runs
    /// later and reads the new margin, so the board is fitted above the banner.
    /// </summary>
    public void Awake() {
        _mb_fast_btn = fast_btn.GetComponent<MBFastBtn>();
        _mb_target_surface = target_surface.GetComponent<MBTragetSurface>();
        _mb_target_surface.OnTargetSelected += _mb_target_surface_OnTargetSelected;
        _ball = DataCenter.Instance.BallsGameObjDict[BalssItemType.REGUALR];
        var ad_mob_size = AdMobManager.Instance.GetBunnerSize();
        var bottom_left_p_norm = Camera.main.ScreenToWorldPoint(new Vector3(0,0, -Camera.main.transform.localPosition.z));
    
        var top_right_p_norm = Camera.main.ScreenToWorldPoint(new Vector3(ad_mob_size.x, ad_mob_size.y, -Camera.main.transform.localPosition.z));
        var ad_mob_world_size = new Vector2(top_right_p_norm.x - bottom_left_p_norm.x, top_right_p_norm.y - bottom_left_p_norm.y);
        margin_from_bottom += ad_mob_world_size.y;

       
    }



    // Start is called before the first frame update
    void Start() {
        _mb_fast_btn.Hide();
        failed_txt.gameObject.SetActive(false);
        magic_time_txt.gameObject.SetActive(false);
        _cells_mat = new CellsMatrix();
        _balls_manager = new BallsManger(gameObject, this , balls_count_txt);
        // The level begins with one ball.
        _balls_manager.UpdateBallsCount(1);
        _cells_strategy = new RegularCellsStrategy(_cells_mat, _balls_manager);
        _cells_strategy.BrickRemoved += _cells_strategy_BrickRemoved;
        // The regular cells strategy serves as both the ball-hit strategy and the cell-init
        // strategy, while side-wall hits go to WallsStrtegy.
        _cells_renderer = new CellsRenderer(cell_container, _cells_mat, _cells_strategy , _cells_strategy , new FailedTimeRenderer.WallsStrtegy());
        
        _cells_renderer.Render();

        // The fitter runs before the ball manager, target surface, magic time renderer and
        // clear-all strategy, because each of them takes its play-area size.
        _gp_board_fitter = new GPBoardScreenFitter(this.gameObject , right_wall, left_wall, top_wall, bottom_wall , target_surface ,fast_btn);
        _gp_board_fitter.StartFit();
        GameBoardFitter game_board_fitter = new GameBoardFitter(this.gameObject, _gp_board_fitter.GetGamePlaySize() , game_bar , margin_from_bottom, margin_from_top);
        game_board_fitter.Start();
        
        _balls_manager.UpdateGameBoardSize(_gp_board_fitter.GetGamePlaySize());
        var start_point_gp_p = _balls_manager.UpdateBallsGObj(_ball);
        _mb_target_surface.Init(left_wall.GetComponent<BoxCollider>(), right_wall.GetComponent<BoxCollider>(), top_wall.GetComponent<BoxCollider>(), _gp_board_fitter.GetGamePlaySize(),_balls_manager.GetBallWorldRadius(),_balls_manager.GetBallGameBoardRadius());
        _magic_time_renderer = new MagicTimeRenderer(gameObject, magic_time_parti, magic_time_txt);
        _magic_time_renderer.UpdateGameBoardSize(_gp_board_fitter.GetGamePlaySize());

        _failed_time_renderer = new FailedTimeRenderer(left_wall, right_wall,failed_txt);

        _moves = DataCenter.Instance.CurrentGameData.CurrentLevel.Moves;
        _top_bar_wrapper = new TopBarWrapper(game_bar);
        _top_bar_wrapper.UpdateMoves(_moves);
        _top_bar_wrapper.InitBricksCount(_cells_strategy.BricksCount);

        _clear_all_strategy = new ClearAllStrategy(_gp_board_fitter.GetGamePlaySize(), cell_container, _cells_mat, _cells_renderer);
        GameEffects.Instance.PlayStartLevel();
        // Aiming is enabled only inside this callback, with the ball start point converted from
        // board space to world space.
        _clear_all_strategy.Init(()=> {
            _mb_target_surface.SetStartPoint(transform.TransformPoint(start_point_gp_p));
            _mb_target_surface.SetEnabled(true);
        });
        bottom_wall.GetComponent<MBBottomWall>().OnCollisionDetected +=GameBoardMB_OnCollisionDetected;

    }

    private void _cells_strategy_BrickRemoved() {
        _top_bar_wrapper.UpdateBricksCount(_cells_strategy.BricksCount);
    }

    /// <summary>
    /// A pingpong ball's first bottom hit is recorded and ignored, and only plays a hit effect. Its
    /// second hit turns pingpong off, and the ball is then grounded like any other. The record is
    /// cleared once all balls are grounded.
    /// </summary>
    private void GameBoardMB_OnCollisionDetected(GameObject ball) {
        var mb_ball = ball.GetComponent<IBall>();
        if (mb_ball.IsPingPong()) {
            if (_ping_pong_balls.ContainsKey(mb_ball)) {
                mb_ball.SetPingPong(false);
            } else {
                _ping_pong_balls[mb_ball] = true;
                GameEffects.Instance.PlayPingpongHit();
                return;
            }
        }

        // Runs after the ball manager has handled the grounded ball; the round's outcome waits on
        // the clear-all strategy's callback.
        System.Action after_position = () => {
            _cells_strategy.AllBallsGrounded();
            _ping_pong_balls.Clear();
            _clear_all_strategy.AllBallsGrounded((bool is_win) => {
                // The fast button timer was started by the shot that began this round, and it
                // stops here whatever the outcome.
                StopCoroutine(_fast_btn_show_crt);
                _mb_fast_btn.Hide();
                if (is_win) {
                    _is_won = true;
                    // On a win, every remaining cell starts its destroy before the magic time
                    // animation plays.
                    new DestoryAllBoard(_cells_mat).Do();
                    GameEffects.Instance.PlayWinLevel();
                    StartCoroutine(_magic_time_renderer.GetAnimation(FinishEndAnimation));

                } else if (_moves == 0) {
                    GameEffects.Instance.PlayLooseLevel();
                    _failed_time_renderer.Play(FinishEndAnimation);
                    
                } else {
                    _mb_target_surface.SetStartPoint(transform.TransformPoint(_balls_manager.getFirstBallGroundedPosition()));
                    _mb_target_surface.SetEnabled(true);
                }
            });
        };
        _balls_manager.BallColliderWithGround(ball, after_position);
 
    }


   
    // Update is called once per frame
    void Update() {
        // Once an end animation has finished, a tap returns to the map before the one-second timer
        // does.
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
    /// <summary>
    /// _is_won is only set on a win, so any other finished level is reported as a loss.
    /// </summary>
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


    /// <summary>
    /// Each shot spends one move, disables aiming until the round ends, and schedules the fast
    /// button to appear after five seconds.
    /// </summary>
    private void _mb_target_surface_OnTargetSelected(Vector3 start_w_point, Vector3 end_w_point) {
        _moves--;
        bbs.AnalyiticsData.Instance.GameData.CurrentMoves = _moves;
        _top_bar_wrapper.UpdateMoves(_moves);
        _mb_target_surface.SetEnabled(false);
        _balls_manager.Shoot(start_w_point, end_w_point);
        _fast_btn_show_crt = StartCoroutine(_showFastBtn());
    }

    IEnumerator _showFastBtn() {
        yield return  new WaitForSeconds(5f);
        _mb_fast_btn.Show();
    }


    public void OnDestroy() {
        bottom_wall.GetComponent<MBBottomWall>().OnCollisionDetected -= GameBoardMB_OnCollisionDetected;
        _mb_target_surface.OnTargetSelected -= _mb_target_surface_OnTargetSelected;
        _cells_strategy.BrickRemoved -= _cells_strategy_BrickRemoved;
    }
}
