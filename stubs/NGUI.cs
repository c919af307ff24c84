// Stand-in for the NGUI interface plug-in: labels, sliders and the tweens the scripts start.
// Nothing is drawn; the example host prints the values.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISlider : MonoBehaviour
{
    float current = 1;
    // Called after each change of value, as a scene wires them.
    public List<Action> onChange = new List<Action>();

    // Kept in 0..1; a new value runs the change callbacks.
    public float value
    {
        get { return current; }
        set
        {
            float v = Mathf.Clamp(value, 0, 1);
            if (v == current) return;
            current = v;
            foreach (Action a in onChange.ToArray()) a();
        }
    }
}

// Moves a value from where it is to the target over the duration in unscaled time, eased by
// animationCurve, and lands on the target; a duration of 0 sets it at once.
public abstract class UITweener : MonoBehaviour
{
    public AnimationCurve animationCurve;
    public float duration;
    float elapsed;

    protected abstract void Sample(float factor);

    protected static T Begin<T>(GameObject go, float duration, Action<T> setFromTo) where T : UITweener
    {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        setFromTo(tween);
        tween.duration = duration;
        tween.elapsed = 0;
        tween.enabled = true;
        if (duration <= 0) { tween.Sample(1); tween.enabled = false; }
        return tween;
    }

    void Update()
    {
        elapsed += Time.unscaledDeltaTime;
        float factor = Mathf.Clamp(elapsed / duration, 0, 1);
        Sample(factor >= 1 || animationCurve == null ? factor : animationCurve.Evaluate(factor));
        if (factor >= 1) enabled = false;
    }
}

public class TweenScale : UITweener
{
    Vector3 from, to;
    protected override void Sample(float f) { transform.localScale = f >= 1 ? to : Vector3.Lerp(from, to, f); }
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        return Begin<TweenScale>(go, duration, t => { t.from = go.transform.localScale; t.to = scale; });
    }
}

public class TweenPosition : UITweener
{
    Vector3 from, to;
    protected override void Sample(float f) { transform.localPosition = f >= 1 ? to : Vector3.Lerp(from, to, f); }
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        return Begin<TweenPosition>(go, duration, t => { t.from = go.transform.localPosition; t.to = pos; });
    }
}

public class TweenRotation : UITweener
{
    Quaternion from, to;
    protected override void Sample(float f) { transform.localRotation = f >= 1 ? to : Quaternion.Slerp(from, to, f); }
    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        return Begin<TweenRotation>(go, duration, t => { t.from = go.transform.localRotation; t.to = rot; });
    }
}
