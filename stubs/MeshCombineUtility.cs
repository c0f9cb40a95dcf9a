// Stand-in for the Unity engine's Standard Assets script MeshCombineUtility, which can't be had
// here: a small replacement that merges mesh instances into one new mesh, as CombineChildren
// calls it.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>Vertices through each instance's matrix, uvs and colours (white where a mesh has
	/// none), and the chosen submesh's triangles offset to the merged vertices. Strips are not made.</summary>
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<Color> colors = new List<Color>();
		List<int> triangles = new List<int>();
		bool anyColors = false;
		foreach (MeshInstance ci in combines)
			if (ci.mesh != null && ci.mesh.colors.Length > 0) anyColors = true;

		foreach (MeshInstance ci in combines)
		{
			if (ci.mesh == null) continue;
			int offset = vertices.Count;
			Vector3[] v = ci.mesh.vertices;
			Vector2[] uv = ci.mesh.uv;
			Color[] c = ci.mesh.colors;
			for (int i = 0; i < v.Length; i++)
			{
				vertices.Add(ci.transform.MultiplyPoint(v[i]));
				uvs.Add(i < uv.Length ? uv[i] : Vector2.zero);
				colors.Add(i < c.Length ? c[i] : Color.white);
			}
			foreach (int t in ci.mesh.GetTriangles(ci.subMeshIndex)) triangles.Add(t + offset);
		}

		Mesh mesh = new Mesh();
		mesh.name = "Combined Mesh";
		mesh.vertices = vertices.ToArray();
		mesh.uv = uvs.ToArray();
		if (anyColors) mesh.colors = colors.ToArray();
		mesh.triangles = triangles.ToArray();
		return mesh;
	}
}
