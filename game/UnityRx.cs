using System;
using System.Reactive.Linq;
using UnityEngine;

/// <summary>
/// Timers and animations on game time: they tick with RxHost's frames, never with the wall clock.
/// </summary>
public static class UnityRx
{
    /// <summary>
    /// One 0 once due has passed, then completes.
    /// </summary>
    public static IObservable<long> UnityTimer(TimeSpan due)
    {
        return Observable.Defer(() =>
        {
            float end = Time.time + (float) due.TotalSeconds;
            return RxHost.Instance.Seconds.Where(t => t >= end).Take(1).Select(_ => 0L);
        });
    }

    public static IObservable<T> UnityDelay<T>(this IObservable<T> source, TimeSpan due)
    {
        return source.SelectMany(x => UnityTimer(due).Select(_ => x));
    }

    /// <summary>
    /// The last value after due has passed with no newer one.
    /// </summary>
    public static IObservable<T> UnityThrottle<T>(this IObservable<T> source, TimeSpan due)
    {
        return source.Select(x => UnityTimer(due).Select(_ => x)).Switch();
    }

    /// <summary>
    /// Switches to other when no value comes within due.
    /// </summary>
    public static IObservable<T> UnityTimeout<T>(this IObservable<T> source, TimeSpan due, IObservable<T> other)
    {
        return source.Timeout(UnityTimer(due), _ => UnityTimer(due), other);
    }

    /// <summary>
    /// On each tick of source, t runs from 0 at its first tick to 1 at duration, then completes.
    /// </summary>
    public static IObservable<float> Animate<T>(this IObservable<T> source, TimeSpan duration)
    {
        float length = (float) duration.TotalSeconds;
        return Observable.Create<float>(o =>
        {
            float start = -1;
            return source.Subscribe(_ =>
            {
                if (start < 0) start = Time.time;
                float t = length > 0 ? Mathf.Clamp01((Time.time - start) / length) : 1;
                o.OnNext(t);
                if (t >= 1) o.OnCompleted();
            }, o.OnError, o.OnCompleted);
        });
    }

    public static IObservable<float> AnimateBack<T>(this IObservable<T> source, TimeSpan duration)
    {
        return source.Animate(duration).Select(t => 1 - t);
    }

    /// <summary>
    /// 0 up to 1 at half the duration and back to 0 at its end.
    /// </summary>
    public static IObservable<float> PingPong<T>(this IObservable<T> source, TimeSpan duration)
    {
        return source.Animate(duration).Select(t => t < 0.5f ? 2 * t : 2 - 2 * t);
    }
}
