/*
 * Runs the lose screen. On Start it keeps the best score, resets the player for a new game, shows
 * a popup with a fixed message and plays a sound. When the component is disabled, it posts the
 * "MainMenu" button to GameManager.
 */
using System.Reactive.Disposables;
using UnityEngine;

public class EndLose : MonoBehaviour
{
    private CompositeDisposable _subscriptions;
    public GameObject losePopup;
    public AudioSource tada;

    #region Event Functions
    private void Awake()
    {
    }

    private void OnEnable()
    {
        _subscriptions = new CompositeDisposable();
    }

    private void OnDisable()
    {
        _subscriptions.Dispose();
        GameManager.PostButton("MainMenu");
    }

    // Use this for initialization.
    private void Start()
    {
        ShowStats();
        if (tada != null) tada.Play();
    }
    #endregion Event Functions

    private void ShowStats()
    {
        // Done before NewGame, so the score compared is that of the game just lost.
        if (GameManager.Player.GameScore > GameManager.Player.BestGameScore) GameManager.Player.BestGameScore = GameManager.Player.GameScore;

        GameManager.Player.NewGame();

        // results are formatted (ipod _DialogResults.png)
        string text = 
            "\n" +
            "Unfortunately, you didn't\n" +
            "get the password to the\n" +
            "next round and you're\n" +
            "out of darts.\n" +
            "\n" +
            "Try again.\n";
        // The popup text is filled in only if the instantiated object is a GameObject.
        GameObject go = Instantiate(losePopup) as GameObject;
        if (go != null)
        {
            var s = go.GetComponent<PopupEnd>();
            s.col1.text = text;
        }
    }
}
