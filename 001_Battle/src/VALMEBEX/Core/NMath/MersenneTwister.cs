using System;

namespace VALMEBEX.Core.NMath {
    /// <summary>
    /// Hit tests against a point and a Circle.
    /// </summary>
    public interface IContainable {
        bool Contains(UnityEngine.Vector2 pos);

        bool Intersects(Circle circle);
    }

    /// <summary>
    /// No access modifier, so only this assembly can use it.
    /// </summary>
    enum Rotation
    {
        None,
        Clockwise,
        CounterClockwise
    }

    /// <summary>
    /// Implicit values 0 to 33 in this order. None is the default, and reordering changes any
    /// stored numbers.
    /// </summary>
    public enum TransitionType {
        None,
        Linear,
        EaseIn,
        EaseOut,
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutCubic,
        EaseInQuart,
        EaseOutQuart,
        EaseInOutQuart,
        EaseInQuint,
        EaseOutQuint,
        EaseInOutQuint,
        EaseInExpo,
        EaseOutExpo,
        EaseInOutExpo,
        EaseInCirc,
        EaseOutCirc,
        EaseInOutCirc,
        EaseInBack,
        EaseOutBack,
        EaseInOutBack,
        EaseInElastic,
        EaseOutElastic,
        EaseInOutElastic,
        EaseInBounce,
        EaseOutBounce,
        EaseInOutBounce
    }
}
