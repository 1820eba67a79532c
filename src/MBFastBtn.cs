/*
 * Speeds the game up while the button is held: pressing or hovering tints text and ring green and
 * starts raising Time.timeScale, while releasing, leaving or hiding stops the ramp, restores
 * normal speed and fades both back to white.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class MBFastBtn : MonoBehaviour
{

    public TextMesh Txt;
    public SpriteRenderer Ring;

    private Coroutine _coroutine = null;
    private Tween _color_anim = null;

    // Use this for initialization
    void Start()
    {
        
    }

    

    // Update is called once per frame
    void Update()
    {

    }


    public void Hide()
    {
        this.gameObject.SetActive(false);
        _userRelease();
    }

    private void _userRelease()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
            // Normal speed is restored only when a ramp was running.
            Time.timeScale = 1.0f;
        }

        if (_color_anim != null)
        {
            _color_anim.Kill();
        }

        _color_anim = DOTween.To(() => Txt.color, x =>
        {
            Ring.color = Txt.color = x;
        }, Color.white, 0.5f);

        _color_anim.Play();
    }


    private void _userPress()
    {
        if (_color_anim != null)
        {
            _color_anim.Kill();
        }

        _color_anim = DOTween.To(() => Txt.color, x =>
        {
            Ring.color = Txt.color = x;
        }, Color.green, 0.25f);

        _color_anim.Play();

        // Enter followed by down calls this twice; the guard keeps to one ramp.
        if (_coroutine == null)
            _coroutine = StartCoroutine(_startAction());
    }


    public void Show()
    {
        this.gameObject.SetActive(true);
    }


    void OnMouseEnter()
    {
        _userPress();
    }

    void OnMouseDown()
    {
        _userPress();
    }

    void OnMouseUp()
    {
        _userRelease();
    }

    void OnMouseExit()
    {
        _userRelease();
    }

    IEnumerator _startAction()
    {
        // Five steps: from 1 the scale goes to 6, and since WaitForSeconds counts scaled time the
        // later waits pass faster in real time.
        for (int i = 1; i < 6; ++i)
        {
            Time.timeScale++;
            yield return new WaitForSeconds(2);
        }
        yield return null;
    }

    void OnDestroy()
    {
        // Restores normal speed if the button is destroyed mid-ramp.
        Time.timeScale = 1.0f;
    }

}
