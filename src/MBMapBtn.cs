/*
 * A level button on a map. InitWithData stores the level index and the click strategy. A null
 * strategy marks the level as locked: the ring, label and locker are dimmed to 25% alpha, the
 * check mark is hidden and the label is blank. With a strategy, the locker is hidden and the label
 * shows the 1-based level number. A press counts as a click only when it is released within
 * CLICK_DELAY seconds of the press.
 */
using UnityEngine;

public class MBMapBtn : MonoBehaviour
{
    public TextMesh LevelTxt;
    public SpriteRenderer Ring;
    public GameObject V;
    public GameObject Locker;
    int _level_idx;
    float _mouse_down_time;
    const float CLICK_DELAY = 0.7f;
    IMapBtnClickedStrategy _clicked_strategy;

    public void InitWithData(int level_id, IMapBtnClickedStrategy clicked_strategy)
    {
        _level_idx = level_id;
        _clicked_strategy = clicked_strategy;
        if(clicked_strategy == null)
        {
            Ring.material.color = new Color(Ring.material.color.r,
                                            Ring.material.color.g,
                                            Ring.material.color.b, 0.25f);
            // The label and locker take the ring's RGB, not their own colors, with alpha 0.25.
            LevelTxt.color = new Color(Ring.material.color.r,
                                       Ring.material.color.g,
                                       Ring.material.color.b, 0.25f);
            Locker.GetComponent<SpriteRenderer>().color = new Color(Ring.material.color.r,
                                            							Ring.material.color.g,
                                            							Ring.material.color.b, 0.25f);
            V.SetActive(false);
            LevelTxt.text = string.Empty;
        }
        else
        {
            V.GetComponent<SpriteRenderer>().color = DataCenter.Instance.GREEN_LAZER_COLOR;
            Locker.SetActive(false);
            // Level index 0 is shown as "1".
            LevelTxt.text = (level_id + 1).ToString();
        }
    }

    void OnMouseDown()
    {
        _mouse_down_time = Time.timeSinceLevelLoad;
    }

    public void UpdateColor(Color clr)
    {
        LevelTxt.color = clr;
    }

    void OnMouseUp()
    {
        if(_clicked_strategy == null)
            return;
        float cur_time = Time.timeSinceLevelLoad;
        // For example, a press at 5.0 s and release at 5.5 s gives 0.5 < 0.7, which is a click; a
        // release at 5.8 s gives 0.8, which is ignored.
        if(cur_time - _mouse_down_time < CLICK_DELAY)
        {
            _clicked_strategy.MapBtnClicked(_level_idx);
        }
        _mouse_down_time = 0;
    }

    public void UpdateV(bool flag)
    {
        V.SetActive(flag);
    }
}
