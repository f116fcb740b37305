// Stand-in for the LeanTween package that lets the game's scripts run here; not that package's code.
// Only scale, moved linearly by the stand-in engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

public class LeanTween
{
    class Tween
    {
        public RectTransform target;
        public Vector3 from, to;
        public float time, elapsed;
    }

    static readonly List<Tween> tweens = new List<Tween>();

    public static void scale(RectTransform rectTransform, Vector3 to, float time)
    {
        tweens.Add(new Tween { target = rectTransform, from = rectTransform.localScale, to = to, time = time });
    }

    internal static void Advance(float deltaTime)
    {
        foreach (Tween tween in tweens.ToArray())
        {
            tween.elapsed += deltaTime;
            float done = System.Math.Min(1, tween.elapsed / tween.time);
            tween.target.localScale = tween.from + (tween.to - tween.from) * done;
            if (done >= 1) tweens.Remove(tween);
        }
    }

    internal static void Clear() { tweens.Clear(); }
}
