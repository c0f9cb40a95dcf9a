using UnityEngine;

public static class Util
{
    /// <summary>
    /// Logs the value behind its label and returns it.
    /// </summary>
    public static T Trace<T>(this T value, string label)
    {
        Debug.Log(label + " " + value);
        return value;
    }
}
