/*
 * Builds the board's cell objects from the current level, lays them out in rows under a container
 * and registers each one in a cells matrix. Render reads layout sizes from the current game data
 * and sizes the matrix. It then walks every row and column and hands each level slot to one reused
 * visitor, which clones the matching prefab, adds the matching matrix item and initializes the
 * clone with the three strategies. The two small visitor classes at the top run a callback for
 * only one matrix item kind. GetRowsRendered and GetCellGBSize report values that Render stores.
 */
using bbs;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Runs the given action only when the visited matrix item is a MoreBallsCellItem. Every other item
/// kind logs an error when _error_if_not_match is true and is otherwise ignored.
/// </summary>
class MoreBallsCellVisitor : ICellMatrixVisitor {
    System.Action<MoreBallsCellItem> _action;
    /// <summary>
    /// When false, non-matching cells are skipped silently, so the visitor can be sent across a
    /// mixed set of cells without errors.
    /// </summary>
    bool _error_if_not_match;
    public MoreBallsCellVisitor(System.Action<MoreBallsCellItem> action,bool error_if_not_match=true) {
        _action = action;
        _error_if_not_match = error_if_not_match;
    }
    public void visit(MoreBallsCellItem moreBallsCellItem) {
        _action(moreBallsCellItem);
    }
    public void visit(PingpongCellItem pingpongCellItem) {
        if(_error_if_not_match) Debug.LogError("this cell should be MoreBallsCell");
    }
    public void visit(ReflectedCellItem reflectedCellItem) {
        if(_error_if_not_match)  Debug.LogError("this cell should be MoreBallsCell");
    }
    public void visit(LaserCellItem laserCellItem) {
        if(_error_if_not_match)  Debug.LogError("this cell should be MoreBallsCell");
    }
    public void visit(NumberdCellItem numberdCellItem) {
        if(_error_if_not_match)  Debug.LogError("this cell should be MoreBallsCell");
    }
}

/// <summary>
/// Mirror of MoreBallsCellVisitor for NumberdCellItem: only numbered cells reach the action, and
/// the other kinds log an error unless that is turned off.
/// </summary>
class NumberdCellVisitor : ICellMatrixVisitor {
    System.Action<NumberdCellItem> _action;
    bool _error_if_not_match;
    public NumberdCellVisitor(System.Action<NumberdCellItem> action, bool error_if_not_match = true) {
        _action = action;
        _error_if_not_match = error_if_not_match;
    }
    public void visit(MoreBallsCellItem moreBallsCellItem) {
        if (_error_if_not_match) Debug.LogError("this cell should be NumberdCell");
    }
    public void visit(PingpongCellItem pingpongCellItem) {
        if (_error_if_not_match) Debug.LogError("this cell should be NumberdCell");
    }
    public void visit(ReflectedCellItem reflectedCellItem) {
        if (_error_if_not_match) Debug.LogError("this cell should be NumberdCell");
    }
    public void visit(LaserCellItem laserCellItem) {
        if (_error_if_not_match) Debug.LogError("this cell should be NumberdCell");
    }
    public void visit(NumberdCellItem numberdCellItem) {
        _action(numberdCellItem);
    }
}

public class CellsRenderer
{
    GameObject _cells_container;
    CellsMatrix _cells_mat;
    Vector2 _size;
    IBallHitStrategy _ball_hit_strategy;
    ICellInitStartegy _init_cell_strategy;
    int _rows_rendered;
    ISideWallHitStrategy _side_wall_strategy;

    public CellsRenderer(GameObject cells_container, CellsMatrix cells_mat, IBallHitStrategy ball_hit_strategy, ICellInitStartegy init_cell_strategy , ISideWallHitStrategy side_wall_strategy) {
        _ball_hit_strategy = ball_hit_strategy;
        _init_cell_strategy = init_cell_strategy;
        _side_wall_strategy = side_wall_strategy;
        _cells_container = cells_container;
        _cells_mat = cells_mat;
    }

