// Stand-in for DOTween (DG.Tweening): the Ease and RotateMode enums and the easing curves
// (standard Penner formulas) that map a tween's linear progress 0..1 to eased progress.
namespace DG.Tweening
{
    /// <summary>
    /// Only five curves; DOTween's Ease also has In, InOut, sine, expo, elastic and more.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutCubic,
        OutBack,
        OutBounce
    }

    /// <summary>
    /// DOTween also has FastBeyond360 and the axis-add modes.
    /// </summary>
    public enum RotateMode
    {
        Fast
    }

    internal static class EaseCurve
    {
        private const float BackOvershoot = 1.70158f;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.OutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
                case Ease.OutBounce:
                    return OutBounce(t);
                default:
                    return t;
            }
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
