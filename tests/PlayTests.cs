// What a player does, played through the example host as a player plays it.
using System.Linq;
using Xunit;

public class PlayTests
{
    readonly GameProcess _game = new GameProcess();

    /// <summary>
    /// Splits the output of a Play run into screens; the indexes used below read s[0] as the screen
    /// before any command and s[i] as the screen after the i-th command.
    /// </summary>
    static string[] Screens(string output)
    {
        return GameProcess.Screens(output);
    }

    /// <summary>
    /// Turns a word into one command: each Keys(...) argument advances the screen index by one,
    /// however many pieces the word has.
    /// </summary>
    static string Keys(string word)
    {
        return GameProcess.Keys(word);
    }

    /// <summary>
    /// Reads the number shown after the given label prefix on a screen, such as the count after
    /// "text darts:".
    /// </summary>
    static int Number(string screen, string prefix)
    {
        return GameProcess.Number(screen, prefix);
    }

    /// <summary>
    /// A saved profile whose round has a non-word that begins a longer word.
    /// </summary>
    static PlayerState Ann()
    {
        // Only the nickname is set; the rest of the profile keeps its PlayerState defaults.
        var ann = new PlayerState { Nickname = "ann" };
        // Deals new games until the round has a usable miss, so the tests can type a non-word that
        // still begins a real word.
        while (Prefix(ann) == null)
            ann.NewGame();
        return ann;
    }

    static string Prefix(PlayerState p)
    {
        // Cuts each derivation longer than three pieces down to its first three pieces and returns
        // the first cut that is not itself a derivation, or null when every cut is one. For
        // example "quiet" becomes qu,i,e,t, which cuts to "quie". Enumeration order of the
        // dictionary decides which candidate comes first.
        return p.SeedDerivations.Keys
            .Where(w => w.LengthQu() > 3)
            .Select(w => string.Concat(DawgUtil.DeconstructWordQu(w).Take(3).ToArray()))
            .FirstOrDefault(w => !p.SeedDerivations.ContainsKey(w));
    }

    static string Word(PlayerState p)
    {
        // By the order RuleTests checks (piece count, then ordinal), this is the shortest word of
        // the round other than the password.
        return p.GetSortedDerivations().First(w => w != p.Seed);
    }

    [Fact]
    public void StartsWithThePortalsUserOrAsDisconnected()
    {
        // Passing a portal user names the player on the first screen.
        Assert.Contains("text WelcomeNickname: ann!", _game.Play("portal ann"));

        // Without a portal command, the name is still absent on the first screen and
        // "Disconnected" appears only on the second.
        var s = Screens(new GameProcess().Play("wait 6", "wait 2"));
        Assert.DoesNotContain("WelcomeNickname", s[1]);
        Assert.Contains("text WelcomeNickname: Disconnected!", s[2]);
    }

    [Fact]
    public void NewPlayerNeedsAName()
    {
        var s = Screens(_game.Play("portal ann", "click ChangeUser", "button (Create New Player)", "button OK",
                                   "type bob", "button OK"));
        // OK with no name typed keeps the NEW PLAYER window open on screen 4.
        Assert.Contains("window \"NEW PLAYER\"", s[4]);
        Assert.DoesNotContain("window", s[6]);
        Assert.Contains("text WelcomeNickname: bob!", s[6]);
        // The new profile is stored under key "2".
        Assert.Equal("bob", _game.Load("2").Nickname);
    }

