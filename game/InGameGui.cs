using UnityEngine;

/// <summary>
/// The Pause and Menu buttons over the round.
/// </summary>
public class InGameGui : GuiWindow
{
    public void OnGUI()
    {
        var size = new Vector2(80, 25);
        Button(size.PositionFixed(new Vector2(100, 10), GuiExtensions.AnchorType.TopRight), GameManager.Pause);
        Button(size.PositionFixed(new Vector2(10, 10), GuiExtensions.AnchorType.TopRight), GameManager.Menu);
    }
}
