/*
 * Scales and positions the game board so that its play area plus one wall thickness fits the
 * camera view minus the top and bottom margins. It then places and scales the top bar just above
 * the board. The world-space view is measured by converting the top-left and bottom-right screen
 * corners at depth 10 through the main camera.
 */
using UnityEngine;

public class GameBoardFitter
{
    GameObject _game_board;
    Vector2 _gp_board_size;
    GameObject _top_bar;
    float _margin_from_bottom;
    float _margin_from_top;
    public GameBoardFitter(GameObject gp, Vector2 gp_board_size , GameObject top_bar , float margin_from_bottom , float margin_from_top) {
        _game_board = gp;
        _gp_board_size = gp_board_size;
        _top_bar = top_bar;
        _margin_from_bottom = margin_from_bottom;
        _margin_from_top = margin_from_top;
    }
    public void Start() {
        float wall_thickness = 1.0f;
        var w_left_top_p_gp = Camera.main.ScreenToWorldPoint(new Vector3(0,Screen.height,10));
        var w_bottom_right_p_gp = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 10));
        var w_width_gp = w_bottom_right_p_gp.x - w_left_top_p_gp.x;
        var w_height_gp = w_left_top_p_gp.y - w_bottom_right_p_gp.y - _margin_from_bottom - _margin_from_top;
        // The smaller of the width and height ratios is used so the whole board fits. For example,
        // a 6 by 12 view with a 7.6 by 10 board gives 0.79 and 12 / 11 = 1.09, so the scale is
        // 0.79.
        var scale_w = w_width_gp / _gp_board_size.x;
        var scale_h = w_height_gp / (_gp_board_size.y+wall_thickness);
        var scale = Mathf.Min(scale_w, scale_h);
        // Moves the board up by half the bottom margin and down by half the top margin and half a
        // wall thickness, centering it in the space left between the margins.
        var y_translate = (_margin_from_bottom - _margin_from_top - wall_thickness) * 0.5f;
        _game_board.transform.localPosition = new Vector3(0, y_translate, 0);
        _game_board.transform.localScale = new Vector3(scale, scale, scale);

        var top_bar_y_translate = wall_thickness * 0.5f;
        top_bar_y_translate += _game_board.transform.localPosition.y;
        // The bar sits half the scaled board height above the board's center, plus half an
        // unscaled wall thickness.
        top_bar_y_translate += _gp_board_size.y*scale*0.5f;
       _top_bar.transform.localPosition = new Vector3(0, top_bar_y_translate, 0);
        // The bar uses the height ratio rather than the final scale, so it comes out larger than
        // the board whenever width is what limits the board.
        _top_bar.transform.localScale = new Vector3(scale_h, scale_h, scale_h);
    }
}
