/*
 * Takes a container and loads the map button prefab from Resources.
 */
#region

using UnityEngine;

#endregion

internal class MapRenderer {
    private const string BTN_RES = "Map/map_btn";

    public MapRenderer(GameObject container) {
        var btn_prefab = Resources.Load<GameObject>(BTN_RES);
    }

    public void Renderer() {
    }
}
