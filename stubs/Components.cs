// Stand-in for the Unity engine: meshes, renderers, simple physics, camera, and plain audio,
// particle and animation components that only keep what they are given.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		Color[] _colors = new Color[0];
		int[] _triangles = new int[0];
		Bounds _bounds;
		internal MeshFilter owner;

		/// <summary>Array properties hand out copies and take copies, as in Unity.</summary>
		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set
			{
				_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public Vector2[] uv
		{
			get { return (Vector2[])_uv.Clone(); }
			set { if (Fits(value, "uv")) _uv = (Vector2[])value.Clone(); }
		}

		public Color[] colors
		{
			get { return (Color[])_colors.Clone(); }
			set { if (Fits(value, "colors")) _colors = (Color[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])_triangles.Clone(); }
			set { _triangles = value == null ? new int[0] : (int[])value.Clone(); }
		}

		public int vertexCount { get { return _vertices.Length; } }
		public int subMeshCount { get { return 1; } }
		public Bounds bounds { get { return _bounds; } set { _bounds = value; } }

		/// <summary>
		/// The submesh argument is ignored and the whole triangle list comes back, whereas Unity
		/// returns only that submesh's triangles.
		/// </summary>
		public int[] GetTriangles(int submesh) { return triangles; }

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0)
			{
				_bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(_vertices[0], Vector3.zero);
			foreach (Vector3 v in _vertices) b.Encapsulate(v);
			_bounds = b;
		}

		bool Fits(Array a, string what)
		{
			if (a != null && (a.Length == 0 || a.Length == _vertices.Length)) return true;
			Debug.LogError(string.Format("Mesh.{0} is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.", what));
			return false;
		}

		internal override Object Duplicate()
		{
			Mesh m = (Mesh)base.Duplicate();
			m._vertices = vertices;
			m._uv = uv;
			m._colors = colors;
			m._triangles = triangles;
			m.owner = null;
			return m;
		}
	}

	public class MeshFilter : Component
	{
		Mesh _mesh;

		public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; } }

		/// <summary>The first read replaces the shared mesh with this object's own copy, as in Unity.</summary>
		public Mesh mesh
		{
			get
			{
				if (ReferenceEquals(_mesh, null)) _mesh = new Mesh();
				else if (!ReferenceEquals(_mesh.owner, this))
				{
					Mesh copy = (Mesh)_mesh.Duplicate();
					copy.name = _mesh.name + " Instance";
					_mesh = copy;
				}
				_mesh.owner = this;
				return _mesh;
			}
			set
			{
				_mesh = value;
				if (!ReferenceEquals(value, null)) value.owner = this;
			}
		}
	}

	public class Material : Object
	{
		/// <summary>What a new renderer draws with until it is given materials.</summary>
		internal static readonly Material Default = new Material();

		static Material() { Default.name = "Default-Diffuse"; }
	}

	public class Renderer : Component
	{
		bool _enabled = true;
		Material[] _materials = new Material[] { Material.Default };

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		public Material material
		{
			// Unity's Renderer.material gives the renderer its own copy of the first material on
			// first read. This stub returns the shared one, so changes to it reach every renderer
			// that holds it.
			get { return _materials.Length == 0 ? null : _materials[0]; }
			set
			{
				Material[] m = _materials.Length == 0 ? new Material[1] : (Material[])_materials.Clone();
				m[0] = value;
				_materials = m;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])_materials.Clone(); }
			set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>The world box of the object's mesh; for a TextMesh, about 8 units a character wide
		/// and 16 a line high.</summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				if (!ReferenceEquals(mf, null) && !ReferenceEquals(mf.sharedMesh, null))
					return Bounds.Transformed(mf.sharedMesh.bounds, transform.localToWorldMatrix);
				TextMesh tm = GetComponent<TextMesh>();
				if (!ReferenceEquals(tm, null))
				{
					string[] lines = (tm.text ?? "").Split('\n');
					int w = 0;
					foreach (string l in lines) w = Math.Max(w, l.Length);
					Bounds local = new Bounds(new Vector3(w * 4, -lines.Length * 8, 0), new Vector3(w * 8, lines.Length * 16, 0));
					return Bounds.Transformed(local, transform.localToWorldMatrix);
				}
				return new Bounds(transform.position, Vector3.zero);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
	}

	public static class Physics
	{
		/// <summary>
		/// Unity's default is (0, -9.81, 0), and this one is a hundred times that.
		/// </summary>
		static Vector3 _gravity = new Vector3(0, -981, 0);

		/// <summary>In the game's units (pixels), so a falling body visibly falls.</summary>
		public static Vector3 gravity { get { return _gravity; } set { _gravity = value; } }

		internal static void Step() { Host.StepPhysics(Time.fixedDeltaTime); }
	}

	/// <summary>Moves its object by velocity each fixed step; mass 1, torque ignored.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public Vector3 centerOfMass;
		public float mass = 1;

		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			velocity += force * (Time.fixedDeltaTime / mass);
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;

		/// <summary>World axis-aligned box.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	/// <summary>Until center or size is set, the box fits the object's mesh, as Unity fits a box
	/// collider added to a mesh.</summary>
	public class BoxCollider : Collider
	{
		Vector3 _center, _size = Vector3.one;
		bool _set;

		public Vector3 center { get { return Fit().center; } set { _size = size; _center = value; _set = true; } }
		public Vector3 size { get { return Fit().size; } set { _center = center; _size = value; _set = true; } }

		Bounds Fit()
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			if (!_set && !ReferenceEquals(mf, null) && !ReferenceEquals(mf.sharedMesh, null) && mf.sharedMesh.vertexCount > 0)
				return mf.sharedMesh.bounds;
			return new Bounds(_center, _size);
		}

		public override Bounds bounds { get { return Bounds.Transformed(Fit(), transform.localToWorldMatrix); } }
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		public Matrix4x4 projectionMatrix = Matrix4x4.identity;

		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		/// <summary>The first active camera tagged "MainCamera", else the first active camera.</summary>
		public static Camera main
		{
			get
			{
				Camera any = null;
				foreach (GameObject g in Host.Objects)
				{
					Camera c = g.GetComponent<Camera>();
					if (ReferenceEquals(c, null) || !c.enabled || !g.activeInHierarchy) continue;
					if (g.tag == "MainCamera") return c;
					if (ReferenceEquals(any, null)) any = c;
				}
				// Unity's Camera.main gives null when no enabled camera is tagged MainCamera. This
				// stub falls back to the first enabled, active camera instead.
				return any;
			}
		}
	}

	/// <summary>Plays nothing.</summary>
	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public float pitch = 1;
		public void Play() { }
	}

	public class AudioListener : Behaviour
	{
		static float _volume = 1;

		public static float volume { get { return _volume; } set { _volume = value; } }
	}

	/// <summary>Emits nothing.</summary>
	public class ParticleEmitter : Component
	{
		public void Emit() { }
	}

	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[0];
	}

	/// <summary>Animates nothing.</summary>
	public class Animation : Behaviour
	{
		public void CrossFade(string animation) { }
	}

	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];

		public string text
		{
			get
			{
				string s = System.Text.Encoding.UTF8.GetString(data);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public byte[] bytes { get { return (byte[])data.Clone(); } }
	}

	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name) { }
	}
}
