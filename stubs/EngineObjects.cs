// Stands in for the engine's object model: Object, GameObject, Component, Behaviour, Transform, RectTransform, ScriptableObject, Instantiate/Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string objName = "";
		internal bool keepOnLoad;

		public virtual string name { get => objName; set => objName = value; }
		public override string ToString() => name + " (" + GetType().Name + ")";
		public override int GetHashCode() => id;
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : (object)a == (object)b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }
		// Assets (materials, meshes, scriptable objects) copy their own data; scene objects go through CloneTree.
		internal virtual Object CloneAsset() => ShallowCopy();

		public static Object Instantiate(Object original) => Clone(original, null, false, null);
		public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, (position, rotation));
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, false, (position, rotation));

		// The copy is placed before its behaviours wake, so Awake and OnEnable see where it is.
		static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? at)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = (original as GameObject) ?? (original as Component)?.gameObject;
			if ((object)go == null) return original.CloneAsset();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Transform src = go.transform;
			GameObject copy = Cloner.CloneTree(go, map);
			copy.name = go.name + "(Clone)";
			Transform t = copy.transform;
			if ((object)parent != null)
			{
				t.AttachTo(parent);
				if (worldSpace) { t.position = src.position; t.rotation = src.rotation; }
			}
			else if ((object)src.parent != null) { t.localPosition = src.position; t.localRotation = src.rotation; t.localScale = src.lossyScale; }
			if (at != null) { t.position = at.Value.pos; t.rotation = at.Value.rot; }
			Cloner.Activate(copy, map);
			return original is Component ? (Object)map[original] : copy;
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldSpace) where T : Object => (T)Instantiate((Object)original, parent, worldSpace);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t)
		{
			if (Dead(obj)) return;
			Engine.pendingDestroys.Add((obj, Time.timeD + t));
		}
		public static void DontDestroyOnLoad(Object target) { if (!Dead(target)) target.keepOnLoad = true; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool self = true;
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] types) : this(name, true)
		{
			foreach (Type t in types) AddComponent(t);
		}
		internal GameObject(string name, bool withTransform)
		{
			this.name = name;
			Engine.objects.Add(this);
			if (withTransform) Attach(new Transform());
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.parentT)
					if (!t.go.self) return false;
				return !destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (self == value || destroyed) return;
			bool before = activeInHierarchy;
			self = value;
			if (before != activeInHierarchy) Engine.Propagate(this, !before);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			Engine.Register(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (type == typeof(Transform) || components[0] is RectTransform) return components[0];
				var rt = new RectTransform();
				rt.go = this;
				rt.CopyFrom(transform);
				components[0] = rt;
				return rt;
			}
			foreach (var req in type.GetCustomAttributes<RequireComponent>(true))
				foreach (Type r in req.types)
					if (GetComponent(r) == null) AddComponent(r);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (activeInHierarchy) { if (!(c is MonoBehaviour mb)) c.ActiveChanged(true); else Engine.Wake(mb); }
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default;
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return default;
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform ch in transform.children)
			{
				T found = ch.go.GetComponentInChildren<T>(includeInactive);
				if (found != null) return found;
			}
			return default;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			Collect(l, includeInactive);
			return l.ToArray();
		}
		void Collect<T>(List<T> l, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (c is T t) l.Add(t);
			foreach (Transform ch in transform.children) ch.go.Collect(l, includeInactive);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; (object)t != null; t = t.parentT)
			{
				T c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public static GameObject Find(string name)
		{
			// Only the whole name is matched here, while Unity's GameObject.Find also accepts a
			// path with '/' separators.
			foreach (GameObject go in Engine.objects) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set { if ((object)go != null) go.name = value; } }
		public string tag { get => go.tag; set => go.tag = value; }
		// Engine components with internal state fix it here after a clone copied their fields.
		internal virtual void AfterClone() { }
		// Engine components that start or stop with their object (play on awake) do so here.
		internal virtual void ActiveChanged(bool active) { }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour mb && mb.awoken && !destroyed && go.activeInHierarchy)
				{
					if (value) Engine.Call(mb, Engine.Info(mb).onEnable);
					else Engine.Call(mb, Engine.Info(mb).onDisable);
				}
			}
		}
		public bool isActiveAndEnabled => on && !destroyed && go.activeInHierarchy;
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void CopyFrom(Transform t)
		{
			parentT = t.parentT; children = t.children; localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale;
			foreach (Transform c in children) c.parentT = this;
			if ((object)parentT != null) parentT.children[parentT.children.IndexOf(t)] = this;
		}

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == parentT) return;
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			bool before = go.activeInHierarchy;
			AttachTo(p);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (before != go.activeInHierarchy) Engine.Propagate(go, !before);
		}
		internal void AttachTo(Transform p)
		{
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Vector3 position
		{
			get => (object)parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = (object)parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => (object)parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => (object)parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 v)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, v);
			return (object)parentT == null ? p : parentT.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 p = (object)parentT == null ? w : parentT.InverseTransformPoint(w);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}

		public void Translate(Vector3 t) => Translate(t, Space.Self);
		public void Translate(Vector3 t, Space relativeTo) => position += relativeTo == Space.Self ? rotation * t : t;
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
		public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.go.name == part) { next = c; break; }
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);
		public void SetAsLastSibling() { if ((object)parentT != null) { parentT.children.Remove(this); parentT.children.Add(this); } }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);
		/// <summary>
		/// anchoredPosition is just the x and y of localPosition here, while in Unity it is
		/// measured from the point the anchors define, not from the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition { get => new Vector2(localPosition.x, localPosition.y); set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		/// <summary>
		/// The size comes from sizeDelta alone here, while in Unity stretched anchors add the
		/// parent's size times (anchorMax - anchorMin) to it.
		/// </summary>
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type t)
		{
			var so = (ScriptableObject)Activator.CreateInstance(t, true);
			so.name = "";
			// Only Awake is called here, while Unity also calls OnEnable on a new
			// ScriptableObject.
			Engine.CallByName(so, "Awake", null);
			return so;
		}
		internal override Object CloneAsset()
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Object o = ShallowCopy();
			Cloner.RemapFields(o, map, 0);
			return o;
		}
	}

	// Deep copy of a hierarchy for Instantiate: components are copied field by field and references into the copied hierarchy remapped.
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Func<object, object> memberwise = (Func<object, object>)typeof(object)
			.GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).CreateDelegate(typeof(Func<object, object>));

		internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, self = src.self };
			map[src] = go;
			foreach (Component c in src.components)
			{
				// MemberwiseClone copies every field, private and non-serialized ones included,
				// while Unity's Instantiate carries over only serialized fields and leaves the
				// others as a newly created instance has them.
				var copy = (Component)c.ShallowCopy();
				copy.go = go;
				copy.destroyed = false;
				go.components.Add(copy);
				map[c] = copy;
				if (copy is Transform t) { t.parentT = null; t.children = new List<Transform>(); }
				if (copy is MonoBehaviour mb) mb.ResetRuntime();
				copy.AfterClone();
			}
			foreach (Transform ch in src.transform.children)
			{
				GameObject cg = CloneTree(ch.go, map);
				cg.transform.AttachTo(go.transform);
			}
			return go;
		}

		internal static void Activate(GameObject root, Dictionary<object, object> map)
		{
			var comps = new List<Component>();
			foreach (object o in map.Values) if (o is Component c) comps.Add(c);
			foreach (Component c in comps) { RemapFields(c, map, 0); Engine.Register(c); }
			if (root.activeInHierarchy) Engine.Propagate(root, true);
		}

		static FieldInfo[] Fields(Type t)
		{
			if (fieldCache.TryGetValue(t, out var fs)) return fs;
			var l = new List<FieldInfo>();
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
			{
				if (b == typeof(Object) || b == typeof(Component) || b == typeof(Behaviour) || b == typeof(MonoBehaviour) || b == typeof(Transform)) continue;
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.FieldType.IsValueType && f.FieldType != typeof(string) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) l.Add(f);
			}
			return fieldCache[t] = l.ToArray();
		}

		internal static void RemapFields(object o, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				object v = f.GetValue(o);
				if (v == null) continue;
				object n = Remap(v, map, depth);
				if (!ReferenceEquals(n, v)) f.SetValue(o, n);
			}
		}

		static object Remap(object v, Dictionary<object, object> map, int depth)
		{
			if (v is Object) return map.TryGetValue(v, out object c) ? c : v;
			Type t = v.GetType();
			if (v is Array a)
			{
				var na = (Array)a.Clone();
				if (!t.GetElementType().IsValueType)
					for (int i = 0; i < na.Length; i++) { object e = na.GetValue(i); if (e != null) na.SetValue(Remap(e, map, depth + 1), i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var src = (IList)v;
				var nl = (IList)Activator.CreateInstance(t, src.Count);
				bool refs = !t.GetGenericArguments()[0].IsValueType;
				foreach (object e in src) nl.Add(refs && e != null ? Remap(e, map, depth + 1) : e);
				return nl;
			}
			if (depth < 8 && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				if (map.TryGetValue(v, out object done)) return done;
				object copy = memberwise(v);
				map[v] = copy;
				RemapFields(copy, map, depth + 1);
				return copy;
			}
			return v;
		}
	}
}
