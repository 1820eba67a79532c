/*
 * Makes start_image wobble forever with DOTween: it rotates to +20 degrees over 1 second, swings
 * to -20 over 2 seconds, returns to 0 over 1 second, then waits 4 seconds, so each cycle lasts 8
 * seconds. OutBack easing overshoots each target slightly before it settles.
 */
using DG.Tweening;
using UnityEngine;

public class MBRateUs : MonoBehaviour
{

    public UnityEngine.UI.Image start_image;

    void Start()
    {
        float time = 2;
        int angle = 20;
       var cw = start_image.transform.DOLocalRotate( new Vector3(0,0,angle), time * 0.5f, RotateMode.Fast );
       var ccw = start_image.transform.DOLocalRotate( new Vector3(0,0,-angle), time * 1f, RotateMode.Fast );
       var zero = start_image.transform.DOLocalRotate( new Vector3(0,0,0), time * 0.5f, RotateMode.Fast );

        cw.SetEase(Ease.OutBack);
        ccw.SetEase(Ease.OutBack);
        zero.SetEase(Ease.OutBack);

       var mySequence = DOTween.Sequence();
       mySequence.Append(cw);
       mySequence.Append(ccw);
       mySequence.Append(zero);
       mySequence.AppendInterval(4);
       mySequence.SetLoops(-1);

       mySequence.Play();
    }

    void Update()
    {
        
    }
}
