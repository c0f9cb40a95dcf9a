using UnityEngine;

/// <summary>
/// One of the menu's achievement sprites (tagged "ach"), shown only while the player holds it.
/// </summary>
public class Achievement : MonoBehaviour
{
    private static readonly string[] Sprites = { "o/chalice", "o/instasix", "o/instaseven", "o/bullseye", "o/allgrid" };

    /// <summary>
    /// 1 Gamemaster, 2 Visionary I, 3 Visionary II, 4 Bullseye, 5 Bookworm.
    /// </summary>
    public int number = 1;

    /// <summary>
    /// Back in the menu the scene is built after PreGame refreshed the old one.
    /// </summary>
    private void Start()
    {
        if (GameManager.Player != null) Refresh();
    }

    public void Refresh()
    {
        var p = GameManager.Player;
        var held = new[] { p.Achievement01 > 0, p.Achievement02, p.Achievement03, p.Achievement04, p.Achievement05 };
        renderer.enabled = held[number - 1];
        Util2D.SetUV(this.GetMesh(), Atlas2.Rects[Sprites[number - 1]]);
    }
}
