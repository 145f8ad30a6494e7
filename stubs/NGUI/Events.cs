// Stand-in for NGUI's events: EventDelegate lists, UIButton (onClick, current, isEnabled),
// UIToggle (value, group, onChange, current), UIEventTrigger, and the tweens that reach their
// end value on the frame loop and then call onFinished.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [NonSerialized] Callback mCallback;
    public bool oneShot;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }

    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        MethodInfo m = Messages.Method(mTarget.GetType(), mMethodName, 0);
        if (m == null) throw new MissingMethodException(mTarget.GetType().Name, mMethodName);
        try { m.Invoke(mTarget, null); }
        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        return true;
    }

    bool Same(Callback call) { return mCallback != null && mCallback.Equals(call); }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray())
        {
            if (d == null || !list.Contains(d)) continue;
            try { d.Execute(); }
            catch (Exception e) { Engine.LogError(e); }
            if (d.oneShot) list.Remove(d);
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        EventDelegate found = list.FirstOrDefault(d => d.Same(callback));
        if (found != null) return found;
        EventDelegate ed = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(ed);
        return ed;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        // Changes oneShot on the given delegate and adds that same instance; for a
        // target-and-method delegate, NGUI adds a copy and leaves the argument unchanged.
        ev.oneShot = oneShot;
        if (!list.Contains(ev)) list.Add(ev);
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        return list.RemoveAll(d => d.Same(callback)) > 0;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev) { return list.Remove(ev); }
}

public class UIWidgetContainer : MonoBehaviour { }

/// <summary>
/// Empty here, while NGUI's UIButtonColor tints its target widget on hover, press and disable.
/// </summary>
public class UIButtonColor : UIWidgetContainer { }

/// <summary>A click runs onClick with UIButton.current set, unless the button is disabled.</summary>
public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    /// <summary>
    /// These sprite names are stored but never applied; NGUI's UIButton swaps the sprite to match
    /// the button state.
    /// </summary>
    public string normalSprite = "";
    public string hoverSprite = "";
    public string pressedSprite = "";

    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider c = gameObject.GetComponents<Collider>().FirstOrDefault();
            return c == null || c.enabled;
        }
        set
        {
            Collider c = gameObject.GetComponents<Collider>().FirstOrDefault();
            if (c != null) c.enabled = value;
            else enabled = value;
        }
    }

    void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

/// <summary>A click switches the toggle; a toggle in a group switches the others of the group off.</summary>
public class UIToggle : UIWidgetContainer
{
    public static UIToggle current;
    static readonly List<UIToggle> all = new List<UIToggle>();

    public int group;
    public UIWidget activeSprite;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool mIsActive = true;
    bool started;

    public bool value
    {
        get { return started ? mIsActive : startsActive; }
        set
        {
            if (!started) startsActive = value;
            else if (group == 0 || value || optionCanBeNone || !mIsActive) Set(value);
        }
    }


    void Awake() { all.Add(this); }
    void OnDestroy() { all.Remove(this); }

    void Start()
    {
        started = true;
        mIsActive = !startsActive;
        Set(startsActive);
    }

    void Set(bool state)
    {
        if (!started) { startsActive = state; return; }
        if (mIsActive == state) return;
        if (group != 0 && state)
            foreach (UIToggle t in all.ToArray())
                if (t != this && t.group == group && t.started && t.mIsActive) t.Set(false);
        mIsActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        UIToggle before = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = before; }
    }

    void OnClick()
    {
        // Only enabled is checked here; NGUI also ignores the click when the toggle's collider is
        // disabled.
        if (enabled) value = !value;
    }
}

/// <summary>Runs its lists on the events the object receives (press, release, click...).</summary>
public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onDoubleClick = new List<EventDelegate>();

    void Run(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = null; }
    }

    void OnPress(bool pressed) { Run(pressed ? onPress : onRelease); }
    void OnClick() { Run(onClick); }
    void OnDoubleClick() { Run(onDoubleClick); }
}

/// <summary>Moves a value from 'from' to 'to' over its duration on the frame loop, then calls onFinished.</summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;

    public Method method;
    public Style style;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool started;
    float startTime;
    float mFactor;
    float direction = 1f;

    public float amountPerDelta { get { return duration > 0 ? direction / duration : 1000f * direction; } }

    protected abstract void OnUpdate(float factor, bool isFinished);
    public virtual void SetStartToCurrentValue() { }
    public virtual void SetEndToCurrentValue() { }

    void Start() { Update(); }

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        // The first update already advances by this frame's delta, where NGUI zeroes the delta on
        // start; the delay is measured in Time.time even with ignoreTimeScale set.
        if (!started) { started = true; startTime = Time.time + delay; }
        if (Time.time < startTime) return;
        mFactor += amountPerDelta * delta;
        if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            // PingPong clamps at the end and turns back, where NGUI reflects the overshoot back
            // from the end.
            mFactor = Mathf.Clamp01(mFactor);
            direction = -direction;
        }
        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            UITweener before = current;
            current = this;
            try { EventDelegate.Execute(onFinished); }
            finally { current = before; }
        }
        else Sample(mFactor, false);
    }

    /// <summary>
    /// The method field is ignored, so every tween here is linear; NGUI eases the factor by method
    /// and its animation curve.
    /// </summary>
    public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
    public void SetOnFinished(EventDelegate del) { onFinished.Clear(); onFinished.Add(del); }
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
    public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        enabled = true;
        Update();
    }

    public void Toggle() { direction = -direction; enabled = true; }

    public void ResetToBeginning()
    {
        started = false;
        mFactor = direction < 0 ? 1f : 0f;
        Sample(mFactor, false);
    }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponents<T>().FirstOrDefault() ?? go.AddComponent<T>();
        comp.started = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.direction = 1f;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
    protected override void OnUpdate(float f, bool finished) { value = from * (1f - f) + to * f; }
    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void OnUpdate(float f, bool finished) { value = from * (1f - f) + to * f; }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f, bool finished) { transform.localEulerAngles = from * (1f - f) + to * f; }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    float mValue = 1f;
    public float value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            UIRect r = gameObject.GetComponents<UIRect>().FirstOrDefault();
            if (r != null) r.alpha = value;
        }
    }
    protected override void OnUpdate(float f, bool finished) { value = Mathf.Lerp(from, to, f); }
}

public class TweenTransform : UITweener
{
    public Transform from, to;
    protected override void OnUpdate(float f, bool finished)
    {
        // Only the world position moves, and only when both ends are set; NGUI's TweenTransform
        // also blends rotation and scale.
        if (from != null && to != null) transform.position = from.position * (1f - f) + to.position * f;
    }
}

public class TweenVolume : UITweener
{
    public float from = 1f, to = 1f;
    public float value
    {
        get { AudioSource a = gameObject.GetComponents<AudioSource>().FirstOrDefault(); return a != null ? a.volume : 0f; }
        set { AudioSource a = gameObject.GetComponents<AudioSource>().FirstOrDefault(); if (a != null) a.volume = value; }
    }
    protected override void OnUpdate(float f, bool finished) { value = Mathf.Lerp(from, to, f); }
}
