// Stand-ins for the NGUI components the scripts name: UICenterOnChild, TweenScale, UIPanel, UIWidget, UIToggle, UISlider.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);
    public OnCenterCallback onCenter;
}

public class TweenScale : MonoBehaviour
{
    Vector3 from;
    Vector3 to;
    float duration;
    float elapsed;

    // Scales the object to the given scale over the duration.
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.duration = duration;
        tween.elapsed = 0f;
        tween.enabled = true;
        return tween;
    }

    void Update()
    {
        elapsed += Engine.frameStep;
        transform.localScale = Vector3.Lerp(from, to, duration > 0f ? elapsed / duration : 1f);
        if (elapsed >= duration) enabled = false;
    }
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIWidget : MonoBehaviour { }
public class UIToggle : MonoBehaviour { }
public class UISlider : MonoBehaviour { }
