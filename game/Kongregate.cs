using UnityEngine;

/// <summary>
/// The game's wrapper of the portal's API. The portal page loads the API and calls back
/// OnKongregateAPILoaded on this object with "userId|username|token".
/// </summary>
public class Kongregate : MonoBehaviourSingleton<Kongregate>
{
    public static bool IsConnected { get; private set; }
    public static string Username { get; private set; }

    public void InitApi()
    {
        Application.ExternalEval(
            "if (typeof kongregateUnitySupport != 'undefined') {" +
            " kongregateUnitySupport.initAPI('" + gameObject.name + "', 'OnKongregateAPILoaded'); }");
    }

    private void OnKongregateAPILoaded(string userInfo)
    {
        var parts = userInfo.Split('|');
        IsConnected = true;
        Username = parts[1];
        GameManager.PostUsername(Username);
    }

    public static void SubmitStat(string statName, int value)
    {
        if (IsConnected)
            Application.ExternalCall("kongregate.stats.submit", statName, value);
    }
}
