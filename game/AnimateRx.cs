using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using UnityEngine;

public static class AnimateRx
{
    /// <summary>
    /// Rises from 0 to 1 in the first quarter, holds 1, falls back to 0 in the last quarter.
    /// </summary>
    public static float Trapezoid(float t)
    {
        return Mathf.Clamp01(Mathf.Min(4 * t, 4 * (1 - t)));
    }

    /// <summary>
    /// Lerps the colours of count vertices from firstVertex between from and to by easing(t) over
    /// time; the subscription is held in composite until it ends.
    /// </summary>
    public static void FlashMesh(Mesh mesh, int firstVertex, int count, Color from, Color to, TimeSpan time,
                                 CompositeDisposable composite, Func<float, float> easing)
    {
        var subscription = new SerialDisposable();
        composite.Add(subscription);
        subscription.Disposable = RxHost.Instance.Seconds.Animate(time)
            .Finally(() => composite.Remove(subscription))
            .Subscribe(t =>
            {
                var colors = mesh.colors;
                var color = Color.Lerp(from, to, easing(t));
                for (int i = firstVertex; i < firstVertex + count; i++)
                    colors[i] = color;
                mesh.colors = colors;
            });
    }
}
