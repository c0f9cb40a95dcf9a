// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and the script attributes. The life cycle itself is driven by Host (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	/// <summary>
	/// Only the one-type constructor exists here, while Unity's RequireComponent also has
	/// constructors that take two and three component types.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type requiredComponent;
		public RequireComponent(Type requiredComponent) { this.requiredComponent = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public class Object
	{
		static int _nextId;
		int _id = ++_nextId;
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public int GetInstanceID() { return _id; }

		/// <summary>A copy for Instantiate of a plain asset (not a scene object).</summary>
		internal virtual Object Duplicate()
		{
			Object o = (Object)MemberwiseClone();
			o._id = ++_nextId;
			return o;
		}

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		/// <summary>False for null and for a destroyed object, as in Unity.</summary>
		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(b, null)) return !Alive(a);
			if (ReferenceEquals(a, null)) return !Alive(b);
			return false;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		/// <summary>
		/// Equals here is plain reference equality, so a destroyed object's Equals(null) is false,
		/// unlike Unity, where Equals uses the same null-and-destroyed comparison as the ==
		/// operator and gives true.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return _id; }
		public override string ToString() { return string.Format("{0} ({1})", name, GetType().FullName); }

		public static Object Instantiate(Object original) { return Host.Clone(original, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Host.Clone(original, true, position, rotation);
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { Host.QueueDestroy(obj); }

		/// <summary>Keeps the object's root, with all its children, through Application.LoadLevel.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).gameObject;
			if (!ReferenceEquals(go, null)) go.transform.root.gameObject.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, keep, prefab;
		readonly Transform _transform;
		string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
			Host.Register(this);
			Host.Register(_transform);
		}

		public string tag { get { return _tag; } set { _tag = value; } }
		public Transform transform { get { return _transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>The object's own flag; it runs only while its ancestors are active too.</summary>
		public bool active
		{
			get { return activeSelf; }
			set
			{
				if (activeSelf == value) return;
				activeSelf = value;
				Host.RefreshTree(this);
			}
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; !ReferenceEquals(t, null); t = t.parentRef)
					if (!t.go.activeSelf) return false;
				return true;
			}
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (GameObject g in Host.Tree(this)) g.activeSelf = state;
			Host.RefreshTree(this);
		}

		public Component AddComponent(Type componentType) { return Host.AddComponent(this, componentType); }
		public T AddComponent<T>() where T : Component { return (T)Host.AddComponent(this, typeof(T)); }
		public Component AddComponent(string className) { return Host.AddComponent(this, Host.FindType(className)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}

		/// <summary>Components of this object and its descendants, active objects only.</summary>
		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject g in Host.Tree(this))
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
						if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			return found.ToArray();
		}

		public void SendMessage(string methodName) { Host.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, object value) { Host.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Host.Send(this, methodName, null, false, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Host.Send(this, methodName, value, true, options, 0); }
		public void SendMessageUpwards(string methodName) { Host.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 1); }
		public void SendMessageUpwards(string methodName, object value) { Host.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, 1); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Host.Send(this, methodName, null, false, options, 1); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Host.Send(this, methodName, value, true, options, 1); }
		public void BroadcastMessage(string methodName) { Host.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 2); }
		public void BroadcastMessage(string methodName, object parameter) { Host.Send(this, methodName, parameter, true, SendMessageOptions.RequireReceiver, 2); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Host.Send(this, methodName, null, false, options, 2); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Host.Send(this, methodName, parameter, true, options, 2); }

		/// <summary>An active object by name, or by a path of names such as "Pad/Cell_0".</summary>
		public static GameObject Find(string name) { return Host.Find(name); }

		/// <summary>
		/// A tag that nothing uses, or that was never defined, gives an empty array in this stub,
		/// unlike Unity, which throws for a tag not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject g in Host.Objects)
				if (g.tag == tag && g.activeInHierarchy) found.Add(g);
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, enabledCalled;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Renderer renderer { get { return go.renderer; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Camera camera { get { return go.camera; } }
		public Animation animation { get { return go.animation; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public Component[] GetComponentsInChildren(Type t) { return go.GetComponentsInChildren(t); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { go.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { go.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { go.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { go.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { go.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { go.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Host.Refresh(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour { }

	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();

		/// <summary>Re-parents keeping the local values.</summary>
		public Transform parent
		{
			get { return parentRef; }
			set
			{
				for (Transform t = value; !ReferenceEquals(t, null); t = t.parentRef)
					if (ReferenceEquals(t, this)) throw new InvalidOperationException("A transform can't be its own ancestor");
				if (!ReferenceEquals(parentRef, null)) parentRef.children.Remove(this);
				parentRef = value;
				if (!ReferenceEquals(value, null)) value.children.Add(this);
				Host.RefreshTree(go);
			}
		}

		internal Transform root
		{
			get
			{
				Transform t = this;
				while (!ReferenceEquals(t.parentRef, null)) t = t.parentRef;
				return t;
			}
		}

		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>A direct child by name (active or not), or a path of names below this one.</summary>
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.go.name == part) { next = c; break; }
				if (ReferenceEquals(next, null)) return null;
				t = next;
			}
			return t;
		}

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position
		{
			get { return ReferenceEquals(parentRef, null) ? lp : parentRef.localToWorldMatrix.MultiplyPoint3x4(lp); }
			set { lp = ReferenceEquals(parentRef, null) ? value : parentRef.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(parentRef, null) ? lr : parentRef.rotation * lr; }
			set { lr = ReferenceEquals(parentRef, null) ? value : Quaternion.Inverse(parentRef.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls);
				return ReferenceEquals(parentRef, null) ? m : parentRef.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		/// <summary>Moves along this transform's own axes.</summary>
		public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }

		/// <summary>Euler degrees about the local axes.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle) { lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle); }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
	}
}
