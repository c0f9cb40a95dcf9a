using System;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Keeps objects as JSON in PlayerPrefs. A missing or unreadable key loads as null.
/// </summary>
public static class SaveState<T> where T : class
{
    public static T LoadState(string key)
    {
        if (!PlayerPrefs.HasKey(key))
            return null;
        try
        {
            return JsonSerializer.Deserialize<T>(PlayerPrefs.GetString(key));
        }
        catch (Exception e)
        {
            Debug.LogWarning("SaveState: can't read " + key + ": " + e.Message);
            return null;
        }
    }

    public static void DeleteState(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
}

public static class SaveStateExtensions
{
    /// <summary>Stamps SaveTime, always later than the last one, and writes the player.</summary>
    public static void Save(this PlayerState player, string key)
    {
        var now = DateTimeOffset.Now;
        player.SaveTime = now > player.SaveTime ? now : player.SaveTime.AddTicks(1);
        PlayerPrefs.SetString(key, JsonSerializer.Serialize(player));
    }
}
