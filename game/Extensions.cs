/*
 * Small helpers used across the game: string formatting and null-or-empty checks, seconds as
 * TimeSpan, shuffling with Unity's random generator, tolerant float and colour comparison, the
 * mesh behind a component, and the values of one property taken from its PropertyChanged event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using UnityEngine;

public static class Extensions
{
    public static string Fmt(this string format, params object[] args)
    {
        return string.Format(format, args);
    }

    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }

    public static bool NotNullOrEmpty(this string s)
    {
        return !string.IsNullOrEmpty(s);
    }

    public static TimeSpan Sec(this int seconds)
    {
        return TimeSpan.FromSeconds(seconds);
    }

    public static TimeSpan Sec(this double seconds)
    {
        return TimeSpan.FromSeconds(seconds);
    }

    /// <summary>
    /// A shuffled copy.
    /// </summary>
    public static T[] Shuffle<T>(this IEnumerable<T> source)
    {
        // Shuffles a copy, so the source sequence is left as it was.
        var copy = source.ToArray();
        copy.ShuffleInPlace();
        return copy;
    }

    public static void ShuffleInPlace<T>(this IList<T> list)
    {
        // Walks down from the last index, swapping each item with one at or below it; the int
        // Range excludes its upper bound, so i + 1 lets an item stay in place. Lists of zero or
        // one item are left unchanged.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            var tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }

    public static void Run<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var x in source)
            action(x);
    }

    public static TValue GetOrElse<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> orElse)
    {
        TValue value;
        // orElse runs only on a miss, and its result is not stored in the dictionary.
        return dictionary.TryGetValue(key, out value) ? value : orElse();
    }

    public static bool Eqv(this float a, float b)
    {
        return Mathf.Abs(a - b) < 1e-5f;
    }

    public static bool Eqv(this Color a, Color b)
    {
        return a.r.Eqv(b.r) && a.g.Eqv(b.g) && a.b.Eqv(b.b) && a.a.Eqv(b.a);
    }

    public static int RoundToInt(this float f)
    {
        return Mathf.RoundToInt(f);
    }

    public static Mesh GetMesh(this UnityEngine.Component component)
    {
        return component.GetComponent<MeshFilter>().mesh;
    }

    /// <summary>
    /// The property's value each time it is set, the same value set twice included.
    /// </summary>
    public static IObservable<TProperty> GetPropertyValues<TSource, TProperty>(this TSource source,
        Expression<Func<TSource, TProperty>> property) where TSource : INotifyPropertyChanged
    {
        // The lambda's body must be a member access such as w => w.Buttons; anything else fails
        // this cast.
        var name = ((MemberExpression) property.Body).Member.Name;
        var getter = property.Compile();
        // The handler is attached on each subscribe and removed on dispose; each value is read
        // through the getter when the event fires.
        return Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                h => source.PropertyChanged += h, h => source.PropertyChanged -= h)
            .Where(e => e.EventArgs.PropertyName == name)
            .Select(_ => getter(source));
    }
}
