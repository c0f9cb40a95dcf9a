// Stand-in for the Unity engine: Host is this stand-in's own API (not Unity's). It keeps the scene,
// steps frames, calls the scripts' life-cycle methods by reflection as Unity does, and lets a
// console host or a test click objects, press keys and GUI buttons, and read what OnGUI drew.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>One thing that GUI drew in an OnGUI pass.</summary>
	public class GuiItem
	{
		public string Kind;
		public string Text;
		public string Value;

		public override string ToString() { return string.Format("{0} {1} {2}", Kind, Text, Value); }
	}

	public static class Host
	{
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Component> _components = new List<Component>();
		static readonly List<Object> _toDestroy = new List<Object>();
		static readonly Dictionary<string, MethodInfo[]> _methods = new Dictionary<string, MethodInfo[]>();
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
		static HashSet<long> _touching = new HashSet<long>();
		static readonly List<string> _log = new List<string>();
		static List<GuiItem> _drawn = new List<GuiItem>();
		static string _pendingLevel;
		static bool _building;

		internal static readonly Queue<KeyCode> keys = new Queue<KeyCode>();
		internal static List<GuiItem> drawing = new List<GuiItem>();
		internal static string pendingButton, typed;
		internal static bool lastPressFound;

		/// <summary>Silence the console output of Debug.Log and friends (Log still keeps them).</summary>
		public static bool Quiet;

		/// <summary>Every Debug.Log/LogWarning/LogError/ExternalCall/ExternalEval line.</summary>
		public static List<string> Log { get { return _log; } }

		/// <summary>What the last complete OnGUI pass drew, in order.</summary>
		public static List<GuiItem> Drawn { get { return _drawn; } }

		/// <summary>Whether the last PressButton matched a drawn button.</summary>
		public static bool LastPressFound { get { return lastPressFound; } }

		/// <summary>Live scene objects, active or not, prefabs excluded, in creation order.</summary>
		public static IEnumerable<GameObject> Objects
		{
			get
			{
				List<GameObject> live = new List<GameObject>();
				foreach (GameObject g in _objects)
					if (IsLive(g)) live.Add(g);
				return live;
			}
		}

		/// <summary>Application.LoadLevel(name) runs build; the life-cycle calls of components added
		/// during build wait until it returns.</summary>
		public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

		/// <summary>Reset, then load the scene at once and run one frame.</summary>
		public static void Start(string scene)
		{
			Reset();
			LoadNow(scene);
			Frame();
		}

		/// <summary>Destroys every object without calling scripts, clears pending input and recorded GUI
		/// and sets Time back to 0. Registered scenes and PlayerPrefs.Path stay.</summary>
		public static void Reset()
		{
			foreach (GameObject g in _objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			_objects.Clear();
			_components.Clear();
			_toDestroy.Clear();
			_touching.Clear();
			keys.Clear();
			_pendingLevel = null;
			_building = false;
			pendingButton = typed = null;
			lastPressFound = false;
			_drawn = new List<GuiItem>();
			drawing = new List<GuiItem>();
			Event.current = null;
			GUI.enabled = true;
			GUI.color = Color.white;
			Time.Reset();
			Application.loadedLevelName = "";
		}

		/// <summary>One frame: FixedUpdate and physics, Update, LateUpdate, OnPreCull, OnGUI, then the
		/// end-of-frame destroys and level load.</summary>
		public static void Frame()
		{
			Time.Advance();
			foreach (Component c in _components.ToArray())
				if (Runs(c) && !c.started)
				{
					c.started = true;
					Call(c, "Start");
				}
			// FixedUpdate runs exactly once in every frame here, whereas Unity runs it zero or
			// more times per frame depending on how much time has passed.
			Phase("FixedUpdate");
			Physics.Step();
			Phase("Update");
			Phase("LateUpdate");
			foreach (Component cam in _components.ToArray())
				if (cam is Camera && ((Camera)cam).enabled && Object.Alive(cam) && cam.go.activeInHierarchy && IsLive(cam.go))
					foreach (Component c in cam.go.components.ToArray())
						if (Runs(c) && c.started) Call(c, "OnPreCull");
			GuiPass();
			FlushDestroys();
			if (_pendingLevel != null)
			{
				string level = _pendingLevel;
				_pendingLevel = null;
				LoadNow(level);
			}
		}

		/// <summary>Quits as the engine does: OnApplicationQuit to the running scripts, then every object
		/// is destroyed, so each script's OnDisable and OnDestroy run.</summary>
		public static void Quit()
		{
			foreach (Component c in _components.ToArray())
				if (c.started && Runs(c)) Call(c, "OnApplicationQuit");
			DestroyRoots(false);
		}

		/// <summary>Frames until that much game time has passed (at least one).</summary>
		public static void Step(float seconds)
		{
			int n = Math.Max(1, (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1e-3));
			for (int i = 0; i < n; i++) Frame();
		}

		/// <summary>OnMouseEnter, OnMouseDown, OnMouseUp, OnMouseExit on the active object found as
		/// GameObject.Find does; false when there is none.</summary>
		public static bool Click(string nameOrPath)
		{
			// No collider or raycast is needed and all four messages arrive in one call, unlike
			// Unity, which sends them only to colliders under the pointer and over several frames
			// as the mouse moves and its button goes down and up.
			GameObject g = Find(nameOrPath);
			if (ReferenceEquals(g, null)) return false;
			foreach (string m in new string[] { "OnMouseEnter", "OnMouseDown", "OnMouseUp", "OnMouseExit" })
				Send(g, m, null, false, SendMessageOptions.DontRequireReceiver, 0);
			return true;
		}

		/// <summary>Queued: in the next OnGUI pass Event.current is a KeyUp of key (one key a frame).</summary>
		public static void PressKey(KeyCode key) { keys.Enqueue(key); }

		/// <summary>Queued: in the next OnGUI pass GUI.Button with this caption returns true once.</summary>
		public static void PressButton(string caption)
		{
			pendingButton = caption;
			lastPressFound = false;
		}

		/// <summary>Queued: in the next OnGUI pass GUI.TextField returns this text.</summary>
		public static void Type(string text) { typed = text; }

		/// <summary>Takes go's whole tree out of the scene: it no longer runs nor is found, but can be
		/// instantiated into live objects.</summary>
		public static void MakePrefab(GameObject go)
		{
			if (!ReferenceEquals(go.transform.parentRef, null))
			{
				go.transform.parentRef.children.Remove(go.transform);
				go.transform.parentRef = null;
			}
			go.prefab = true;
		}

		// ---- scene bookkeeping ----

		internal static void Register(GameObject g) { _objects.Add(g); }
		internal static void Register(Component c) { _components.Add(c); }

		internal static bool IsLive(GameObject g)
		{
			if (!Object.Alive(g)) return false;
			for (Transform t = g.transform; !ReferenceEquals(t, null); t = t.parentRef)
				if (t.go.prefab) return false;
			return true;
		}

		/// <summary>g and its descendants, parents first.</summary>
		internal static List<GameObject> Tree(GameObject g)
		{
			List<GameObject> list = new List<GameObject>();
			list.Add(g);
			for (int i = 0; i < list.Count; i++)
				foreach (Transform c in list[i].transform.children) list.Add(c.go);
			return list;
		}

		static bool Runs(Component c)
		{
			return c.enabledCalled && c is MonoBehaviour && Object.Alive(c) && ((Behaviour)c).enabled
				&& c.go.activeInHierarchy && IsLive(c.go);
		}

		/// <summary>Brings a component's Awake/OnEnable/OnDisable up to date with its object's state.</summary>
		internal static void Refresh(Component c)
		{
			if (_building || !Object.Alive(c) || !IsLive(c.go)) return;
			if (c.go.activeInHierarchy && !c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			bool want = !ReferenceEquals(b, null) && b.enabled && c.awoken && Object.Alive(c) && c.go.activeInHierarchy && IsLive(c.go);
			if (want && !c.enabledCalled)
			{
				c.enabledCalled = true;
				Call(c, "OnEnable");
			}
			else if (!want && c.enabledCalled)
			{
				c.enabledCalled = false;
				Call(c, "OnDisable");
			}
		}

		internal static void RefreshTree(GameObject g)
		{
			if (_building) return;
			foreach (GameObject x in Tree(g))
				foreach (Component c in x.components.ToArray()) Refresh(c);
		}

		internal static Component AddComponent(GameObject g, Type t)
		{
			if (t == typeof(Collider)) t = typeof(BoxCollider);
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Transform))
			{
				Debug.LogError(string.Format("AddComponent: can't add {0} to {1}", t, g.name));
				return null;
			}
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type req = rc.requiredComponent == typeof(Collider) ? typeof(BoxCollider) : rc.requiredComponent;
				if (req != null && g.GetComponent(rc.requiredComponent) == null)
					AddComponent(g, req);
			}
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = g;
			g.components.Add(c);
			Register(c);
			Refresh(c);
			return c;
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (_types.TryGetValue(name, out found)) return found;
			List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			assemblies.Remove(typeof(Host).Assembly);
			assemblies.Insert(0, typeof(Host).Assembly);
			foreach (Assembly a in assemblies)
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t))
					{
						_types[name] = t;
						return t;
					}
			}
			return null;
		}

		internal static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject g in _objects)
					if (g.name == name && IsLive(g) && g.activeInHierarchy) return g;
				return null;
			}
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			for (int pass = 0; pass < (rootOnly ? 1 : 2); pass++)
				foreach (GameObject g in _objects.ToArray())
				{
					if (pass == 0 && !ReferenceEquals(g.transform.parentRef, null)) continue;
					if (!IsLive(g)) continue;
					GameObject r = Match(g.transform, parts, 0);
					if (!ReferenceEquals(r, null)) return r;
				}
			return null;
		}

		static GameObject Match(Transform t, string[] parts, int i)
		{
			if (t.go.name != parts[i]) return null;
			if (i == parts.Length - 1) return t.go.activeInHierarchy ? t.go : null;
			foreach (Transform c in t.children)
			{
				GameObject r = Match(c, parts, i + 1);
				if (!ReferenceEquals(r, null)) return r;
			}
			return null;
		}

		// ---- script calls ----

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + "|" + name;
			MethodInfo[] found;
			if (_methods.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length <= 1)
						list.Add(m);
			found = list.ToArray();
			_methods[key] = found;
			return found;
		}

		static void Call(Component c, string method)
		{
			if (!(c is MonoBehaviour)) return;
			foreach (MethodInfo m in Methods(c.GetType(), method))
				if (m.GetParameters().Length == 0)
				{
					Invoke(m, c, null);
					return;
				}
		}

		static void Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Fail(e.InnerException ?? e);
			}
		}

		/// <summary>Logs a script's exception as Unity does.</summary>
		internal static void Fail(Exception e)
		{
			Debug.LogError(string.Format("{0}: {1}\n{2}", e.GetType().Name, e.Message, e.StackTrace));
		}

		static void Phase(string method)
		{
			foreach (Component c in _components.ToArray())
				if (c.started && Runs(c)) Call(c, method);
		}

		/// <summary>mode 0: the object, 1: it and its ancestors, 2: it and its descendants.</summary>
		internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, int mode)
		{
			List<GameObject> targets;
			if (mode == 2) targets = Tree(go);
			else
			{
				targets = new List<GameObject>();
				for (Transform t = go.transform; !ReferenceEquals(t, null); t = mode == 1 ? t.parentRef : null)
					targets.Add(t.go);
			}
			bool received = false;
			foreach (GameObject g in targets)
			{
				if (!IsLive(g) || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (!(c is MonoBehaviour) || !Object.Alive(c)) continue;
					MethodInfo chosen = null;
					object[] args = null;
					foreach (MethodInfo m in Methods(c.GetType(), name))
					{
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 0 || !hasArg && !ps[0].HasDefaultValue) continue;
						Type pt = ps[0].ParameterType;
						if (!hasArg) args = new object[] { ps[0].DefaultValue };
						else if (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg)) args = new object[] { arg };
						else continue;
						chosen = m;
						break;
					}
					if (chosen == null)
						foreach (MethodInfo m in Methods(c.GetType(), name))
							if (m.GetParameters().Length == 0)
							{
								chosen = m;
								args = null;
								break;
							}
					if (chosen == null) continue;
					received = true;
					Invoke(chosen, c, args);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError(string.Format("SendMessage {0} has no receiver!", name));
		}

		// ---- GUI ----

		static void GuiPass()
		{
			drawing = new List<GuiItem>();
			// Only one event reaches each OnGUI per frame, a queued KeyUp or a Repaint; Unity
			// calls OnGUI several times a frame, at least for Layout and Repaint, and a key press
			// first arrives there as a KeyDown.
			Event.current = keys.Count > 0 ? Event.KeyUp(keys.Dequeue()) : new Event(EventType.Repaint);
			try
			{
				foreach (Component c in _components.ToArray())
					if (c.started && Runs(c) && Methods(c.GetType(), "OnGUI").Length > 0)
					{
						GUI.enabled = true;
						GUI.color = Color.white;
						Call(c, "OnGUI");
					}
			}
			finally
			{
				_drawn = drawing;
				pendingButton = null;
				typed = null;
				Event.current = null;
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject src = original is GameObject ? (GameObject)original : original is Component ? ((Component)original).go : null;
			if (ReferenceEquals(src, null)) return original.Duplicate();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.lp = place ? position : src.transform.position;
			root.transform.lr = place ? rotation : src.transform.rotation;
			if (!IsLive(src)) root.activeSelf = true;
			// Every instance field, private ones included, is copied from the original, whereas
			// Unity's Instantiate copies only serialized fields and leaves the others as the new
			// object was constructed.
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component && !(kv.Key is Transform))
					for (Type t = kv.Key.GetType(); t != null && t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							f.SetValue(kv.Value, Remap(f.GetValue(kv.Key), map));
			RefreshTree(root);
			Object result;
			map.TryGetValue(original, out result);
			return result;
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject d = new GameObject(s.name);
			d.tag = s.tag;
			d.activeSelf = s.activeSelf;
			map[s] = d;
			map[s.transform] = d.transform;
			d.transform.lp = s.transform.lp;
			d.transform.lr = s.transform.lr;
			d.transform.ls = s.transform.ls;
			if (!ReferenceEquals(parent, null))
			{
				d.transform.parentRef = parent;
				parent.children.Add(d.transform);
			}
			foreach (Component c in s.components)
			{
				if (c is Transform || !Object.Alive(c)) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = d;
				d.components.Add(n);
				Register(n);
				map[c] = n;
			}
			foreach (Transform child in s.transform.children.ToArray()) CloneTree(child.go, d.transform, map);
			return d;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object n;
				return map.TryGetValue(o, out n) ? n : v;
			}
			Array a = v as Array;
			if (a != null && a.Rank == 1 && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			return v;
		}

		// ---- Destroy and LoadLevel ----

		internal static void QueueDestroy(Object o)
		{
			if (Object.Alive(o) && !_toDestroy.Contains(o)) _toDestroy.Add(o);
		}

		static void FlushDestroys()
		{
			for (int guard = 0; _toDestroy.Count > 0 && guard < 100; guard++)
			{
				Object[] batch = _toDestroy.ToArray();
				_toDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			_objects.RemoveAll(IsDead);
			_components.RemoveAll(IsDead);
		}

		static bool IsDead(Object o) { return o.destroyed; }

		static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			GameObject g = o as GameObject;
			Component comp = o as Component;
			if (!ReferenceEquals(g, null))
			{
				List<GameObject> tree = Tree(g);
				if (IsLive(g))
				{
					foreach (GameObject x in tree)
						foreach (Component c in x.components.ToArray()) Disable(c);
					foreach (GameObject x in tree)
						foreach (Component c in x.components.ToArray())
							if (c.awoken) Call(c, "OnDestroy");
				}
				if (!ReferenceEquals(g.transform.parentRef, null)) g.transform.parentRef.children.Remove(g.transform);
				foreach (GameObject x in tree)
				{
					x.destroyed = true;
					foreach (Component c in x.components) c.destroyed = true;
				}
			}
			else if (!ReferenceEquals(comp, null))
			{
				if (comp is Transform)
				{
					Debug.LogError("Can't destroy Transform component of " + comp.name);
					return;
				}
				if (IsLive(comp.go))
				{
					Disable(comp);
					if (comp.awoken) Call(comp, "OnDestroy");
				}
				comp.destroyed = true;
				comp.go.components.Remove(comp);
			}
			else o.destroyed = true;
		}

		/// <summary>Destroys every root object with its tree, bar DontDestroyOnLoad roots when keepKept.</summary>
		static void DestroyRoots(bool keepKept)
		{
			foreach (GameObject g in _objects.ToArray())
				if (Object.Alive(g) && ReferenceEquals(g.transform.parentRef, null) && !(keepKept && g.keep)) DestroyNow(g);
			_objects.RemoveAll(IsDead);
			_components.RemoveAll(IsDead);
		}

		static void Disable(Component c)
		{
			if (!c.enabledCalled) return;
			c.enabledCalled = false;
			Call(c, "OnDisable");
		}

		internal static void RequestLevel(string name) { _pendingLevel = name; }

		static void LoadNow(string name)
		{
			Action build;
			if (!_scenes.TryGetValue(name, out build))
			{
				Debug.LogError(string.Format("Level '{0}' couldn't be loaded because it has not been registered", name));
				return;
			}
			DestroyRoots(true);
			Application.loadedLevelName = name;
			_building = true;
			try
			{
				build();
			}
			finally
			{
				_building = false;
			}
			foreach (Component c in _components.ToArray()) Refresh(c);
			FlushDestroys();
		}

		// ---- physics ----

		internal static void StepPhysics(float dt)
		{
			// Only gravity and velocity are applied and only OnTriggerEnter is sent: there is no
			// collision response, no OnCollisionEnter and no OnTriggerStay or OnTriggerExit, all
			// of which Unity's physics provides.
			List<Collider> colliders = new List<Collider>();
			foreach (Component c in _components.ToArray())
			{
				if (!Object.Alive(c) || !IsLive(c.go) || !c.go.activeInHierarchy) continue;
				Rigidbody rb = c as Rigidbody;
				if (!ReferenceEquals(rb, null))
				{
					if (rb.useGravity) rb.velocity += Physics.gravity * dt;
					rb.transform.position += rb.velocity * dt;
				}
				Collider col = c as Collider;
				if (!ReferenceEquals(col, null) && col.enabled) colliders.Add(col);
			}
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> entered = new List<Collider[]>();
			foreach (Collider a in colliders)
			{
				Rigidbody body = Body(a);
				if (ReferenceEquals(body, null)) continue;
				Bounds box = a.bounds;
				foreach (Collider b in colliders)
				{
					// A pair counts only when b is a trigger and a has a Rigidbody on itself or an
					// ancestor, so a trigger that carries the Rigidbody never fires against a
					// plain static collider, which does fire in Unity.
					if (!b.isTrigger || ReferenceEquals(a.go, b.go) || ReferenceEquals(body, Body(b))) continue;
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					long key = ((long)Math.Min(ia, ib) << 32) | (uint)Math.Max(ia, ib);
					if (now.Contains(key) || !box.Intersects(b.bounds)) continue;
					now.Add(key);
					if (!_touching.Contains(key)) entered.Add(new Collider[] { a, b });
				}
			}
			_touching = now;
			foreach (Collider[] pair in entered)
			{
				Send(pair[1].go, "OnTriggerEnter", pair[0], true, SendMessageOptions.DontRequireReceiver, 0);
				Send(pair[0].go, "OnTriggerEnter", pair[1], true, SendMessageOptions.DontRequireReceiver, 0);
			}
		}

		static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; !ReferenceEquals(t, null); t = t.parentRef)
			{
				Rigidbody rb = t.go.GetComponent<Rigidbody>();
				if (!ReferenceEquals(rb, null)) return rb;
			}
			return null;
		}
	}
}