    public void Render() {
        var game_data = DataCenter.Instance.CurrentGameData;
        var current_level = game_data.CurrentLevel;
        var level_data = new BBSLevelHelper(current_level);
        // The level's highest number goes into a static on NumberedBlockColor, so it is shared by
        // every numbered cell, and it is set before any cell below is created.
        NumberedBlockColor.MAX_NUMBER = level_data.GetMaxNumber();
        var visitor = new CreateGObjAndInitVisitor(_cells_mat, _ball_hit_strategy, _init_cell_strategy , _side_wall_strategy);
        // The column count is taken from game data rather than from the level.
        int cols_count = DataCenter.Instance.CurrentGameData.GP_COLS_COUNT;
        // The level's row count is both the loop bound and the value GetRowsRendered returns.
        int rows = _rows_rendered = level_data.GetRowCount();
        float col_num_size = DataCenter.Instance.CurrentGameData.COL_GB_SIZE;
        float col_margin_size = DataCenter.Instance.CurrentGameData.COL_MARGIN_SIZE;
        float row_num_size = DataCenter.Instance.CurrentGameData.ROW_GB_SIZE;
        float row_margin_size = DataCenter.Instance.CurrentGameData.ROW_MARGIN_SIZE;
        // The matrix is sized here, before any visitor call adds a cell to it.
        _cells_mat.InitWithSize(rows, cols_count);
        // Row centers start at half a row height and each next row moves up by one row plus one
        // margin. For example, row size 1 and margin 0.1 put rows at 0.5, 1.6, 2.7.
        float start_y = row_num_size * 0.5f;
        
        // The width counts cols_count cells and cols_count - 1 gaps. For example, 7 columns of 1.0
        // with 0.1 margins give 7.6, so the half width is 3.8.
        float total_width = cols_count * col_num_size + (cols_count - 1) * col_margin_size;
        float total_width_half = total_width / 2f;

        for (int row_idx = 0; row_idx < rows; row_idx++) {
            // Each row gets its own GameObject under the container, and the cells created for that
            // row become its children.
            var gobj = new GameObject("cells_row_" + row_idx);
            gobj.transform.localPosition = new Vector3(0, start_y,0);
            gobj.transform.parent = _cells_container.transform;
            // This is the running left edge of the current slot. It advances by one cell plus one
            // margin even when a slot is empty, so columns stay aligned across rows.
            float num_container_local_width = 0;
            for (int col_idx = 0; col_idx <cols_count; col_idx++) {
                // SetData clears the visitor's last clone, so HasCell reports only whether this
                // slot produced a cell.
                visitor.SetData(gobj,row_idx,col_idx);
                level_data.VisitAtIndex(row_idx, col_idx, visitor);
                if (visitor.HasCell()) {
                    // Centers the row on x = 0. With the 7-column example, column 0 lands at 0 -
                    // 3.8 + 0.5 = -3.3 and column 6 at 6.6 - 3.8 + 0.5 = 3.3.
                    visitor.GetGameObject().transform.localPosition = new Vector3(num_container_local_width - total_width_half+ col_num_size/2,0,0);
                }
                num_container_local_width += col_num_size+ col_margin_size;
            }
            start_y += row_num_size + row_margin_size;
        }
        // Same formula as the width, so with zero rows the height comes out as minus one row
        // margin.
        float total_height = rows* row_num_size+ (rows-1)*row_margin_size;
        _size = new Vector2(total_width, total_height);
        _cells_mat.PrintDebug();
    }

    

    public int GetRowsRendered() {
        return _rows_rendered;
    }
    
    
    public Vector2 GetCellGBSize() {
        return _size;
    }

    /// <summary>
    /// Maps each level cell type that carries a number to its prefab. The dictionary is static, so
    /// it is filled from DataCenter.Instance.CellGameObjDict once, when this class is first used.
    /// </summary>
    class VistorGenerateNumberdCellHelper {
        static Dictionary<BBSCellType, GameObject> _type_to_cell_data = new Dictionary<BBSCellType, GameObject>() {
            {BBSCellType.BRICK , DataCenter.Instance.CellGameObjDict[CellsItemType.BRICK]},
            {BBSCellType.TRIANGLE_LT , DataCenter.Instance.CellGameObjDict[CellsItemType.TRTL]},
            {BBSCellType.TRIANGLE_RT , DataCenter.Instance.CellGameObjDict[CellsItemType.TRTR]},
            {BBSCellType.TRIANGLE_LB , DataCenter.Instance.CellGameObjDict[CellsItemType.TRBL]},
            {BBSCellType.TRIANGLE_RB , DataCenter.Instance.CellGameObjDict[CellsItemType.TRBR]},
            {BBSCellType.MORE_BALLS , DataCenter.Instance.CellGameObjDict[CellsItemType.MORE_BALLS]},
        };
        /// <summary>
        /// Clones the prefab for the type under the parent. Bricks and the four triangle shapes
        /// become a NumberdCellItem, and MORE_BALLS becomes a MoreBallsCellItem; both carry
        /// data.number. The item is added to cell_mat and the clone is returned. A type that is not
        /// in the dictionary throws on the lookup before anything is cloned.
        /// </summary>
        public static GameObject createGameObjectAndAddIt(Transform parent , BBSCellType type , BBSNumberedLevelCell data , CellsMatrix cell_mat , int row_idx , int col_idx) {
            var template = _type_to_cell_data[type];
            template = GameObject.Instantiate(template, parent);
            ICellMatrix cell_mat_item = null;
            switch (type) {
                case BBSCellType.BRICK:
                case BBSCellType.TRIANGLE_LT:
                case BBSCellType.TRIANGLE_RT:
                case BBSCellType.TRIANGLE_LB:
                case BBSCellType.TRIANGLE_RB: {
                        var mb_number = template.GetComponent<IMBNumberedCell>();
                        cell_mat_item = new NumberdCellItem(row_idx, col_idx, template, mb_number, data.number);
                    }
                    break;
                case BBSCellType.MORE_BALLS: {
                        var mb_number = template.GetComponent<IMBNumberedCell>();
                        cell_mat_item = new MoreBallsCellItem(row_idx, col_idx, template, mb_number, data.number);
                    }
                    break;
            }
            cell_mat.AddCell(cell_mat_item);
            return template;
        }

       
    }
    /// <summary>
    /// Reused for every slot in Render: SetData sets the target row object and indices, one Visit
    /// overload clones and registers the cell, and _common_init calls Init on the clone's IMBCell
    /// with the stored strategies.
    /// </summary>
    class CreateGObjAndInitVisitor : IBBSCellVisitor {