    [Fact]
    public void ProfilesAreSwitchedRenamedAndDeletedToTheLast()
    {
        var s = Screens(_game.Play("portal ann",
            "click ChangeUser", "button (Create New Player)", "type bob", "button OK",
            "click ChangeUser", "button ann", "button OK",
            "click ChangeUser", "button Rename", "type anna", "button OK", "button OK",
            "click ChangeUser", "button Delete", "button OK", "button Cancel",
            "click ChangeUser", "button Delete", "button OK"));
        // Indexes follow the commands: screen 5 follows bob's OK, screen 12 is the list after the
        // rename, screen 16 follows the confirmed delete, and screen 20 shows that deleting the
        // only remaining profile opens NEW PLAYER.
        Assert.Contains("text WelcomeNickname: bob!", s[5]);
        Assert.Contains("button \"ann\" | button \"bob\"", s[6]);
        Assert.Contains("text WelcomeNickname: ann!", s[8]);
        Assert.Contains("button \"anna\" | button \"bob\"", s[12]);
        Assert.Contains("text WelcomeNickname: anna!", s[13]);
        Assert.Contains("Are You sure to delete user anna", s[15]);
        Assert.DoesNotContain("button \"anna\"", s[16]);
        Assert.Contains("text WelcomeNickname: bob!", s[17]);
        Assert.Contains("window \"NEW PLAYER\"", s[20]);
    }

    [Fact]
    public void HelpShowsItsPopup()
    {
        var s = Screens(_game.Play("portal ann", "click Help", "button OK"));
        Assert.Contains("label \"Popup I:", s[2]);
        Assert.DoesNotContain("window", s[3]);
    }

    [Fact]
    public void OptionsShowTheirSettings()
    {
        var s = Screens(_game.Play("portal ann", "click Options", "button Back to Game"));
        Assert.Contains("window \"Options\": label \"Music\" | slider 0.50 | label \"Sound FX\" | slider 0.70 | toggle \"Full Screen\" off", s[2]);
        Assert.DoesNotContain("window", s[3]);
    }

    [Fact]
    public void NewGameStartsOverOnlyOnOk()
    {
        var ann = Ann();
        // NextRound moves ann past round one, so the stats line on screen 6 proves OK also resets
        // level and round, not just the score.
        ann.GameScore = 50;
        ann.NextRound();
        _game.Save(ann);
        var s = Screens(_game.Play("portal ann", "click mainmenu/mainQuit/label", "button Cancel",
                                   "click mainmenu/mainQuit/label", "button OK", "click Play"));
        // The restart sprite only shows while a game with a score is in progress; it disappears on
        // screen 5 once the score is 0.
        Assert.Contains("text WelcomeCurrentScore: Score: 50", s[1]);
        Assert.Contains("sprite label: main/newgame-up", s[1]);
        Assert.Contains("label \"Are you sure you want to restart the game?\"", s[2]);
        Assert.Contains("Score: 50", s[3]);
        Assert.Contains("text WelcomeCurrentScore: Score: 0", s[5]);
        Assert.DoesNotContain("sprite label:", s[5]);
        Assert.Contains("text stats: Level: 1 of 12 / Round: 1 of 5", s[6]);
        Assert.Equal(Rules.StartingDarts, Number(s[6], "text darts:"));
    }

