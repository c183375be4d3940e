// Stand-in for DOTween: a small working replacement written from the game's calls. Tweens advance each frame
// with scaled time and change rotation, scale and alpha for real; easing is linear.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening;

public enum LoopType { Restart, Yoyo }

public enum RotateMode { Fast }

public class Tween
{
    internal Object target;
    internal float duration;
    internal int loops = 1;
    internal LoopType loopType;
    internal Func<Action<float>> begin;
    Action<float> apply;
    float elapsed;

    internal Tween(Object target, float duration, Func<Action<float>> begin)
    {
        this.target = target;
        this.duration = duration;
        this.begin = begin;
        DOTween.tweens.Add(this);
    }

    // Sets the tween at a point from its start (0) to its end (1). The start values are read on the first call.
    internal void Goto(float point) => (apply ??= begin())(point);

    // Returns true once the last loop has ended. A Yoyo loop of odd number runs backwards; -1 loops forever.
    internal bool Step(float seconds)
    {
        elapsed += seconds;
        int loop = (int)(elapsed / duration);
        bool done = loops >= 0 && loop >= loops;
        if (done) loop = loops - 1;
        float point = done ? 1 : elapsed / duration - loop;
        Goto(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - point : point);
        return done;
    }
}

public class Sequence : Tween
{
    readonly List<Tween> parts = new List<Tween>();

    internal Sequence() : base(null, 0, null)
    {
        begin = () => Play;
    }

    public Sequence Append(Tween tween)
    {
        DOTween.tweens.Remove(tween);
        parts.Add(tween);
        duration += tween.duration;
        target ??= tween.target;
        return this;
    }

    void Play(float point)
    {
        float start = 0, time = point * duration;
        foreach (Tween part in parts)
        {
            if (time < start) break;
            part.Goto(Math.Min(1, (time - start) / part.duration));
            start += part.duration;
        }
    }
}

public static class DOTween
{
    internal static readonly List<Tween> tweens = new List<Tween>();

    public static void Init() { }

    public static Sequence Sequence() => new Sequence();

    internal static void Step(float seconds)
    {
        foreach (Tween tween in tweens.ToList())
            if (tween.target.destroyed || tween.Step(seconds))
                tweens.Remove(tween);
    }
}

public static class ShortcutExtensions
{
    public static Tween DORotate(this Transform transform, Vector3 endValue, float duration, RotateMode mode) =>
        new Tween(transform, duration, () => { Vector3 from = transform.eulerAngles; return point => transform.eulerAngles = Vector3.Lerp(from, endValue, point); });

    public static Tween DOScale(this Transform transform, float endValue, float duration) =>
        new Tween(transform, duration, () => { Vector3 from = transform.localScale; return point => transform.localScale = Vector3.Lerp(from, new Vector3(endValue, endValue, endValue), point); });

    public static Tween DOFade(this Image image, float endValue, float duration) =>
        new Tween(image, duration, () => { float from = image.color.a; return point => image.color.a = from + (endValue - from) * point; });

    public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
    {
        tween.loops = loops;
        tween.loopType = loopType;
        return tween;
    }
}

// DOPlay plays a short scale pulse of its own object.
public class DOTweenAnimation : MonoBehaviour
{
    public void DOPlay() => transform.DOScale(1.2f, 0.1f).SetLoops(2, LoopType.Yoyo);
}
