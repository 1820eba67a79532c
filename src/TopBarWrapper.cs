/*
 * Shows the move count and a "remaining/total" brick counter on two TextMesh children of the top
 * bar, found by the names in the constants; both children must exist.
 */
using UnityEngine;

public class TopBarWrapper
{
    private TextMesh _obj_txt;
    private TextMesh _move_txt;
    private GameObject _top_bar;
    private int _bricks_count;

    private const string MOVES_TXT   = "moves_number";
    private const string OBJ_TXT = "obj_number";

    public TopBarWrapper(GameObject top_bar)
    {
        _top_bar = top_bar;

        var move_tf = _top_bar.transform.FindChild(MOVES_TXT);
        _move_txt = move_tf.GetComponent<TextMesh>();

        var obj_tf = _top_bar.transform.FindChild(OBJ_TXT);
        _obj_txt = obj_tf.GetComponent<TextMesh>();
    }


    public void UpdateMoves(int moves)
    {
        _move_txt.text = moves.ToString();
    }

    public void InitBricksCount(int count)
    {
        _bricks_count = count;

        _obj_txt.text = count.ToString() + "/" + count.ToString();
    }

    /// <summary>
    /// Uses the total stored by InitBricksCount, e.g. total 12 and count 5 show "5/12"; before
    /// InitBricksCount the total is 0.
    /// </summary>
    public void UpdateBricksCount(int count)
    {
        _obj_txt.text = count.ToString() + "/" + _bricks_count.ToString();
    }

}