    [Fact]
    public void ARoundScoresWordsOnceAndRefundsDarts()
    {
        var ann = Ann();
        // One hint is given, so the hint line can be seen dropping from 1 to 0.
        ann.Hints = 1;
        _game.Save(ann);
        string miss = Prefix(ann), word = Word(ann);
        // A found word scores five times its Scrabble value, matching the piece points RuleTests
        // checks.
        int darts = Rules.StartingDarts, score = 5 * word.ScrabbleValue();
        var s = Screens(_game.Play("portal ann", "click Play",
            Keys(miss), "key Return", Keys(word), "key Return", Keys(word), "key Return",
            Keys(string.Concat(DawgUtil.DeconstructWordQu(word).Take(2))), "key Backspace", "key Backspace",
            "click Shuffle", "click Shuffle", "click Shuffle", "click Hint"));
        // Each typed piece costs a dart: the three-piece miss leaves darts - 3 and scores nothing.
        Assert.Equal(darts - 3, Number(s[4], "text darts:"));
        Assert.Equal(0, Number(s[4], "text score:"));
        Assert.Equal(darts - 3 - word.LengthQu(), Number(s[6], "text darts:"));
        Assert.Equal(score, Number(s[6], "text score:"));
        Assert.Contains(" " + word + " ", GameProcess.Grid(s[6]));
        // Resubmitting a found word ends with the same darts and score as screen 6, so its typed
        // pieces are handed back and it isn't scored twice.
        Assert.Equal(darts - 3 - word.LengthQu(), Number(s[8], "text darts:"));
        Assert.Equal(score, Number(s[8], "text score:"));
        // Two pieces on the shelf cost two darts; screen 10 shows one Backspace returning one of
        // them, so darts - 4 - length.
        Assert.Equal(2, GameProcess.Line(s[9], "words Shelf:").LengthQu());
        Assert.Equal(1, GameProcess.Line(s[10], "words Shelf:").LengthQu());
        Assert.Equal(darts - 4 - word.LengthQu(), Number(s[10], "text darts:"));

        // Screens 11 to 14 are the pad after the last Backspace and after each of the three
        // Shuffles. At least one order differs, but all of them hold the same letters.
        var pads = s.Skip(11).Take(4).Select(x => GameProcess.Line(x, "words Pad:")).ToArray();
        Assert.Contains(pads.Skip(1), p => p != pads[0]);
        Assert.All(pads, p => Assert.Equal(pads[0].OrderBy(c => c), p.OrderBy(c => c)));

        Assert.Equal(1, Number(s[14], "text hints:"));
        Assert.Equal(0, Number(s[15], "text hints:"));
        // The hint reveals one piece of the password, so every piece but one still shows as "?".
        Assert.Equal(ann.Seed.LengthQu() - 1, GameProcess.Line(s[15], "words Pass:").Count(c => c == '?'));
    }

    [Fact]
    public void ThePasswordEndsTheRoundAndOpensTheNext()
    {
        var ann = _game.Save(Ann());
        var s = Screens(_game.Play("portal ann", "click Play", Keys(ann.Seed), "key Return", "wait 1",
                                   "click NextRound", "wait 4", "click Continue"));
        // Screen 4 follows the Return that submits the password, which appears in full with the
        // NextRound button.
        Assert.Equal(ann.Seed, GameProcess.Line(s[4], "words Pass:"));
        Assert.Contains("sprite NextRound:", s[4]);
        // After NextRound, the grid lists Word(ann) too, although it was never typed.
        Assert.Contains(" " + Word(ann) + " ", GameProcess.Grid(s[6]));
        Assert.Contains("Total:", s[7]);
        // The password itself counts as a word in the round total: five times its Scrabble value.
        Assert.StartsWith((5 * ann.Seed.ScrabbleValue()) + " / ", GameProcess.Line(s[7], "text col2:"));
        Assert.Contains("text stats: Level: 1 of 12 / Round: 2 of 5", s[8]);
        // Round two deals a new password, so the old one is gone from the Pass line.
        Assert.DoesNotContain(ann.Seed, GameProcess.Line(s[8], "words Pass:"));
    }

    [Fact]
    public void TheLastPasswordWinsTheGame()
    {
        var ann = Ann();
        // Advances to the last round; RuleTests shows this is level 12, round 5 in the one-based
        // display.
        while (ann.IsNext())
            ann.NextRound();
        _game.Save(ann);
        var s = Screens(_game.Play("portal ann", "click Play", Keys(ann.Seed), "key Return", "wait 1",
                                   "click NextRound", "wait 4", "click Continue", "click ToMain"));
        Assert.Contains("text stats: Level: 12 of 12 / Round: 5 of 5", s[2]);
        Assert.Contains("Game Score:", s[8]);
        Assert.Contains("sprite ach: o/chalice", s[9]);
    }

