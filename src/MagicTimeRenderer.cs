/*
 * Plays a win celebration as a coroutine that the caller runs, for example with StartCoroutine. It
 * bounces a text in, plays one firework sound, then drops twenty randomly coloured particle clones
 * onto the board a tenth of a second apart. After a further second it calls finish_anim, so the
 * whole run lasts about three seconds. UpdateGameBoardSize must be called first, since spawn
 * positions are scaled by the stored size.
 */
using DG.Tweening;
using effects;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MagicTimeRenderer
{
    private const int PARTI_COUNT = 20;
    private const float PARTI_DELAY = 0.1f;
    private const float PARTI_DURATION = 1.0f;

    private GameObject _game_board;
    private ParticleSystem _parti;
    private Vector2 _gb_size;

    private TextMesh _great_text;

    public MagicTimeRenderer(GameObject game_board, ParticleSystem parti, TextMesh great_text)
    {
        this._game_board = game_board;
        this._parti = parti;
        this._great_text = great_text;
    }

    public void UpdateGameBoardSize(Vector2 size)
    {
        _gb_size = size;
    }

    public IEnumerator GetAnimation(Action finish_anim)
    {
        _great_text.gameObject.SetActive(true);

        // The target scale is captured before the scale is zeroed, so the tween grows the text
        // from nothing back to its authored size.
        var text_end_scale = _great_text.transform.localScale;
        var tween = _great_text.transform.DOScale(text_end_scale, 2.0f);
        _great_text.transform.localScale = new Vector3(0, 0, 0);
        tween.SetEase(Ease.OutBounce);
        tween.Play();

        GameEffects.Instance.PlayFirework();

        for (int i=0; i<PARTI_COUNT; i++)
        {
            var cloned = GameObject.Instantiate(_parti, _game_board.transform);

            int color_int = UnityEngine.Random.Range(0, DataCenter.Instance.colors.Count);

            var parti_main = cloned.main;

            parti_main.startColor = DataCenter.Instance.colors[color_int];

            // Clones stay within 90% of the board width around its centre.
            float min_x = -_gb_size.x * 0.5f * 0.9f;
            float max_x =  _gb_size.x * 0.5f * 0.9f;

            int min_y = 0;
            // Only the upper half of the board, e.g. for a height of 10, y ranges over 0..4.
            float max_y = _gb_size.y * 0.5f * 0.8f;
            float x = UnityEngine.Random.Range(min_x, max_x);
            float y = UnityEngine.Random.Range(min_y, max_y);
            cloned.transform.localPosition = new Vector3(x, y, 0);

            cloned.Play();

            yield return new WaitForSeconds(PARTI_DELAY);
        }

        yield return new WaitForSeconds(PARTI_DURATION);

        if(finish_anim != null)
        {
            finish_anim();
        }
    }

}