        GameObject _row_gobj;
        int _row_idx;
        int _col_idx;
        CellsMatrix _cells_mat;
        IBallHitStrategy _ball_hit_strategy;
        ICellInitStartegy _init_cell_strategy;
        GameObject _cloned;
        ISideWallHitStrategy _side_wall_strategy;
        public CreateGObjAndInitVisitor(CellsMatrix cells_mat , IBallHitStrategy ball_hit_strategy , ICellInitStartegy init_cell_strategy , ISideWallHitStrategy side_wall_strategy) {
            _cells_mat = cells_mat;
            _ball_hit_strategy = ball_hit_strategy;
            _init_cell_strategy = init_cell_strategy;
            _side_wall_strategy = side_wall_strategy;
        }
        public void SetData(GameObject row_gobj , int row_idx , int col_idx) {
            _row_gobj = row_gobj;
            _row_idx = row_idx;
            _col_idx = col_idx;
            _cloned = null;
        }
        public void Visit(BBSNumberedLevelCell bbs_level_cell) {
            _cloned = VistorGenerateNumberdCellHelper.createGameObjectAndAddIt(_row_gobj.transform, bbs_level_cell.type, bbs_level_cell ,_cells_mat, _row_idx, _col_idx);
            _common_init();
        }
        public void Visit(BBSLazerCell bBSLazerCell) {
            var direction = bBSLazerCell.is_ver ? LaserCellItem.Driection.VERTICAL : LaserCellItem.Driection.HORIZONTAL;
            var template = DataCenter.Instance.CellGameObjDict[CellsItemType.LASER];
            _cloned = GameObject.Instantiate(template, _row_gobj.transform);
            var mb_laser = _cloned.GetComponent<MBLaser>();
            // The matrix item takes its row and column from the level cell itself, while
            // _common_init uses the indices given to SetData. The same holds for the pingpong and
            // reflected cells.
            var cell = new LaserCellItem(bBSLazerCell.row, bBSLazerCell.col, _cloned, mb_laser, direction);
            _cells_mat.AddCell(cell);
            _common_init();
        }

        public void Visit(BBSPingpongCell bBSPingpongCell) {
            var template = DataCenter.Instance.CellGameObjDict[CellsItemType.PINGPONG];
            _cloned = GameObject.Instantiate(template, _row_gobj.transform);
            var mb_pingpong = _cloned.GetComponent<MBPingpong>();
            var cell = new PingpongCellItem(bBSPingpongCell.row, bBSPingpongCell.col, _cloned, mb_pingpong);
            _cells_mat.AddCell(cell);
            _common_init();
        }

        public void Visit(BBSReflectedCell bBSReflectedCell) {
            var template = DataCenter.Instance.CellGameObjDict[CellsItemType.REFLECTED];
            _cloned = GameObject.Instantiate(template, _row_gobj.transform);
            var mb_reflected = _cloned.GetComponent<MBReflected>();
            var cell = new ReflectedCellItem(bBSReflectedCell.row, bBSReflectedCell.col, _cloned, mb_reflected);
            _cells_mat.AddCell(cell);
            _common_init();
        }
        /// <summary>
        /// Depends on _cloned having just been set by the calling Visit; every Visit overload
        /// assigns it first.
        /// </summary>
        void _common_init() {
            var mb_cell = _cloned.GetComponent<IMBCell>();
            mb_cell.Init(_row_idx, _col_idx, _ball_hit_strategy, _init_cell_strategy , _side_wall_strategy);
        }
        public GameObject GetGameObject() {
            return _cloned;
        }

        /// <summary>
        /// Render uses this to decide whether there is a cell to position for the current slot.
        /// </summary>
        internal bool HasCell() {
            return _cloned != null;
        }
    }
}
