/*
 * Builds the level editor's fixed grid of clickable cells. Start clears the container,
 * instantiates the cell prefab from Resources 50 rows by 7 columns, and hands each MBLBCell its
 * position and the shared click strategy. It then returns the grid's size in container units.
 */
using UnityEngine;

public class LBRenderer {

	private GameObject _container;
	private GameObject _cell_from_res;
	private IOnCellClickStrategy _strategy;

	public string pref_path = "LevelBuilder/Pref/cell";
    public string mb_string_type = "MBLBCell";

    float SCALE_FOR_SHARP = 1;
    int ROW_COUNT = 50;
    int COL_COUNT = 7;
    float CELL_WIDTH = 1.618f;
    float CELL_HEIGHT = 1f;
    float CELL_MARGIN = 0.1f;

    public LBRenderer(GameObject container, IOnCellClickStrategy strategy)
    {
        _container = container;
        _strategy = strategy;

        // Scaling the sizes here keeps the spacing in step with the per-cell scale set in
        // _createCell.
        CELL_WIDTH *= SCALE_FOR_SHARP;
        CELL_HEIGHT *= SCALE_FOR_SHARP;
        CELL_MARGIN *= SCALE_FOR_SHARP;
    }

    public Vector2 Start () {
        for(int i=0; i < _container.transform.childCount; i++)
        {
            GameObject.Destroy(_container.transform.GetChild(i).gameObject);
        }

        _cell_from_res = Resources.Load<GameObject>(pref_path);

		// Rows stack upward from half a cell height, while columns start at x 0.
		float y = CELL_HEIGHT/2;
        for(int row_idx=0; row_idx < ROW_COUNT; row_idx++) {
            float x = 0;
            for (int col_idx = 0; col_idx < COL_COUNT; col_idx++)
			{                
                _createCell(x, y, row_idx, col_idx);
                x+=  CELL_WIDTH + CELL_MARGIN;
            }
            y += CELL_HEIGHT + CELL_MARGIN;
        }

        // Margins appear only between cells, so with the defaults the width is 1.618 times 7 plus
        // 0.1 times 6, or 11.926, and the height is 50 plus 4.9, or 54.9.
        float fcontainer_width = CELL_WIDTH * COL_COUNT + CELL_MARGIN * (COL_COUNT - 1);
		float fcontainer_height = CELL_HEIGHT * ROW_COUNT + CELL_MARGIN * (ROW_COUNT - 1);
		
		return new Vector2 (fcontainer_width, fcontainer_height);
	}

	void _createCell(float x, float y, int row_idx, int col_idx)
	{
		var cloned = GameObject.Instantiate (_cell_from_res, _container.transform);

		cloned.transform.localPosition = new Vector3 (x, y, 0);
        cloned.transform.localScale = new Vector3(SCALE_FOR_SHARP, SCALE_FOR_SHARP, SCALE_FOR_SHARP);

		var mb = cloned.GetComponent<MBLBCell>();
		mb.UpdatePosition (row_idx, col_idx);

		mb.UpdateClickStrategy (_strategy);
	}

}
