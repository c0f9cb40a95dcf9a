/*
 * Holds a profile's settings, records and game in progress, and orders profiles by SaveTime.
 * NewGame and NextRound step through 12 levels of 5 rounds, and both end in NewRound. NewRound
 * draws a seed word and maps every word spelt from its pieces to false. Seeds loads the word list
 * once and fills _words and _counts, which Derivations reads, so Derivations only works after
 * Seeds has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A saved profile and its game in progress. Profiles order by SaveTime, oldest first.
/// </summary>
public class PlayerState : IComparable<PlayerState>, IComparable
{
    public const int Levels = 12;
    public const int RoundsPerLevel = 5;
    const int ShortNameLength = 12;

    // The word list, each word's piece counts (a-z, then "qu") and the seeds, loaded once.
    static string[] _words;
    static int[][] _counts;
    static string[] _seeds;

    public string Nickname { get; set; }
    public int SaveIndex { get; set; }
    public DateTimeOffset SaveTime { get; set; }
    public bool Mute { get; set; }

    public double BestGameScore { get; set; }
    public int Achievement01 { get; set; }
    public bool Achievement02 { get; set; }
    public bool Achievement03 { get; set; }
    public bool Achievement04 { get; set; }
    public bool Achievement05 { get; set; }

    public int Level { get; set; }
    public int Round { get; set; }
    public double GameScore { get; set; }
    public double Darts { get; set; }
    public double GoldenDarts { get; set; }
    public int GoldenDartsUsed { get; set; }
    public double Hints { get; set; }
    public double HintAccum { get; set; }

    public string Seed { get; set; }
    public Dictionary<string, bool> SeedDerivations { get; set; }
    public bool[] PassParts { get; set; }
    public bool GotPassword { get; set; }
    public int HintUsed { get; set; }
    public double RoundScore { get; set; }
    public int MaxRoundScore { get; set; }
    public bool GridWasShowed { get; set; }

    public PlayerState()
    {
        NewGame();
    }

    public string ShortName
    {
        get
        {
            var name = Nickname ?? string.Empty;
            // A 15-character nickname shows as its first 12, and a null one shows as empty.
            return name.Length > ShortNameLength ? name.Substring(0, ShortNameLength) : name;
        }
    }

    public int CurrentLevel()
    {
        // Level and Round count from 1, so these give 0-based indexes: level 1, round 5 gives 0
        // and 4.
        return Level - 1;
    }

    public int CurrentRound()
    {
        return Round - 1;
    }

    public bool IsNext()
    {
        // False only when Level is at least 12 and Round at least 5, which in play is level 12,
        // round 5.
        return Level < Levels || Round < RoundsPerLevel;
    }

    public void NewGame()
    {
        Level = 1;
        Round = 1;
        GameScore = 0;
        Darts = Rules.StartingDarts;
        GoldenDarts = 0;
        GoldenDartsUsed = 0;
        Hints = 0;
        HintAccum = 0;
        NewRound();
    }

    public void NextRound()
    {
        // Round 5 rolls over to round 1 of the next level, so level 3, round 5 becomes level 4,
        // round 1.
        if (++Round > RoundsPerLevel)
        {
            Round = 1;
            Level++;
        }
        NewRound();
    }

    void NewRound()
    {
        var seeds = Seeds();
        var seed = string.Empty;
        // With no seeds, the round gets an empty seed, no words and no pass parts.
        if (seeds.Length > 0)
        {
            // A second draw avoids playing the same seed twice in a row.
            for (int i = 0; i < 2 && (seed.Length == 0 || seed == Seed); i++)
                seed = seeds[UnityEngine.Random.Range(0, seeds.Length)];
        }
        Seed = seed;
        SeedDerivations = Derivations(seed).ToDictionary(w => w, w => false);
        PassParts = new bool[seed.LengthQu()];
        GotPassword = false;
        HintUsed = 0;
        RoundScore = 0;
        MaxRoundScore = 0;
        GridWasShowed = false;
    }

    /// <summary>The round's words by length in pieces, then alphabet, as the grid shows them.</summary>
    public IEnumerable<string> GetSortedDerivations()
    {
        return SeedDerivations.Keys
            .OrderBy(w => w.LengthQu())
            .ThenBy(w => w, StringComparer.Ordinal);
    }

    public int CompareTo(PlayerState other)
    {
        // A null other counts as smaller, so nulls sort first and earlier saves come before later
        // ones.
        return other == null ? 1 : SaveTime.CompareTo(other.SaveTime);
    }

    public int CompareTo(object obj)
    {
        return CompareTo(obj as PlayerState);
    }

    static int[] Count(string word)
    {
        // A "qu" piece counts in slot 26, and any other piece goes in the slot of its letter, so
        // 'b' goes in slot 1.
        var counts = new int[27];
        foreach (var piece in DawgUtil.DeconstructWordQu(word))
            counts[piece == "qu" ? 26 : piece[0] - 'a']++;
        return counts;
    }

    /// <summary>Every listed word spelt from the seed's pieces, the seed included.</summary>
    static IEnumerable<string> Derivations(string seed)
    {
        if (seed.Length == 0)
            return new string[0];
        var have = Count(seed);
        return Enumerable.Range(0, _words.Length)
            .Where(i => _counts[i].Select((n, k) => n <= have[k]).All(b => b))
            .Select(i => _words[i]);
    }

    /// <summary>
    /// Seeds are the listed words of 6 or 7 pieces whose other words fit the grid: 50 at most,
    /// none over 6 pieces.
    /// </summary>
    static string[] Seeds()
    {
        // After the first call the result is cached, even when it is empty. A missing asset only
        // logs a warning, leaving every list empty.
        if (_seeds != null)
            return _seeds;
        var asset = Resources.Load("words") as TextAsset;
        if (asset == null)
            Debug.LogWarning("PlayerState: no word list (Resources/words)");
        // Lines are trimmed and lowercased. A line with any character outside a to z, such as a
        // digit or an apostrophe, is dropped, and repeats are kept once.
        _words = (asset == null ? string.Empty : asset.text)
            .Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(w => w.Trim().ToLowerInvariant())
            .Where(w => w.Length > 0 && w.All(c => c >= 'a' && c <= 'z'))
            .Distinct()
            .ToArray();
        _counts = _words.Select(Count).ToArray();
        _seeds = _words.Where(w =>
        {
            int n = w.LengthQu();
            if (n != 6 && n != 7)
                return false;
            var others = Derivations(w).Where(d => d != w).ToArray();
            // A 7-piece word that also spells another 7-piece word is dropped, because that word
            // exceeds 6 pieces.
            return others.Length <= 50 && others.All(d => d.LengthQu() <= 6);
        }).ToArray();
        return _seeds;
    }
}
