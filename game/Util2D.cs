using UnityEngine;

/// <summary>
/// Sprite quads: four vertices each, uvs into the square atlas, tints through vertex colours.
/// </summary>
public static class Util2D
{
    /// <summary>
    /// The quad from firstVertex shows the atlas rect (pixels, y down): vertex 1 is its top left
    /// corner, vertex 2 its bottom right, vertex 0 bottom left and vertex 3 top right.
    /// </summary>
    public static void SetUV(this Mesh mesh, Rect rect, float side = Atlas2.Side, int firstVertex = 0)
    {
        float x0 = rect.x / side;
        float x1 = (rect.x + rect.width) / side;
        float y0 = 1 - rect.y / side;
        float y1 = 1 - (rect.y + rect.height) / side;
        var uv = mesh.uv;
        uv[firstVertex] = new Vector2(x0, y1);
        uv[firstVertex + 1] = new Vector2(x0, y0);
        uv[firstVertex + 2] = new Vector2(x1, y1);
        uv[firstVertex + 3] = new Vector2(x1, y0);
        mesh.uv = uv;
    }

    public static void SetTint(this Mesh mesh, Color color)
    {
        var colors = new Color[mesh.vertexCount];
        for (int i = 0; i < colors.Length; i++)
            colors[i] = color;
        mesh.colors = colors;
    }

    /// <summary>
    /// Tints the quads that start at the given vertices.
    /// </summary>
    public static void SetTint(Mesh mesh, Color color, int[] firstVertices)
    {
        var colors = mesh.colors;
        foreach (var first in firstVertices)
            for (int i = first; i < first + 4; i++)
                colors[i] = color;
        mesh.colors = colors;
    }

    public static Color Alpha(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    public static Vector3 SetX(Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }

    /// <summary>
    /// Takes x and y from xy and keeps z.
    /// </summary>
    public static Vector3 SetXY(Vector3 v, Vector3 xy)
    {
        return new Vector3(xy.x, xy.y, v.z);
    }
}
