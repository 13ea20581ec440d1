// Stand-in for NGUI (the UI plug-in): widgets, buttons and tweens keep the values set on them;
// tweens move their value over their duration. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1;
    public Color color = Color.white;

    /// <summary>
    /// Empty here, while NGUI's MakePixelPerfect snaps the widget's position and size to whole
    /// pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
    public float fillAmount = 1;
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UIButton : MonoBehaviour
{
    /// <summary>
    /// This is a plain field here; in NGUI, setting isEnabled also switches the button's collider
    /// and colour state.
    /// </summary>
    public bool isEnabled = true;
}

public class UIButtonScale : MonoBehaviour
{
}

/// <summary>Plays once from its start value to its end value over duration seconds.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1;
    float factor;

    protected void ResetToBeginning() { factor = 0; }

    void Update()
    {
        factor = duration > 0 ? factor + Time.deltaTime / duration : 1;
        Sample(Mathf.Clamp01(factor));
        if (factor >= 1) enabled = false;
    }

    protected abstract void Sample(float t);
}

public class TweenAlpha : UITweener
{
    public float from = 1;
    public float to = 1;
    public float value { get; private set; }

    protected override void Sample(float t)
    {
        value = from + (to - from) * t;
        var widget = GetComponent<UIWidget>();
        if (widget != null) widget.alpha = value;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
        var widget = go.GetComponent<UIWidget>();
        tween.from = tween.value = widget != null ? widget.alpha : tween.value;
        tween.to = alpha;
        tween.duration = duration;
        tween.ResetToBeginning();
        tween.enabled = true;
        return tween;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float t) { transform.localPosition = Vector3.Lerp(from, to, t); }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}
