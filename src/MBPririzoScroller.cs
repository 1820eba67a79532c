using UnityEngine;

/// <summary>
/// The map's scroller: a view of Width by Height whose first child is the scrolled content.
/// ScrollTo brings a point of the content, in its own units, to the view's centre.
/// </summary>
public class MBPririzoScroller : MonoBehaviour
{
    public float Width { get; set; }
    public float Height { get; set; }

    private Vector2? _scroll_to;

    public void ScrollTo(Vector2 position)
    {
        _scroll_to = position;
    }

    void Update()
    {
        // Applied on the next frame, once the content has its final scale.
        if (_scroll_to.HasValue && transform.childCount > 0)
        {
            var content = transform.GetChild(0);
            var scale = content.localScale.y;
            content.localPosition = new Vector3(_scroll_to.Value.x * scale, _scroll_to.Value.y * scale, content.localPosition.z);
            _scroll_to = null;
        }
    }
}
