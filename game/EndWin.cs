/*
 * Runs the final win screen. On Start it adds 50 points per remaining hint and 10 per golden dart,
 * sets Achievement01, keeps the best score, resets the player for a new game and shows a
 * two-column popup. When the component is disabled, it posts the "MainMenu" button to GameManager.
 */
using System.Reactive.Disposables;
using UnityEngine;

public class EndWin : MonoBehaviour
{
    private CompositeDisposable _subscriptions;
    public GameObject roundPopup;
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

    // GUI paint callback.
    private void OnGUI()
    {
    }

    // Update event - called immediately prior to every frame.
    private void Update()
    {
    }

    // LateUpdate event - called immediately after every frame.
    private void LateUpdate()
    {
    }

    // FixedUpdate event - called immediately before every physics update.
    private void FixedUpdate()
    {
    }
    #endregion Event Functions

    private void ShowStats()
    {
        // Read before the bonuses are added, so the popup lists the base score on its own line. A
        // score of 500 with 2 hints and 3 golden darts shows 100, 30 and a total of 630.
        int gameScore = (int) GameManager.Player.GameScore;
        int hintBonus = 50*(int) GameManager.Player.Hints;
        int goldBonus = 10*(int) GameManager.Player.GoldenDarts;

        GameManager.Player.Achievement01 = 1;

        GameManager.Player.GameScore += goldBonus;
        GameManager.Player.GameScore += hintBonus;

        // Compared after the bonuses are added and before NewGame resets the player.
        if (GameManager.Player.GameScore > GameManager.Player.BestGameScore) GameManager.Player.BestGameScore = GameManager.Player.GameScore;

        GameManager.Player.NewGame();

        // results are formatted (ipod _DialogResults.png)
        string text = Extensions.Fmt(
            "\n" +
            "Game Score:\n" +
            "Hints Bonus:\n" +
            "Gold Darts Bonus:\n" +
            "-----------------------------\n" +
            "Total: {0}\n",
            gameScore + hintBonus + goldBonus
            );
        string text2 = Extensions.Fmt(
            "\n" +
            "{0}\n{1}\n{2}\n", gameScore, hintBonus, goldBonus
            );
        GameObject go = Instantiate(roundPopup) as GameObject;
        if (go != null)
        {
            var s = go.GetComponent<PopupEnd>();
            s.col1.text = text;
            s.col2.text = text2;
        }
    }
}
