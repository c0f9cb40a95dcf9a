/// <summary>
/// The states of GameManager's state machine.
/// </summary>
public enum GameState
{
    PreGame,
    NamePlayer,
    Welcome,
    ManagePlayers,
    RenamePlayer,
    DeletePlayerPopup,
    Options,
    Pause,
    Credits,
    Help,
    Quit,
    PlayGame
}
