// Stand-in for LeanTween, a tween library that no registry serves: the tweens this project starts,
// advanced by the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only three of LeanTween's ease types exist here; the library defines many more, such as
/// easeOutQuad.
/// </summary>
public enum LeanTweenType {
    linear,
    easeInQuad,
    easeOutBounce
}

public class LTDescr {
    internal Component target;
    internal Vector3 from, to;
    internal Action<Vector3> apply;
    internal float time, passed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal bool pingPong;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setLoopPingPong() { pingPong = true; return this; }

    internal float Eased(float t) {
        switch (ease) {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeOutBounce:
                if (t < 1 / 2.75f) return 7.5625f * t * t;
                if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
            default:
                return t;
        }
    }
}

public static class LeanTween {
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time) {
        return Add(rectTransform, rectTransform.localPosition, to, time, value => rectTransform.localPosition = value);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) {
        return Add(gameObject.transform, gameObject.transform.localPosition, to, time, value => gameObject.transform.localPosition = value);
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time) {
        return Add(rectTransform, rectTransform.localScale, to, time, value => rectTransform.localScale = value);
    }

    // Fades the Image on that RectTransform.
    public static LTDescr alpha(RectTransform rectTransform, float to, float time) {
        Image image = rectTransform.GetComponent<Image>();
        return Add(rectTransform, new Vector3(image.color.a, 0, 0), new Vector3(to, 0, 0), time,
            value => image.color = new Color(image.color.r, image.color.g, image.color.b, value.x));
    }

    static LTDescr Add(Component target, Vector3 from, Vector3 to, float time, Action<Vector3> apply) {
        var tween = new LTDescr { target = target, from = from, to = to, time = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    // A tween on a destroyed object is dropped; onComplete runs when a tween ends.
    public static void update() {
        foreach (LTDescr tween in tweens.ToArray()) {
            if (!tween.target) {
                tweens.Remove(tween);
                continue;
            }
            // Every tween advances by a fixed 1/60 s per frame, so a 0.5 s move ends on its 30th
            // update; LeanTween itself steps by the frame's measured delta time.
            tween.passed += Time.deltaTime;
            float t = Math.Min(tween.passed / tween.time, 1);
            if (tween.pingPong) {
                t = tween.passed / tween.time % 2;
                t = t > 1 ? 2 - t : t;
            }
            tween.apply(tween.from + (tween.to - tween.from) * tween.Eased(t));
            if (!tween.pingPong && tween.passed >= tween.time) {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}
