// The rules that play rests on.
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void DawgTellsWhatAProbeIsToTheWords()
    {
        var dawg = DawgUtil.DawgFromArray(new[] { "cat", "cats", "dog", "dot" });
        // "ct" leaves the word graph and "catsup" runs past the end of "cats", so both are Not.
        Assert.Equal(PrefixState.Not, dawg.IsPrefix("ct"));
        Assert.Equal(PrefixState.Not, dawg.IsPrefix("catsup"));
        Assert.Equal(PrefixState.Prefix, dawg.IsPrefix("ca"));
        // PrefixAndWord marks a word that longer words extend; EndWord marks a word nothing
        // extends.
        Assert.Equal(PrefixState.PrefixAndWord, dawg.IsPrefix("cat"));
        Assert.Equal(PrefixState.EndWord, dawg.IsPrefix("cats"));
        Assert.Equal(PrefixState.EndWord, dawg.IsPrefix("dot"));
    }

    [Fact]
    public void QuIsOnePiece()
    {
        Assert.Equal(new[] { "qu", "i", "e", "t" }, DawgUtil.DeconstructWordQu("quiet"));
        // "q" is a piece on its own only when no "u" follows it.
        Assert.Equal(new[] { "q", "a", "t" }, DawgUtil.DeconstructWordQu("qat"));
        Assert.Equal(4, "quiet".LengthQu());
        // qu is worth 10 and i, e and t are worth 1 each, giving 13.
        Assert.Equal(13, "quiet".ScrabbleValue());
    }

    [Fact]
    public void EveryRoundsWordsFitTheGridUpToTheLastRound()
    {
        var player = new PlayerState();
        // Walks every round from a fresh player until IsNext is false, checking each deal.
        for (int round = 1; ; round++)
        {
            var seed = DawgUtil.DeconstructWordQu(player.Seed);
            Assert.InRange(seed.Length, 6, 7);
            Assert.Equal(seed.Length, player.PassParts.Length);
            var words = player.GetSortedDerivations().ToArray();
            Assert.Contains(player.Seed, words);
            // A freshly dealt round has no word found yet.
            Assert.All(player.SeedDerivations.Values, found => Assert.False(found));
            var others = words.Where(w => w != player.Seed).ToArray();
            Assert.InRange(others.Length, 1, 50);
            foreach (var word in others)
            {
                var pieces = DawgUtil.DeconstructWordQu(word);
                Assert.InRange(pieces.Length, 3, 6);
                // Each piece of a word is used no more often than the seed holds it; for example,
                // a word with two "e" needs two "e" in the seed.
                Assert.All(pieces.GroupBy(p => p), g => Assert.True(seed.Count(p => p == g.Key) >= g.Count()));
            }
            Assert.Equal(others.OrderBy(w => w.LengthQu()).ThenBy(w => w, System.StringComparer.Ordinal), others);
            if (!player.IsNext())
            {
                // Twelve levels of five rounds make 60 rounds; CurrentLevel and CurrentRound are
                // zero-based, so the last round is 11 and 4.
                Assert.Equal(60, round);
                Assert.Equal(11, player.CurrentLevel());
                Assert.Equal(4, player.CurrentRound());
                return;
            }
            player.NextRound();
        }
    }

    [Fact]
    public void NewGameKeepsTheProfileAndRestartsTheGame()
    {
        var player = new PlayerState { Nickname = "ann", BestGameScore = 900, Achievement02 = true, Mute = true };
        player.NextRound();
        player.GameScore = 300;
        player.GoldenDarts = 4;
        player.Darts = 3;
        // NewGame keeps the profile fields (name, best score, achievement, mute) and resets the
        // game fields set above.
        player.NewGame();
        Assert.Equal("ann", player.Nickname);
        Assert.Equal(900, player.BestGameScore);
        Assert.True(player.Achievement02 && player.Mute);
        Assert.Equal(0, player.GameScore);
        Assert.Equal(0, player.GoldenDarts);
        Assert.Equal(Rules.StartingDarts, player.Darts);
        Assert.Equal(0, player.CurrentLevel() + player.CurrentRound());
    }

    [Fact]
    public void BonusesAndGoldDartsGrowWithTheWords()
    {
        // An 800-point round gives an 80-point password bonus.
        Assert.Equal(80, Rules.CalculatePasswordBonus(800));
        // With 7 as the receiver, 3 and 7 give no gold darts, 4 gives some, and 6 gives more than
        // 5.
        Assert.Equal(0, 7.CalculateGoldDarts(3));
        Assert.True(7.CalculateGoldDarts(4) > 0);
        Assert.True(7.CalculateGoldDarts(6) > 7.CalculateGoldDarts(5));
        Assert.Equal(0, 7.CalculateGoldDarts(7));
        // Piece points are five times their Scrabble value: e 1, d 2, b 3, f 4, k 5, x 8, qu 10.
        Assert.Equal(new[] { 5, 10, 15, 20, 25, 40, 50 },
            new[] { "e", "d", "b", "f", "k", "x", "qu" }.Select(p => 5 * p.ScrabbleValue()));
    }

    [Fact]
    public void EachSlotSavesInTurnUnderItsTwoKeys()
    {
        // Slot 2 saves under keys "4" and "5", and FlipOdd switches between the two.
        Assert.Equal(new[] { "4", "5" }, new[] { 2.EvenKey(), 2.OddKey() });
        Assert.Equal(5, 4.FlipOdd());
        Assert.Equal(4, 5.FlipOdd());

        // Points PlayerPrefs at a fresh GameProcess's Prefs store.
        PlayerPrefs.Path = new GameProcess().Prefs;
        var player = new PlayerState { Nickname = "ann", SaveIndex = 4 };
        // With SaveIndex 4, the first save lands under "5" and the next under "4", so each save
        // overwrites the older copy.
        player.SavePlayer();
        var first = SaveState<PlayerState>.LoadState("5");
        player.GameScore = 7;
        player.SavePlayer();
        var second = SaveState<PlayerState>.LoadState("4");
        // The comparison ranks the later save higher, which is how loading picks the newer copy.
        Assert.Equal(second, new[] { first, second }.Max());
        Assert.Equal(7, second.GameScore);
        Assert.Equal(player.Seed, second.Seed);
        Assert.Equal(player.SeedDerivations, second.SeedDerivations);

        PlayerPrefs.SetString("6", "not a profile");
        // A value that isn't a saved profile loads as null, as does a deleted key.
        Assert.Null(SaveState<PlayerState>.LoadState("6"));
        SaveState<PlayerState>.DeleteState("4");
        Assert.Null(SaveState<PlayerState>.LoadState("4"));
    }
}
