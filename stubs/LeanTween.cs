// Replacement for the LeanTween library: the tweens the game starts, moved over the engine's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
    internal float time;
    internal float elapsed;
    internal Action<float> update;
    internal Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(float time, Action<float> update)
    {
        LTDescr tween = new LTDescr { time = time, update = update };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr moveLocalX(GameObject obj, float to, float time)
    {
        Vector3 from = obj.transform.localPosition;
        return Add(time, p => obj.transform.localPosition = new Vector3(from.x + (to - from.x) * p, from.y, from.z));
    }

    public static LTDescr rotate(GameObject obj, Vector3 to, float time)
    {
        Vector3 from = obj.transform.localEulerAngles;
        return Add(time, p => obj.transform.localEulerAngles = new Vector3(from.x + (to.x - from.x) * p, from.y + (to.y - from.y) * p, from.z + (to.z - from.z) * p));
    }

    public static LTDescr delayedCall(float time, Action callback)
    {
        return Add(time, p => { }).setOnComplete(callback);
    }

    internal static void Update()
    {
        foreach (LTDescr tween in tweens.ToList())
        {
            tween.elapsed += Time.deltaTime;
            tween.update(Math.Min(1f, tween.elapsed / tween.time));
            if (tween.elapsed >= tween.time - 1e-4f)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}