    [Fact]
    public void RunningOutOfDartsLoses()
    {
        var ann = Ann();
        // Word(ann) has at least three pieces, so typing it uses up both darts before Return.
        ann.Darts = 2;
        _game.Save(ann);
        var s = Screens(_game.Play("portal ann", "click Play", Keys(Word(ann)), "wait 2", "click ToMain", "click Play"));
        Assert.Contains("out of darts", s[4]);
        Assert.Contains("text WelcomeNickname: ann!", s[5]);
        // Starting Play again after the loss begins with a full quiver.
        Assert.Equal(Rules.StartingDarts, Number(s[6], "text darts:"));
    }

    [Fact]
    public void PauseAndTheInGameMenu()
    {
        _game.Save(Ann());
        // Screen 3 follows Pause, 5 follows Menu, which opens Options, and 8 follows Main Menu,
        // where the in-game HUD with its darts line is gone.
        var s = Screens(_game.Play("portal ann", "click Play", "button Pause", "button OK",
                                   "button Menu", "button Back to Game", "button Menu", "button Main Menu"));
        Assert.Contains("label \"Game paused ...\"", s[3]);
        Assert.Contains("gui: button \"Pause\" | button \"Menu\"", s[4]);
        Assert.Contains("window \"Options\"", s[5]);
        Assert.Contains("gui: button \"Pause\" | button \"Menu\"", s[6]);
        Assert.Contains("text WelcomeNickname: ann!", s[8]);
        Assert.DoesNotContain("text darts:", s[8]);
    }

    [Fact]
    public void ProfilesSurviveARestartAndTheNewerCopyWins()
    {
        var ann = Ann();
        ann.GameScore = 10;
        _game.Save(ann);
        ann.GameScore = 20;
        ann.SeedDerivations[Word(ann)] = true;
        // Each profile is saved twice with different SaveIndex values; screens 2 and 7 show that
        // the later save of each one (ann 20, bob 40) is what loads.
        ann.SaveIndex = 1;
        _game.Save(ann);
        var bob = new PlayerState { Nickname = "bob", GameScore = 30, SaveIndex = 3 };
        _game.Save(bob);
        bob.GameScore = 40;
        bob.SaveIndex = 2;
        _game.Save(bob);

        // A portal name with no saved profile creates one, which shows up as a third button on
        // screen 4.
        _game.Play("portal carl", "click Play", "click ToMain");
        string other = ann.GetSortedDerivations().First(w => w != ann.Seed && w != Word(ann));
        // The run ends with one password piece typed but not submitted. Screen 2 charges only
        // other's pieces against StartingDarts, so that piece's dart is not kept.
        _game.Play("portal ann", "click Play", Keys(other), "key Return", Keys(ann.Seed.Substring(0, 1)));
        var s = Screens(_game.Play("portal ann", "click Play", "click ToMain", "click ChangeUser",
                                   "button bob", "button OK", "click Play"));
        Assert.Equal(20 + 5 * other.ScrabbleValue(), Number(s[2], "text score:"));
        Assert.Equal(Rules.StartingDarts - other.LengthQu(), Number(s[2], "text darts:"));
        // Both the word marked found in the save and the one found in the second run are still in
        // the grid.
        Assert.Contains(" " + Word(ann) + " ", GameProcess.Grid(s[2]));
        Assert.Contains(" " + other + " ", GameProcess.Grid(s[2]));
        Assert.Contains("button \"ann\" | button \"bob\" | button \"carl\"", s[4]);
        Assert.Equal(40, Number(s[7], "text score:"));
    }

    [Fact]
    public void TheSoundToggles()
    {
        var s = Screens(_game.Play("portal ann", "click SfxToggle", "click SfxToggle"));
        // Sound is on after the portal screen; each click flips the sprite.
        Assert.Contains("sprite SfxToggle: ui/sfx-on", s[1]);
        Assert.Contains("sprite SfxToggle: ui/sfx-off", s[2]);
        Assert.Contains("sprite SfxToggle: ui/sfx-on", s[3]);
    }
}
