using UnityEngine;

/// <summary>
/// The game's numbers: darts to start with, bonuses, gold darts and letter values.
/// </summary>
public static class Rules
{
    /// <summary>Darts of a new game; they must last the whole game, topped up by gold darts.</summary>
    public const int StartingDarts = 200;

    /// <summary>Score gib colours, one per balloon sprite o/balloon-0..4.</summary>
    public static readonly Color[] GibColors =
    {
        new Color(0.95f, 0.2f, 0.2f, 1f),
        new Color(0.25f, 0.5f, 1f, 1f),
        new Color(0.3f, 0.85f, 0.3f, 1f),
        new Color(1f, 0.85f, 0.2f, 1f),
        new Color(0.75f, 0.35f, 0.95f, 1f)
    };

    //                                a  b  c  d  e  f  g  h  i  j  k  l  m  n  o  p   q  r  s  t  u  v  w  x  y   z
    static readonly int[] Values = { 1, 3, 3, 2, 1, 4, 2, 4, 1, 8, 5, 1, 3, 1, 1, 3, 10, 1, 1, 1, 1, 4, 4, 8, 4, 10 };

    /// <summary>A tenth of the round's maximum score, in whole fives.</summary>
    public static int CalculatePasswordBonus(int maxScore)
    {
        return maxScore / 50 * 5;
    }

    /// <summary>
    /// Gold darts for a found word: none for 3 pieces, 2 per piece over 3, and 1 more for a word
    /// one piece short of the password. A 6-letter password: 4 gives 2, 5 gives 5; a 7-letter
    /// one: 4 gives 2, 5 gives 4, 6 gives 7. The password itself gives none.
    /// </summary>
    public static int CalculateGoldDarts(this int lenPassword, int lenProbe)
    {
        if (lenProbe <= 3 || lenProbe >= lenPassword)
            return 0;
        return 2 * (lenProbe - 3) + (lenProbe == lenPassword - 1 ? 1 : 0);
    }

    /// <summary>Scrabble's letter values summed over a word or a piece; "qu" counts as Q.</summary>
    public static int ScrabbleValue(this string word)
    {
        int sum = 0;
        foreach (var piece in DawgUtil.DeconstructWordQu(word ?? string.Empty))
        {
            char c = piece[0];
            if (c >= 'a' && c <= 'z')
                sum += Values[c - 'a'];
        }
        return sum;
    }
}
