/*
 * Shows the names given to SetPlayers as buttons in a window, id 2, that grows 30 high per name. A
 * click sets Index, and Username reads the name at Index.
 */
using UnityEngine;

public class PlayerManagerWindow : GuiWindow
{
    private string[] _players = new string[0];
    private bool _canCreate;

    /// <summary>
    /// The chosen player.
    /// </summary>
    public int Index { get; set; }

    public string Username
    {
        // An Index outside the list gives null, such as -1 or one left from a longer list before
        // SetPlayers.
        get { return Index >= 0 && Index < _players.Length ? _players[Index] : null; }
    }

    public void SetPlayers(string[] players, bool canCreate)
    {
        _players = players;
        _canCreate = canCreate;
    }

    public void OnGUI()
    {
        // 190 covers the fixed rows, so with 3 players the window is 280 high.
        float height = 190 + 30 * _players.Length;
        GUI.Window(2, Centered(320, height), id =>
        {
            GUI.Label(new Rect(20, 25, 280, 60), GameManager.ChangeUsernameBox.ToGuiContentTemp());
            GUI.Label(new Rect(20, 85, 280, 20), "> {0}".Fmt(Username));
            var row = new Rect(0, 110, 200, 25).CenterVertical(320);
            for (int i = 0; i < _players.Length; i++)
            {
                if (GUI.Button(row, _players[i])) Index = i;
                row.y += 30;
            }
            if (_canCreate) Button(row, GameManager.NewPlayer);
            // row.y is drawn on even when NewPlayer is hidden, and the last two button rows sit 35
            // and 65 below it.
            row.y += 35;
            Button(new Rect(20, row.y, 130, 25), GameManager.Rename);
            Button(new Rect(170, row.y, 130, 25), GameManager.Delete);
            Button(new Rect(20, row.y + 30, 130, 25), GameManager.Ok);
            Button(new Rect(170, row.y + 30, 130, 25), GameManager.Cancel);
        }, GameManager.ChangeUser);
    }
}
