/*
 * Ends a round. ShowStats adds a password bonus and one point per unspent dart to the game score.
 * It grants Achievement05 when every seed derivation is true, and shows a two-column popup. A
 * "LoadRound" command in the PlayGame state then loads the next "level" scene, or "endwin" when
 * IsNext is false. The command subscription is held in _subscriptions, which OnDisable disposes.
 */
using System;
using UnityEngine;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Linq;

public class EndRoundLevel : MonoBehaviour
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
    }

    // Use this for initialization.
    private void Start()
    {
        _subscriptions = new CompositeDisposable()
        {
            GameManager.Commands
            .Where(sb => sb.Item1 == GameState.PlayGame)
            .Subscribe(sb =>
            {
                // Other commands in the PlayGame state are ignored.
                switch (sb.Item2)
                {
                    case "LoadRound":
                        NextRoundOrWin();
                        break;
                    default:
                        break;
                }
            })
        };
        ShowStats();
        if (tada != null) tada.Play();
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
        int maxScore = GameManager.Player.MaxRoundScore;
        int passwordBonus = Rules.CalculatePasswordBonus(maxScore);
        // One point per remaining dart: 4 darts give 4.
        int unspentBonus = (int)GameManager.Player.Darts*1;

        GameManager.Player.GameScore += passwordBonus;
        GameManager.Player.GameScore += unspentBonus;

        // True when no value is false, so an empty dictionary also grants the achievement.
        if (GameManager.Player.SeedDerivations.Values.Contains(false) == false)
        {
            GameManager.Player.Achievement05 = true;
            Util.Trace("Ach 05!", "Bookworm");
        }

        // For example, round score 120, password bonus 30 and 4 darts give "Total: 154". Both
        // columns start with a newline, so each label lines up with its value.
        int roundScore = (int)GameManager.Player.RoundScore;

        // results are formatted (ipod _DialogResults.png)
        string text = Extensions.Fmt(
            "\n" +
            "Round Score:\n" +
            "Password Bonus:\n" +
            "Unused Darts Bonus:\n" +
            "-----------------------------\n" +
            "Total: {0}\n", roundScore+passwordBonus+unspentBonus
            );
        string text2 = Extensions.Fmt(
            "\n" +
            "{0}\n{1}\n{2}\n", roundScore, passwordBonus, unspentBonus
            );
        GameObject go = Instantiate(roundPopup) as GameObject;
        if (go != null)
        {
            var s = go.GetComponent<PopupEnd>();
            s.col1.text = text;
            s.col2.text = text2;
        }
    }

    /// <summary>
    /// NextRound runs before the scene load, so the reloaded "level" scene sees the advanced round.
    /// </summary>
    private static void NextRoundOrWin()
    {
        if (GameManager.Player.IsNext())
        {
            GameManager.Player.NextRound();
            Application.LoadLevel("level");
        }
        else
        {
            Application.LoadLevel("endwin");
        }
    }
}
