/*
 * Runs one round of the word game. Awake reads the player's seed word, sizes every per-slot array
 * to its LengthQu length (6 or 7) and hides the seventh slot for six-letter seeds. OnEnable routes
 * PlayGame commands and key-up events to shuffle, hint, fire, next-round and typing. Putting a
 * letter on the shelf takes a dart from the player's stock and pushes its kind onto _shelfDarts,
 * so the stack depth tracks the shelved letters. Sending letters back pops those darts into stock.
 * Fire checks the shelf word against a dictionary built in Start from the seed's derivations, and
 * scores a word only the first time it is found.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Linq;
using UnityEngine;

public class Letters : MonoBehaviour
{
    /// <summary>
    /// Number of balloon colors. OnEnable gives slots 0 to 4 one color each and any further slot a
    /// random one, then shuffles the result, so all five colors appear for both seed lengths.
    /// </summary>
    public const int BalloonColorsN = 5;
    /// <summary>
    /// Holds the command and key subscriptions plus the round-end and lose timers. It is created in
    /// OnEnable and disposed in OnDisable.
    /// </summary>
    CompositeDisposable _subscriptions;

    /// <summary>
    /// Kind of dart spent on a shelved letter. Nil is only returned by TakeDart when both stocks
    /// are empty and is never pushed onto _shelfDarts.
    /// </summary>
    public enum DartKind
    {
        Gold,
        Green,
        Nil
    }

    /// <summary>
    /// Seed length as counted by LengthQu. Awake accepts only 6 or 7, and every per-slot array is
    /// sized to it.
    /// </summary>
    int _seedN;
    /// <summary>
    /// Sum of 5 × ScrabbleValue over every derivation except the seed itself, set in Start. For
    /// example, two words worth 6 and 8 give 30 + 40 = 70.
    /// </summary>
    int _maxScore;
    /// <summary>
    /// Score that HintAccum must reach to earn one hint. It is half of _maxScore for six-letter
    /// seeds and a third for seven-letter seeds, so 600 gives 300 or 200.
    /// </summary>
    int _hintStep;

    public SpriteButton fire;
    public SpriteButton hint;
    public SpriteButton shuffle;

    public AudioSource shuffleFx;
    public AudioSource nodartSound;
    public GameObject roundPopup;

    public Tableau tableau;
    public BucketFx hintFx;
    public BucketFx goldFx;
    public ScorePlate scorePlate;

    public string seedWord;
    /// <summary>
    /// Letters currently on the shelf, joined left to right. ShelfMe appends to it and PadFrom
    /// rebuilds it.
    /// </summary>
    public string shelfWord;
    public GameObject[] letters;
    public LetterScript[] letterScripts;
    public GameObject[] padCells;
    public GameObject[] shelfCells;
    /// <summary>
    /// Slot i holds the letter object on shelf cell i, or null. ShelfMe fills the first null slot
    /// and PadFrom clears from a given index to the end, so occupied slots always form a prefix.
    /// </summary>
    public GameObject[] shelfLetters;
    public Balloon[] balloons;

    public TextAsset dawg64;
    /// <summary>
    /// One entry is pushed per shelved letter, so ReturnDartsFrom(i) can pop down to depth i and
    /// refund the darts of letters at shelf index i and beyond.
    /// </summary>
    public Stack<DartKind> _shelfDarts;  // gold and regular darts on shelf
    public string[] allWords;

    public Color flashColor = Color.red;

    /// <summary>
    /// Dictionary holding only the seed's derivations. Fire uses it to decide whether the shelf
    /// word is a word.
    /// </summary>
    Dawg _smallDawg;

    private void Awake()
    {
        seedWord = GameManager.Player.Seed;
        _seedN = seedWord.LengthQu();
        // Any other length throws here, before any scene lookup, because the scene provides
        // exactly seven slots.
        if (_seedN != 6 && _seedN != 7) throw new ArgumentException("seed length must be 6 or 7: " + _seedN);

        letters = new GameObject[_seedN];
        letterScripts = new LetterScript[_seedN];
        padCells = new GameObject[_seedN];
        shelfCells = new GameObject[_seedN];
        shelfLetters = new GameObject[_seedN];
        balloons = new Balloon[_seedN];

        _shelfDarts = new Stack<DartKind>();

        for (int i = 0; i < _seedN; i++)
        {
            // Scene objects are found by name: Letter_i, Pad/Cell_i, and Shelf/Cell_i with a child
            // named balloon.
            letters[i] = GameObject.Find(Extensions.Fmt("Letter_{0}", i));
            letterScripts[i] = letters[i].GetComponent<LetterScript>();
            padCells[i] = GameObject.Find(Extensions.Fmt("Pad/Cell_{0}", i));
            shelfCells[i] = GameObject.Find(Extensions.Fmt("Shelf/Cell_{0}", i));
            balloons[i] = shelfCells[i].transform.FindChild("balloon").GetComponent<Balloon>();
        }

        // Slot 6 only exists for seven-letter seeds, so its letter and shelf cell are deactivated
        // when the seed has six.
        var p = GameObject.Find("Letter_6");
        p.SetActiveRecursively(_seedN != 6);

        p = GameObject.Find("Shelf/Cell_6");
        p.SetActiveRecursively(_seedN != 6);

        // With one slot fewer, the shelf and pad move 35 units right and Tableau/Pass moves 15.
        if (_seedN == 6)
        {
            var shelf = GameObject.Find("Shelf");
            var pad = GameObject.Find("Pad");
            var pass = GameObject.Find("Tableau/Pass");
            shelf.transform.position += new Vector3(35, 0);
            pad.transform.position += new Vector3(35, 0);
            pass.transform.position += new Vector3(15,0);
        }
    }

    private void OnDisable()
    {
        // Darts still on the shelf when the component is disabled go back to the player's stock,
        // counted per kind, before the player is saved.
        int nGold = (from dk in _shelfDarts where dk == DartKind.Gold select dk).Count();
        if (nGold > 0)
        {
            // reconcile stock returning to shelf
            GameManager.Player.GoldenDarts += nGold;
        }

        int nRegular = (from dk in _shelfDarts where dk == DartKind.Green select dk).Count();
        if (nRegular > 0)
        {
            // reconcile stock returning to shelf
            GameManager.Player.Darts += nRegular;
        }

        // _subscriptions is created in OnEnable, so this relies on OnEnable having run first.
        _subscriptions.Dispose();

        Util.Trace(GameManager.Player.Nickname, "Saving: ");
        SaveSlotExtensions.SavePlayer(GameManager.Player);
    }

    private void OnEnable()
    {
        // Only commands tagged PlayGame are handled. Item2 carries the button name.
        _subscriptions = new CompositeDisposable(
            GameManager.Commands
                .Where(sb => sb.Item1 == GameState.PlayGame)
                .Subscribe(sb =>
                {
                    switch (sb.Item2)
                    {
                        case "Shuffle":
                            Shuffle();
                            break;

                        case "Hint":
                            UseHint();
                            break;

                        case "Fire":
                            // The shelf word is passed as the probe and the seed as the password.
                            // Update re-evaluates the button on every frame afterwards.
                            Fire(shelfWord, seedWord);
                            fire.Disable();
                            break;

                        case "NextRound":
                            LoadRoundEnd();
                            break;
                    }
                }));

        // Shuffle colors

        var colors = new int[_seedN];
        for (int i = 0; i < _seedN; i++)
        {
            // For seven slots this gives 0, 1, 2, 3, 4 and two random values in 0..4.
            colors[i] = i < BalloonColorsN ? i : UnityEngine.Random.Range(0, BalloonColorsN);
        }

        var rand = colors.Shuffle();
        for (int i = 0; i < balloons.Length; i++)
        {
            balloons[i].SetColor(rand[i]);
        }

        _subscriptions.Add(
            MonoBehaviourSingleton<RxHost>.Instance.GUIEvents
                .Where(ev => ev.isKey && ev.type == EventType.KeyUp)
                .Subscribe(ev =>
                    {
                        // Return posts Fire only while the button is enabled, that is, while the
                        // shelf word has at least three LengthQu units.
                        if (ev.keyCode == KeyCode.Return)
                        {
                            if (fire.IsEnabled())
                            {
                                GameManager.PostButton("Fire");
                            }
                        }
                        else if (ev.keyCode == KeyCode.Backspace && shelfLetters != null)
                        {
                            // Scans from the right for the last occupied shelf slot and sends only
                            // that letter back, refunding its dart.
                            for (int i = (shelfLetters.Length) - 1; i >= 0; i--)
                                if (shelfLetters[i] != null)
                                {
                                    PadFrom(i, true);
                                    break;
                                }
                        }
                        else
                        {
                            // Letter keys map to lower-case tile letters. Q looks for a tile whose
                            // letter is "qu".
                            switch (ev.keyCode)
                            {
                                case KeyCode.A:
                                    LetterToShelf("a");
                                    break;

                                case KeyCode.B:
                                    LetterToShelf("b");
                                    break;

                                case KeyCode.C:
                                    LetterToShelf("c");
                                    break;

                                case KeyCode.D:
                                    LetterToShelf("d");
                                    break;

                                case KeyCode.E:
                                    LetterToShelf("e");
                                    break;

                                case KeyCode.F:
                                    LetterToShelf("f");
                                    break;

                                case KeyCode.G:
                                    LetterToShelf("g");
                                    break;

                                case KeyCode.H:
                                    LetterToShelf("h");
                                    break;

                                case KeyCode.I:
                                    LetterToShelf("i");
                                    break;

                                case KeyCode.J:
                                    LetterToShelf("j");
                                    break;

                                case KeyCode.K:
                                    LetterToShelf("k");
                                    break;

                                case KeyCode.L:
                                    LetterToShelf("l");
                                    break;

                                case KeyCode.M:
                                    LetterToShelf("m");
                                    break;

                                case KeyCode.N:
                                    LetterToShelf("n");
                                    break;

                                case KeyCode.O:
                                    LetterToShelf("o");
                                    break;

                                case KeyCode.P:
                                    LetterToShelf("p");
                                    break;

                                case KeyCode.Q:
                                    LetterToShelf("qu"); 
                                    break;

                                case KeyCode.R:
                                    LetterToShelf("r");
                                    break;

                                case KeyCode.S:
                                    LetterToShelf("s");
                                    break;

                                case KeyCode.T:
                                    LetterToShelf("t");
                                    break;

                                case KeyCode.U:
                                    LetterToShelf("u");
                                    break;

                                case KeyCode.V:
                                    LetterToShelf("v");
                                    break;

                                case KeyCode.W:
                                    LetterToShelf("w");
                                    break;

                                case KeyCode.X:
                                    LetterToShelf("x");
                                    break;

                                case KeyCode.Y:
                                    LetterToShelf("y");
                                    break;

                                case KeyCode.Z:
                                    LetterToShelf("z");
                                    break;
                            }
                        }
                    })
            );
    }

    void LetterToShelf(string s)
    {
        // Takes the first tile in array order that is still on the pad with that letter, so
        // repeated letters are used in slot order. If none matches, the key does nothing.
        var theOne = letterScripts.FirstOrDefault(ls => ls.AtPad() && ls.Letter == s);
        if (theOne != null) theOne.Click();
    }

    private void Start()
    {
        // Every sorted derivation of the seed, including the seed itself. It feeds the dictionary,
        // the score ceiling and the tableau grid.
        allWords = GameManager.Player.GetSortedDerivations().ToArray();

        // make a custom DAWG
        _smallDawg = DawgUtil.DawgFromArray(allWords);

        // # of possible letter darts * 5 pts
        var haystack = Array.FindAll(allWords, x => x != seedWord);
        // The seed is left out of the haystack, so finding the password adds nothing to the
        // ceiling.
        _maxScore = haystack.Aggregate(0, (seed, w) => seed + 5 * w.ScrabbleValue());

        // Stored on the player so that later scenes can read the round's ceiling.
        GameManager.Player.MaxRoundScore = _maxScore;
        _hintStep = _maxScore / (_seedN == 6 ? 2 : 3);

        // The grid is laid out from the non-seed words plus the seed.
        tableau.GridInit(haystack, seedWord);

        // Labels the tiles from the seed and deals them onto pad cells. It needs the letters array
        // filled in Awake.
        SetWord();
    }

    private void Update()
    {
        // Fire needs at least three LengthQu units, so a "qu" tile counts as one.
        if (shelfWord.NotNullOrEmpty() && shelfWord.LengthQu() >= 3)
        {
            fire.Enable();
        }
        else
        {
            fire.Disable();
        }

        // Shuffle is allowed only with an empty shelf, because it moves every letter to a new pad
        // cell.
        if (shelfWord.IsNullOrEmpty())
        {
            shuffle.Enable();
        }
        else
        {
            shuffle.Disable();
        }

        // The hint button needs at least one hint in stock and fewer than _seedN − 1 hints used
        // this round.
        if (GameManager.Player.Hints >= 1 && GameManager.Player.HintUsed < _seedN - 1)
        {
            hint.Enable();
        }
        else
        {
            hint.Disable();
        }
    }

    void UseHint()
    {
        if (GameManager.Player.Hints < 1) return; // shouldn't occur

        if (GameManager.Player.GotPassword) return;

        // Candidates are the unrevealed PassParts, excluding the last one, so a hint never reveals
        // the final part.
        var hintCands = new List<int>();
        var pp = GameManager.Player.PassParts;
        for (int i = 0; i < pp.Length-1; i++)
        {
            if (!pp[i]) hintCands.Add(i);
        }
        // Stock is spent only when a part is left to reveal. A random candidate is marked revealed
        // and shown on the tableau.
        if (hintCands.Count > 0)
        {
            GameManager.Player.Hints--;
            GameManager.Player.HintUsed++;
            hintFx.RemoveOne();
            var pick = hintCands.Shuffle();
            var p = pick[0];
            pp[p] = true;
            tableau.SetHint(p);
        }
    }

    /// <summary>
    /// Takes green darts first, then gold. It records the kind on _shelfDarts and returns Nil with
    /// nothing changed when both stocks are empty.
    /// </summary>
    DartKind TakeDart()
    {
        // assume shelf is not full

        if (GameManager.Player.Darts > 0)
        {
            GameManager.Player.Darts--;
            _shelfDarts.Push(DartKind.Green);
            return DartKind.Green;
        }
        if (GameManager.Player.GoldenDarts > 0)
        {
            GameManager.Player.GoldenDarts--;
            goldFx.RemoveOne();
            _shelfDarts.Push(DartKind.Gold);
            return DartKind.Gold;
        }
        return DartKind.Nil;
    }

    void LoadRoundEnd()
    {
        // The value returned by ShowUnused is used as the delay in seconds before loading
        // endround.
        var secs = tableau.ShowUnused();
        // The timer lives in _subscriptions so that disabling the component cancels it. Finally
        // removes the entry whether the timer fires or is cancelled.
        SerialDisposable disposable = new SerialDisposable();
        _subscriptions.Add(disposable);
        disposable.Disposable = UnityRx.UnityTimer(secs)
                .Finally(() => _subscriptions.Remove(disposable))
                .Subscribe(zero => { Application.LoadLevel("endround"); });
    }

    void Fire(string probe, string password)
    {
        int lenProbe = probe.LengthQu();
        int lenPassword = password.LengthQu();
        // Not and Prefix both count as misses. PrefixAndWord and EndWord mean the probe is a whole
        // word in the small dictionary.
        PrefixState found = _smallDawg.IsPrefix(probe);
        Util.Trace(probe, password + Extensions.Fmt("{0}",
            (found == PrefixState.Not || found == PrefixState.Prefix) ? "No" : "Yes"));

        // Prefix is treated as a miss together with Not.
        switch (found)
        {
            case PrefixState.Not:
            case PrefixState.Prefix:
                // On a miss the darts fly with ok = false and every letter returns to the pad
                // without a refund, so those darts are spent.
                FireDarts(false);
                PadFrom(0, false);
                break;

            case PrefixState.PrefixAndWord:
            case PrefixState.EndWord:
                var score = 0;
                if (probe == password)
                {
                    GameManager.Player.GotPassword = true;
                    scorePlate.ReconfigureToNextRound();
                    // Finding the password without using any hint sets Achievement02 for a
                    // six-letter password and Achievement03 otherwise.
                    if (GameManager.Player.HintUsed < 1)
                    {
                        if (lenPassword == 6)
                        {
                            GameManager.Player.Achievement02 = true;
                            Util.Trace(GameManager.Player.Achievement02, "Ach 02!");
                        }
                        else
                        {
                            GameManager.Player.Achievement03 = true;
                            Util.Trace(GameManager.Player.Achievement03, "Ach 03!");
                        }
                    }
                }

                // ok means it's in the word list and also not previously fired
                if (!GameManager.Player.SeedDerivations[probe])
                {
                    GameManager.Player.SeedDerivations[probe] = true;
                    // The shelf word equals the probe here, because Fire is only called with
                    // shelfWord. A ScrabbleValue of 7 scores 35.
                    score = 5*shelfWord.ScrabbleValue();

                    // A word whose ScrabbleValue is 0 is still marked found, but its letters and
                    // darts stay on the shelf.
                    if (score > 0)
                    {
                        tableau.SetWord(probe);
                        FireDarts(true); // true=ok
                        PadFrom(0, false);
                    }
                }
                else
                {
                    // A word already found flashes for three seconds, and its letters return with
                    // their darts refunded.
                    tableau.SetFlash(probe, flashColor, TimeSpan.FromSeconds(3.0));
                    PadFrom(0, true);
                }

                // do we score?
                if (score > 0)
                {
                    // The score goes to both the game total and the round total.
                    GameManager.Player.GameScore += score;
                    GameManager.Player.RoundScore += score;

                    if (GameManager.Player.GoldenDartsUsed < 1 && (GameManager.Player.RoundScore/_maxScore) >= 0.9)
                    {
                        GameManager.Player.Achievement04 = true;
                        Util.Trace("Ach 04", "Bullseye");
                    }

                    // Gold and hint rewards apply only when the word's length differs from the
                    // password's, so a word of full length earns neither.
                    if (lenProbe != lenPassword)
                    {
                        // gold levers
                        if (GameManager.Player.GoldenDarts < 9999)
                        {
                            // The gain is granted only while the gold stock is below 9999, and the
                            // same number drives the effect.
                            var gain = lenPassword.CalculateGoldDarts(lenProbe);
                            goldFx.AddOne(gain);
                            GameManager.Player.GoldenDarts += gain;
                        }

                        // wild goose lever
                        GameManager.Player.HintAccum += score;
                        // Any excess over the step is dropped when a hint is granted. With a step
                        // of 200, an accumulated 190 plus 35 gives a hint and resets to 0.
                        if (GameManager.Player.HintAccum >= _hintStep && GameManager.Player.Hints < 9999)
                        {
                            GameManager.Player.Hints++;
                            hintFx.AddOne();
                            GameManager.Player.HintAccum = 0;
                        }
                    }
                }
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Fires every object tagged "dart" with the outcome and counts one GoldenDartsUsed per volley
    /// that contains any gold. It then clears the stack, so those darts can no longer be refunded.
    /// </summary>
    void FireDarts(bool ok)
    {
        var darts = GameObject.FindGameObjectsWithTag("dart");
        foreach (var g in darts)
        {
            var s = g.GetComponent<Dart>();
            if (s != null)
                s.FireDart(ok);
        }
        if (_shelfDarts.Contains(DartKind.Gold))
            GameManager.Player.GoldenDartsUsed++;
        _shelfDarts.Clear();
    }

    /// <summary>
    /// Moves a letter from the pad to the first empty shelf slot once a dart is taken. With no
    /// dart, it plays the warning sound and, unless the password is already found, loads endlose
    /// after two seconds.
    /// </summary>
    void ShelfMe(GameObject letter)
    {
        var dart = TakeDart();
        if (dart == DartKind.Nil)
        {
            if (nodartSound != null)
                nodartSound.Play();

            if (GameManager.Player.GotPassword) return;

            _subscriptions.Add(
                UnityRx.UnityTimer(2.Sec())
                    .Subscribe(x => Application.LoadLevel("endlose")));
            return;
        }

        var t = letter.transform.GetChild(0);
        var s = t.GetComponent<LetterMeshScript>();
        var ch = s.Letter;

        shelfWord += ch;

        // Slots fill from the left, which keeps shelfLetters, shelfWord and _shelfDarts in the
        // same order.
        var i = Array.IndexOf(shelfLetters, null);

        shelfLetters[i] = letter;
        var script = letter.transform.GetComponent<LetterScript>();

        script.SetShelf(shelfCells[i], dart);
        script.Rustle();

        // The balloon under this slot shows five times the letter's ScrabbleValue.
        balloons[i].letterScore = (ch.ScrabbleValue())*5;
        script.SetAtPad(false);
    }

    void PadMe(GameObject letter)
    {
        // A letter not on the shelf is ignored. Otherwise it and every letter to its right go
        // back, with their darts.
        var i = Array.IndexOf(shelfLetters, letter);
        if (i < 0)
            return;

        PadFrom(i, true);
    }

    /// <summary>
    /// Clears shelf slots from the right down to index i and sends each letter to the pad. When
    /// returnDarts is set, it refunds their darts first and destroys the dart sprites.
    /// </summary>
    void PadFrom(int i, bool returnDarts)
    {
        if (returnDarts)
            ReturnDartsFrom(i);

        for (var j = shelfLetters.Length-1; j >= i; j--)
        {
            var g = shelfLetters[j];
            if (g != null)
            {
                shelfLetters[j] = null;
                var s = g.GetComponent<LetterScript>();
                s.SetAtPad(true);
                s.Rustle();
                if (returnDarts)
                    s.DartSpriteDestroy();
            }
        }

        // shelfWord is rebuilt from the slots that remain, in order. With "s", "t", "a", "r" on
        // the shelf, PadFrom(2, …) leaves "st".
        shelfWord = string.Empty;
        shelfLetters
            .Where(o => o != null)
            .Select(x => x.transform.GetChild(0).GetComponent<LetterMeshScript>().Letter)
            .Run(s => shelfWord += s);
    }

    void ReturnDartsFrom(int i)
    {
        var goldCount = 0;
        // Pops until the stack depth equals i, so with four darts and i = 1, three are refunded.
        // Green darts go straight to stock, and gold darts are totalled for one effect.
        while (_shelfDarts.Count > i)
        {
            var dk = _shelfDarts.Pop();
            switch (dk)
            {
                case DartKind.Gold:
                    goldCount++;
                    break;

                case DartKind.Green:
                    GameManager.Player.Darts++;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        if (goldCount > 0)
        {
            // reconcile stock returning to shelf
            goldFx.AddOne(goldCount);
            GameManager.Player.GoldenDarts += goldCount;
        }
    }


    /// <summary>
    /// Splits the seed into one piece per slot with DeconstructWordQu and gives letter i the label
    /// and Letter of piece i.
    /// </summary>
    void DeconstructWord() // indexed from left to right
    {
        var pieces = DawgUtil.DeconstructWordQu(seedWord);
        for (var i = 0; i < pieces.Length; i++)
        {
            letters[i].BroadcastMessage("SetLabel", pieces[i]);
            letterScripts[i].Letter = pieces[i];
        }
    }

    void Shuffle()
    {
        // Permutes the pad cells, then sends letter i to padCells[i].
        padCells.ShuffleInPlace();

        for (var i = 0; i < letters.Length; i++)
            letters[i].SendMessage("SetPad", padCells[i]);

        shuffleFx.Play();
    }

    void SetWord()
    {
        // Labels must be set before the shuffle deals the letters onto pad cells.
        DeconstructWord();
        Shuffle();
    }
}
