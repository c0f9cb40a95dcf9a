/*
 * Draws a centred 300 by 150 window, id 1, with a label, a text field for Username of at most 20
 * characters, and Ok and Cancel buttons.
 */
using UnityEngine;

public class InputPopupWindow : GuiWindow
{
    public string Username { get; set; }

    public void Preselect(string name)
    {
        Username = name;
    }

    public void OnGUI(string header, string text)
    {
        GUI.Window(1, Centered(300, 150), id =>
        {
            GUI.Label(new Rect(20, 30, 260, 20), text.ToGuiContentTemp());
            // A null Username shows as an empty field, and each frame the field's return replaces
            // Username.
            Username = GUI.TextField(new Rect(20, 55, 260, 25), Username ?? string.Empty, 20);
            Button(new Rect(20, 100, 120, 30), GameManager.Ok);
            Button(new Rect(160, 100, 120, 30), GameManager.Cancel);
        }, header);
    }
}
