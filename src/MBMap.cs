/*
 * Builds the level-select map: it sizes the scroller to the camera's visible area, then lays out
 * 50 level buttons in rows of four inside the container, and scales that container to the
 * scroller's width. Buttons up to the saved highest level get a click handler, and the view
 * scrolls to that level's row. Pressing Escape quits the application.
 */
using UnityEngine;
using DG.Tweening;

public class MBMap : MonoBehaviour {
    public GameObject Scroller;
    public GameObject ScrollerContainer;

    private float _scroller_width;
    private float _scroller_height;
    private string btn_res = "map/map_btn";

    void Start() {
        // Camera-to-scroller depth, so the screen corners below map onto the scroller's plane.
        var z_axis = Scroller.transform.localPosition.z + (-Camera.main.transform.localPosition.z);
        var size = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, z_axis));
        var min_size = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, z_axis));
        var scroller = Scroller.GetComponent<MBPririzoScroller>();
        // World-space span between the bottom-left and top-right screen corners; it is kept for
        // the final container scaling.
        _scroller_width = scroller.Width = size.x - min_size.x;
        _scroller_height = scroller.Height = size.y - min_size.y;
        _initBtns();
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
    }

    private void _initBtns() {
        var btn_width = 1f;
        var btn_height = 1f;
        var horizontal_space = 0.3f;
        var vertical_space = 0.25f;
        var horizontal_margin = 0.5f;
        var btn_num_of_row = 4;
        var btns_count = 50;
        // With these values: 0.5*2 + 4*1 + 3*0.3 = 5.9 units.
        float row_width = horizontal_margin * 2 + btn_num_of_row * btn_width + (btn_num_of_row - 1) * horizontal_space;


        float y_axis = btn_height * 3;
        var btn = Resources.Load<GameObject>(btn_res);
        MapBtnClickedStrategy strategy = new MapBtnClickedStrategy();

        // Centre of the first button: 0.5 - 2.95 + 0.5 = -1.95, so the x positions of a row are
        // -1.95, -0.65, 0.65 and 1.95, centred on zero.
        float origin = horizontal_margin - row_width * 0.5f + btn_width * 0.5f;
        float x_axis = origin;
        int highestAvailableLevel = UserData.Instance.HighestAvailableLevel;
        var scroller = Scroller.GetComponent<MBPririzoScroller>();
        for (int i = 0; i < btns_count; i++) {
            IMapBtnClickedStrategy cur_strategy = null;
            // Index at or below the highest level gets the shared strategy; the rest keep null.
            if (highestAvailableLevel >= i) {
                cur_strategy = strategy;
            }
            var btnGO =
                GameObject.Instantiate<GameObject>(btn, ScrollerContainer.transform);
            btnGO.transform.localPosition = new Vector3(x_axis, y_axis, 0);
            var mapBtn = btnGO.GetComponent<MBMapBtn>();
            mapBtn.InitWithData(i, cur_strategy);
            mapBtn.UpdateV(i < highestAvailableLevel);
            if (highestAvailableLevel == i) {
                scroller.ScrollTo(new Vector2(0, -y_axis));
            }

            // After each fourth button, x resets and y grows by 1.25; the 50 buttons end at y = 3
            // + 12*1.25 = 18.
            if ((i + 1) % btn_num_of_row == 0) {
                x_axis = origin;
                y_axis += btn_height + vertical_space;
            }
            else {
                x_axis += btn_width + horizontal_space;
            }
        }
        var rect = ScrollerContainer.GetComponent<RectTransform>();
        
        // Fits one row's width exactly to the scroller's width.
        var scale = (_scroller_width) / row_width;


        ScrollerContainer.transform.localScale = new Vector3(scale, scale, scale);
        rect.sizeDelta = new Vector2(_scroller_width, y_axis * scale);
    }

    /// <summary>
    /// Sends the clicked level index on to the map callback.
    /// </summary>
    class MapBtnClickedStrategy : IMapBtnClickedStrategy {
        public void MapBtnClicked(int level_idx) {
            DataCenter.Instance.MapData.MapCb.ButtonClicked(level_idx);
        }
    }
}
