/*
 * Draws an untitled centred window, id 3, with Ok and Cancel buttons. Help, Quit and "NewGame" get
 * set texts, and any other message is shown as given.
 */
using UnityEngine;

public class PopupWindow : GuiWindow
{
    public void OnGUI(string message)
    {
        string text;
        switch (message)
        {
            case GameManager.Help:
                text = GameManager.PopupMessage001;
                break;
            case GameManager.Quit:
            case "NewGame":
                text = GameManager.NewGamePopup;
                break;
            default:
                text = message;
                break;
        }
        GUI.Window(3, Centered(320, 170), id =>
        {
            GUI.Label(new Rect(20, 30, 280, 80), text.ToGuiContentTemp());
            Button(new Rect(20, 125, 130, 30), GameManager.Ok);
            Button(new Rect(170, 125, 130, 30), GameManager.Cancel);
        }, string.Empty);
    }
}
