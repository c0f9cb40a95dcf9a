using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// What a probe is to the word list: Not begins no word, Prefix only begins longer words,
/// PrefixAndWord is a word that begins longer ones, EndWord is a word that begins none.
/// </summary>
public enum PrefixState
{
    Not,
    Prefix,
    PrefixAndWord,
    EndWord
}

/// <summary>
/// A word graph: a trie whose identical suffix subtrees are one shared node.
/// </summary>
public class Dawg
{
    internal class Node
    {
        public bool End;
        public SortedDictionary<char, Node> Next = new SortedDictionary<char, Node>();
    }

    internal readonly Node Root;

    internal Dawg(Node root)
    {
        Root = root;
    }

    public PrefixState IsPrefix(string probe)
    {
        Node node = Root;
        foreach (char c in probe ?? string.Empty)
        {
            if (!node.Next.TryGetValue(c, out node))
                return PrefixState.Not;
        }
        if (node.Next.Count == 0)
            return node.End ? PrefixState.EndWord : PrefixState.Not;
        return node.End ? PrefixState.PrefixAndWord : PrefixState.Prefix;
    }
}

public static class DawgUtil
{
    public static Dawg DawgFromArray(string[] words)
    {
        var root = new Dawg.Node();
        foreach (var word in words)
        {
            var node = root;
            foreach (char c in word)
            {
                Dawg.Node next;
                if (!node.Next.TryGetValue(c, out next))
                {
                    next = new Dawg.Node();
                    node.Next[c] = next;
                }
                node = next;
            }
            node.End = true;
        }
        return new Dawg(Minimize(root, new Dictionary<string, Dawg.Node>(), new Dictionary<Dawg.Node, int>()));
    }

    /// <summary>
    /// Bottom-up: children are replaced by their registered twins first, so a node's signature
    /// (end flag, then each edge with its child's id) names its whole subtree.
    /// </summary>
    static Dawg.Node Minimize(Dawg.Node node, Dictionary<string, Dawg.Node> registry, Dictionary<Dawg.Node, int> ids)
    {
        var sig = new StringBuilder(node.End ? "1" : "0");
        foreach (char c in node.Next.Keys.ToArray())
        {
            var child = Minimize(node.Next[c], registry, ids);
            node.Next[c] = child;
            sig.Append(c).Append(ids[child]).Append(',');
        }
        Dawg.Node twin;
        if (registry.TryGetValue(sig.ToString(), out twin))
            return twin;
        registry[sig.ToString()] = node;
        ids[node] = ids.Count;
        return node;
    }

    /// <summary>
    /// Splits a word into its pieces: "qu" is one piece, any other letter (a lone "q" too) is one.
    /// </summary>
    public static string[] DeconstructWordQu(string word)
    {
        var pieces = new List<string>();
        for (int i = 0; i < word.Length; i++)
        {
            if (word[i] == 'q' && i + 1 < word.Length && word[i + 1] == 'u')
            {
                pieces.Add("qu");
                i++;
            }
            else
            {
                pieces.Add(word[i].ToString());
            }
        }
        return pieces.ToArray();
    }

    public static int LengthQu(this string word)
    {
        return DeconstructWordQu(word).Length;
    }
}
