// Stand-in for DOTween: Ease, LoopType, PathType, PathMode, RotateMode and the easing curves.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        OutQuad,
        InBack,
        OutBack,
        Flash
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Full3D
    }

    public enum RotateMode
    {
        FastBeyond360
    }

    static class EaseCurve
    {
        const float BackOvershoot = 1.70158f;
        const int FlashCount = 2;

        // t is the time fraction 0..1 of one loop; the result is the value fraction (may overshoot).
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(1 - Math.Cos(t * Math.PI)) / 2f;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InBack: return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
                case Ease.Flash:
                    // Blinks between the start and the growing progress, FlashCount times, ending at the end value.
                    float s = (float)Math.Sin(Math.PI * (FlashCount + 0.5f) * t);
                    return t * s * s;
            }
            throw new NotImplementedException("Ease " + ease);
        }
    }
}
