// The screen as text: the GUI drawn, the visible texts, and each visible mesh as the atlas sprites it shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class ScreenText
{
    static Dictionary<string, string> _byRect;

    public class Glyph
    {
        public string Name, Sprite, Letter;
        public float X, Y, W;
    }

    /// <summary>
    /// One line per element: "window" (with its contents) or "gui" (drawn outside a window), "text
    /// NAME", "sprite NAME" (the quads of the objects so named, left to right) and "words NAME" (letter
    /// sprites joined into words, a line per row; the loose letter tiles make the rows Pad and Shelf).
    /// </summary>
    public static string Print()
    {
        var sb = new StringBuilder();
        PrintGui(sb);
        var glyphs = new List<Glyph>();
        var words = new StringBuilder();
        foreach (var go in Host.Objects.ToArray())
        {
            if (!go.activeInHierarchy) continue;
            var text = go.GetComponent<TextMesh>();
            if (text != null && text.text.NotNullOrEmpty() && (go.renderer == null || go.renderer.enabled) && OnScreen(go.transform.position))
                sb.AppendFormat("text {0}: {1}\n", go.name, string.Join(" / ",
                    text.text.Split('\n').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray()));
            var filter = go.GetComponent<MeshFilter>();
            if (filter == null || go.renderer == null || !go.renderer.enabled || filter.sharedMesh == null) continue;
            var quads = Glyphs(go.transform, filter.sharedMesh);
            var letters = quads.Where(g => g.Letter != null).ToList();
            if (quads.Count > 1 && letters.Count > 0)
                foreach (var row in Rows(letters)) words.AppendFormat("words {0}: {1}\n", go.name, row.Value);
            else glyphs.AddRange(letters);
            glyphs.AddRange(quads.Where(g => g.Letter == null));
        }
        foreach (var group in glyphs.Where(g => g.Letter == null).GroupBy(g => g.Name))
            sb.AppendFormat("sprite {0}: {1}\n", group.Key, string.Join(" ", group.OrderBy(g => g.X).Select(g => g.Sprite).ToArray()));
        foreach (var row in Rows(glyphs.Where(g => g.Letter != null).ToList()))
            sb.AppendFormat("words {0}: {1}\n", RowName(row.Key), row.Value);
        return sb.Append(words).ToString();
    }

    /// <summary>Within the 800 x 600 screen, whose centre the camera (Camera2D: a unit a pixel) looks at.</summary>
    static bool OnScreen(Vector3 p)
    {
        var o = Camera.main != null ? Camera.main.transform.position : Vector3.zero;
        return Math.Abs(p.x - o.x) <= Screen.width / 2f && Math.Abs(p.y - o.y) <= Screen.height / 2f;
    }

    static void PrintGui(StringBuilder sb)
    {
        var line = new StringBuilder();
        foreach (var item in Host.Drawn)
        {
            string s;
            switch (item.Kind)
            {
                case "window":
                    if (line.Length > 0) sb.Append(line).Append('\n');
                    line.Length = 0;
                    line.AppendFormat("window \"{0}\":", item.Text);
                    continue;
                case "field": s = "field \"{0}\"".Fmt(item.Value); break;
                case "slider": s = "slider " + item.Value; break;
                case "toggle": s = "toggle \"{0}\" {1}".Fmt(item.Text, item.Value); break;
                default: s = "{0} \"{1}\"".Fmt(item.Kind, item.Text); break;
            }
            line.Append(line.Length == 0 ? "gui:" : line[line.Length - 1] == ':' ? "" : " |").Append(' ').Append(s);
        }
        if (line.Length > 0) sb.Append(line).Append('\n');
    }

    /// <summary>The atlas sprite that a quad's uvs show (vertex 1 top left, vertex 2 bottom right), or null.</summary>
    public static string SpriteAt(Mesh mesh, int quad)
    {
        if (_byRect == null)
        {
            _byRect = new Dictionary<string, string>();
            foreach (var kv in Atlas2.Rects)
                _byRect[RectKey(kv.Value.x, kv.Value.y, kv.Value.width, kv.Value.height)] = kv.Key;
        }
        var uv = mesh.uv;
        if (uv.Length < 4 * quad + 4) return null;
        Vector2 a = uv[4 * quad + 1], b = uv[4 * quad + 2];
        float x = a.x * 1024, y = (1 - a.y) * 1024;
        string name;
        return _byRect.TryGetValue(RectKey(x, y, b.x * 1024 - x, (1 - b.y) * 1024 - y), out name) ? name : null;
    }

    static string RectKey(float x, float y, float w, float h)
    {
        return "{0},{1},{2},{3}".Fmt(Mathf.RoundToInt(x), Mathf.RoundToInt(y), Mathf.RoundToInt(w), Mathf.RoundToInt(h));
    }

    /// <summary>The quads shown: on screen, not "$empty" nor unknown nor fully transparent nor a "0" filler.</summary>
    static List<Glyph> Glyphs(Transform t, Mesh mesh)
    {
        var result = new List<Glyph>();
        var v = mesh.vertices;
        var colors = mesh.colors;
        for (int q = 0; 4 * q + 3 < v.Length; q++)
        {
            var sprite = SpriteAt(mesh, q);
            if (sprite == null || sprite == "$empty") continue;
            if (colors.Length == v.Length && Enumerable.Range(4 * q, 4).All(i => colors[i].a < 0.01f)) continue;
            var parts = sprite.Split('/');
            var letter = parts[0] == "big" || parts[0] == "med" || parts[0] == "sm" ? parts[1] : null;
            var c = t.TransformPoint((v[4 * q] + v[4 * q + 3]) / 2);
            if (letter == "0" || !OnScreen(c)) continue;
            result.Add(new Glyph { Name = t.name, Sprite = sprite, Letter = letter, X = c.x, Y = c.y, W = v[4 * q + 3].x - v[4 * q].x });
        }
        return result;
    }

    /// <summary>Rows top to bottom (with their y), letters left to right, a space where a gap is over half a letter.</summary>
    static List<KeyValuePair<float, string>> Rows(List<Glyph> glyphs)
    {
        var rows = new List<KeyValuePair<float, string>>();
        foreach (var row in glyphs.GroupBy(g => Mathf.RoundToInt(g.Y / 4)).OrderByDescending(r => r.Key))
        {
            var sb = new StringBuilder();
            Glyph last = null;
            foreach (var g in row.OrderBy(g => g.X))
            {
                if (last != null && g.X - last.X > 1.5f * g.W) sb.Append(' ');
                sb.Append(g.Letter);
                last = g;
            }
            rows.Add(new KeyValuePair<float, string>(row.First().Y, sb.ToString()));
        }
        return rows;
    }

    /// <summary>Pad or Shelf, whichever is nearer in y to a row of loose letter tiles.</summary>
    static string RowName(float y)
    {
        return new[] { "Pad", "Shelf" }.Select(n => GameObject.Find(n)).Where(g => g != null)
            .OrderBy(g => Math.Abs(g.transform.position.y - y)).Select(g => g.name).FirstOrDefault() ?? "letters";
    }
}
