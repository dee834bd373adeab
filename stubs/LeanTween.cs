// Stand-in for the LeanTween tweening library, a working replacement written from what the game's
// scripts call: each tween runs from the value at its start to its end over its duration, advanced
// every frame by a hidden runner object, with the linear, ease-in-sine and ease-in-quad curves.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal float duration;
    internal float elapsed;
    internal Action<float> apply;
    internal Func<float, float> ease = t => t;

    public LTDescr setEaseInSine()
    {
        ease = t => 1 - Mathf.Cos(t * Mathf.PI / 2);
        return this;
    }

    public LTDescr setEaseInQuad()
    {
        ease = t => t * t;
        return this;
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.position;
        return Add(gameObject, time, t => gameObject.transform.position = Vector3.Lerp(from, to, t));
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        float from = gameObject.transform.localPosition.y;
        return Add(gameObject, time, t => gameObject.transform.localPosition.y = from + (to - from) * t);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.localScale;
        return Add(gameObject, time, t => gameObject.transform.localScale = Vector3.Lerp(from, to, t));
    }

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        Material material = gameObject.GetComponent<Renderer>().material;
        float from = material.color.a;
        return Add(gameObject, time, t => material.color.a = from + (to - from) * t);
    }

    public static LTDescr rotateX(GameObject gameObject, float to, float time)
    {
        Vector3 from = gameObject.transform.localEulerAngles;
        return Add(gameObject, time, t => gameObject.transform.localEulerAngles = new Vector3(from.x + (to - from.x) * t, from.y, from.z));
    }

    static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        if (!runner)
        {
            GameObject holder = new GameObject("~LeanTween");
            DontDestroyOnLoad(holder);
            runner = holder.AddComponent<LeanTween>();
        }
        LTDescr tween = new LTDescr { target = target, duration = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tween.target)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed += Time.deltaTime;
            float t = tween.duration <= 0 ? 1 : Mathf.Clamp01(tween.elapsed / tween.duration);
            tween.apply(tween.ease(t));
            if (t >= 1)
            {
                tweens.Remove(tween);
            }
        }
    }
}
