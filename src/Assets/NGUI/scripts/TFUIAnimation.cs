/*
 * Static helpers that each add a new NGUI tween to a target, set its range, duration and delay,
 * and return it so callers can attach more handlers. Each tween removes its own component when it
 * finishes.
 */
using UnityEngine;

public class TFUIAnimation : MonoBehaviour
{
    /// <summary>
    /// The integer overload moves only along x, with y and z held at 0, which suits horizontal
    /// slides.
    /// </summary>
    public static TweenPosition AddPostionAnimation(GameObject target, int from, int to, float duration, float delay = 0f)
    {
        TweenPosition pos = target.AddComponent<TweenPosition>();
        pos.from = new Vector3(from, 0, 0);
        pos.to = new Vector3(to, 0, 0);
        pos.duration = duration;
        pos.delay = delay;
        // With ignoreTimeScale off, setting Time.timeScale to 0 also freezes these tweens.
        pos.ignoreTimeScale = false;
        EventDelegate.Add(pos.onFinished, () =>
        {
            // Removing the finished tween stops components piling up, but each call adds a fresh
            // one, so two calls before the first ends run two tweens on the same object.
            Destroy(pos);
        });
        return pos;
    }
    public static TweenPosition AddPostionAnimation(GameObject target, Vector3 from, Vector3 to, float duration, float delay = 0f)
    {
        TweenPosition pos = target.AddComponent<TweenPosition>();
        pos.from = from;
        pos.to = to;
        pos.duration = duration;
        pos.delay = delay;
        pos.ignoreTimeScale = false;
        EventDelegate.Add(pos.onFinished, () =>
        {
            Destroy(pos);
        });
        return pos;
    }
    public static TweenAlpha AddAlphaAnimation(GameObject target, float from, float to, float duration, float delay = 0f)
    {
        TweenAlpha alpha = target.AddComponent<TweenAlpha>();
        alpha.from = from;
        alpha.to = to;
        alpha.duration = duration;
        alpha.delay = delay;
        alpha.ignoreTimeScale = false;
        EventDelegate.Add(alpha.onFinished, () =>
        {
            Destroy(alpha);
        });
        return alpha;
    }
    public static TweenScale AddScaleAnimation(GameObject target, Vector3 from, Vector3 to, float duration, float delay = 0f)
    {
        TweenScale scale = target.AddComponent<TweenScale>();
        scale.from = from;
        scale.to = to;
        scale.duration = duration;
        scale.delay = delay;
        scale.ignoreTimeScale = false;
        EventDelegate.Add(scale.onFinished, () =>
        {
            Destroy(scale);
        });
        return scale;
    }
    /// <summary>
    /// Unlike the other helpers, delay has no default here and must be passed.
    /// </summary>
    public static TweenRotation AddRotateAnimation(GameObject target, Vector3 from, Vector3 to, float duration, float delay)
    {
        TweenRotation rotate = target.AddComponent<TweenRotation>();
        rotate.from = from;
        rotate.to = to;
        rotate.duration = duration;
        rotate.delay = delay;
        rotate.ignoreTimeScale = false;
        EventDelegate.Add(rotate.onFinished, () =>
        {
            Destroy(rotate);
        });
        return rotate;
    }
}
