/*
 * Lays out the four boundary walls, the target surface collider and the fast button around the
 * play area. The play area's size comes from the configured column and row counts and the cell and
 * margin sizes. StartFit runs the layout once, and GetGamePlaySize returns the size it computed,
 * which is zero until StartFit has run.
 */
using UnityEngine;
public class GPBoardScreenFitter
{
    GameObject _game_board;
    GameObject _r_wall;
    GameObject _l_wall;
    GameObject _t_wall;
    GameObject _b_wall;
    GameObject _target_surface;
    Vector2 _gb_size;
    GameObject _fast_btn;
    /// <summary>
    /// Wall thickness in board units; it also sets how far each wall's center sits outside the play
    /// edge.
    /// </summary>
    float min_thickness = 1f;

    public GPBoardScreenFitter(GameObject game_board, GameObject r_wall, GameObject l_wall, GameObject t_wall, GameObject b_wall, GameObject target_surface, GameObject fast_btn) {
        _game_board = game_board;
        _r_wall = r_wall;
        _l_wall = l_wall;
        _t_wall = t_wall;
        _b_wall = b_wall;
        _target_surface = target_surface;
        _fast_btn = fast_btn;
    }
    public void StartFit() {
        _screenSizeChanged(0, 0, 0, 0);
    }

    /// <summary>
    /// The four size parameters are not read here; StartFit passes zeros.
    /// </summary>
    void _screenSizeChanged(int new_width, int new_height, int old_width, int old_height) {
        float col_num_size = DataCenter.Instance.CurrentGameData.COL_GB_SIZE;
        int cols_count = DataCenter.Instance.CurrentGameData.GP_COLS_COUNT;
        float col_margin_size = DataCenter.Instance.CurrentGameData.COL_MARGIN_SIZE;
        float row_num_size = DataCenter.Instance.CurrentGameData.ROW_GB_SIZE;
        int rows_count = DataCenter.Instance.CurrentGameData.GP_ROW_COUNT;
        float row_margin_size = DataCenter.Instance.CurrentGameData.ROW_MARGIN_SIZE;

        // Same width formula as CellsRenderer, but the height uses the configured GP_ROW_COUNT
        // rather than the level's row count.
        float total_width = cols_count * col_num_size + (cols_count - 1) * col_margin_size;
        float total_height = rows_count * row_num_size + (rows_count - 1) * row_margin_size;

        // Each wall is twice the play area's length along its edge, so neighbouring walls overlap
        // at the corners.
        Vector3 new_walls_scale_h = new Vector3(min_thickness, total_height * 2, min_thickness);
        Vector3 new_walls_scale_w = new Vector3(total_width * 2, min_thickness, min_thickness);
        _r_wall.transform.localScale = new_walls_scale_h;
        _l_wall.transform.localScale = new_walls_scale_h;
        _b_wall.transform.localScale = new_walls_scale_w;
        _t_wall.transform.localScale = new_walls_scale_w;


        float my_min_width = 0.75f;
        
        
        // Puts the button inside the bottom-right corner, inset by 0.75 + 0.25 = 1 unit from the
        // bottom and right edges.
        float btn_pos_y =-total_height * 0.5f + my_min_width + (my_min_width/3f); 
        float btn_pos_x = total_width * 0.5f - my_min_width- (my_min_width / 3f);
        _fast_btn.transform.localPosition = new Vector3(btn_pos_x,btn_pos_y,0);

        // The inner faces of the walls touch the play area. For example, the right wall's center
        // at total_width / 2 + 0.5 puts its left face exactly on total_width / 2.
        _r_wall.transform.localPosition = new Vector3(total_width * 0.5f + min_thickness * 0.5f, 0, 0);
        _l_wall.transform.localPosition = new Vector3(-total_width * 0.5f - min_thickness * 0.5f, 0, 0);
        _b_wall.transform.localPosition = new Vector3(0, -total_height * 0.5f - min_thickness * 0.5f, 0);
        _t_wall.transform.localPosition = new Vector3(0, total_height * 0.5f + min_thickness * 0.5f, 0);

        // The target surface collider covers exactly the play area and is centered on the board
        // origin.
        _target_surface.GetComponent<BoxCollider2D>().size = new Vector2(total_width, total_height);
        _target_surface.transform.localPosition = new Vector3(0, 0, 0);
        _gb_size = new Vector2(total_width, total_height);
    }

    public Vector2 GetGamePlaySize() {
        return _gb_size;
    }

    public  void Destroy() {
    }
}
