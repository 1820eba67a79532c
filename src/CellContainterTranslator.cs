/*
 * Lays out the rendered cell rows inside their container and animates them into place.
 * initAfterRenderCells and UpdateGPSize must run before DisplayRow. updateRowsFromBottom sets a
 * row count and a starting offset, and later DisplayRow calls use them to decide how many rows to
 * show and where the stack begins.
 */
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using System;

public class CellContainterTranslator
{
    private GameObject _cells_container;
    private List<Transform> _cells_rows;
    private Vector2 _gp_size;
    private float _shift_bottom_y_for_cur_index = 0f;
    private int _rows_displayed_count = 0;

    public CellContainterTranslator(GameObject cells_container)
    {
        _cells_container = cells_container;
    }

    public void initAfterRenderCells(int rows_rendered)
    {

        _cells_rows = new List<Transform>();
        for (int i = 0; i < rows_rendered; i++)
        {
            // A missing row is logged and skipped, so list positions can stop matching row
            // numbers.
            Transform cells_row = _cells_container.transform.FindChild("cells_row_" + i);
            if (cells_row == null)
            {
                Debug.LogError(" missing row");
                continue;
            }
            _cells_rows.Add(cells_row);
        }
    }

    public void UpdateGPSize(Vector2 gp_size)
    {
        _gp_size = gp_size;
    }

    public void DisplayRow(int row_idx, Action finish_anim)
    {
        var top_y = _gp_size.y * 0.5f;
        top_y += DataCenter.Instance.CurrentGameData.ROW_GB_SIZE * 0.5f;

        // The container sits half a row above the board's top edge.
        _cells_container.transform.localPosition = new Vector3(0, top_y);

        var y = 0f;
        y += _shift_bottom_y_for_cur_index;
        y -= DataCenter.Instance.CurrentGameData.ROW_GB_SIZE * row_idx;
        y -= DataCenter.Instance.CurrentGameData.ROW_MARGIN_SIZE * (row_idx - 1);

        var seq = DOTween.Sequence();

        for (int i = 0; i < _cells_rows.Count; i++)
        {
            var row_tr = _cells_rows[i];

            // The first row_idx plus displayed-count rows bounce to stacked positions, each one
            // row and one margin above the previous one; the rest are hidden.
            if (i < row_idx + _rows_displayed_count)
            {
                var tweener = row_tr.DOLocalMove(new Vector3(0, y), 1.0f );
                tweener.SetEase(Ease.OutBounce);

                seq.Join(tweener);

                y += DataCenter.Instance.CurrentGameData.ROW_GB_SIZE;
                y += DataCenter.Instance.CurrentGameData.ROW_MARGIN_SIZE;

                row_tr.gameObject.SetActive(true);
            }
            else
            {
                row_tr.gameObject.SetActive(false);
            }
        }

        seq.OnComplete(finish_anim.Invoke);
        seq.Play();
    }

    internal void updateRowsFromBottom(int rows_count)
    {
        // With 10 board rows and rows_count 3, 6 rows are displayed and the shift is minus 7 row
        // heights minus 6 margins.
        _rows_displayed_count = DataCenter.Instance.CurrentGameData.GP_ROW_COUNT - rows_count - 1;

        float shift = 0;
        shift -= DataCenter.Instance.CurrentGameData.ROW_GB_SIZE * (_rows_displayed_count + 1);
        shift -= DataCenter.Instance.CurrentGameData.ROW_MARGIN_SIZE * _rows_displayed_count;
        _shift_bottom_y_for_cur_index = shift;
    }
}
