// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour
// and Transform. Plain, with Unity's rules where the game relies on them: a destroyed object equals
// null, Awake runs when a component is added to an active object, Instantiate copies a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed_;
		string name_;

		public string name {
			get { return this is Component c ? c.gameObject.name_ : name_; }
			set { if (this is Component c) c.gameObject.name_ = value; else name_ = value; }
		}

		static bool is_null(Object o) { return ReferenceEquals(o, null) || o.destroyed_; }
		public static bool operator ==(Object a, Object b) {
			if (is_null(a) || is_null(b)) return is_null(a) && is_null(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !is_null(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed_; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		/// <summary>
		/// Destruction takes effect at once in this stub: the object equals null right after the
		/// call and no OnDestroy is sent. Unity delays destruction until after the current Update
		/// loop and calls OnDestroy.
		/// </summary>
		public static void Destroy(Object o) {
			if (is_null(o)) return;
			if (o is GameObject go) go.destroy_();
			else if (o is Component c) { c.gameObject.components_.Remove(c); c.destroyed_ = true; }
		}

		public static Object Instantiate(Object original) {
			if (original is Component c) return ((GameObject)Instantiate(c.gameObject)).GetComponent(c.GetType());
			GameObject src = (GameObject)original;
			engine_loop.hold_awake();
			GameObject go = src.clone_(null);
			go.name = src.name + "(Clone)";
			engine_loop.release_awake();
			return go;
		}

		public static void DontDestroyOnLoad(Object o) {
			(o as GameObject ?? ((Component)o).gameObject).keep_ = true;
		}

		public static Object FindObjectOfType(Type type) {
			foreach (GameObject go in engine_loop.objects_.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components_)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components_ = new List<Component>();
		internal bool active_ = true;
		internal bool keep_;
		internal readonly bool prefab_;

		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity throws when a tag not defined in the
		/// project is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			prefab_ = engine_loop.prefab_mode_;
			transform = (Transform)AddComponent(typeof(Transform));
			if (!prefab_) engine_loop.objects_.Add(this);
		}

		public bool activeSelf { get { return active_; } }
		public bool activeInHierarchy {
			get { return !destroyed_ && active_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only Awake is sent here, to components not yet awoken once the object is active in the
		/// hierarchy. Unity also sends OnEnable on activation and OnDisable on deactivation, and
		/// neither happens in this stub.
		/// </summary>
		public void SetActive(bool value) {
			active_ = value;
			if (activeInHierarchy) engine_loop.awake_tree_(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components_.Add(c);
			if (!prefab_) engine_loop.added_(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type) {
			foreach (Component c in components_)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponentInChildren<T>() where T : class { return GetComponentInChildren<T>(false); }

		/// <summary>This object first, then its children depth first, leaving out inactive ones.</summary>
		public T GetComponentInChildren<T>(bool includeInactive) where T : class {
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform child in transform) {
				if (!includeInactive && !child.gameObject.active_) continue;
				found = child.gameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null) return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class {
			List<T> list = new List<T>();
			collect_(list, includeInactive);
			return list.ToArray();
		}

		void collect_<T>(List<T> list, bool includeInactive) where T : class {
			if (!includeInactive && !active_) return;
			foreach (Component c in components_)
				if (c is T t) list.Add(t);
			foreach (Transform child in transform)
				child.gameObject.collect_(list, includeInactive);
		}

		public void SendMessage(string method, object value) { engine_loop.send_(this, method, value); }

		public static GameObject Find(string name) {
			foreach (GameObject go in engine_loop.objects_.ToArray()) {
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/")) {
					// A path starts at any object, or at the top of the scene when it starts with "/".
					string path = name.StartsWith("/") ? name.Substring(1) : name;
					if (name.StartsWith("/") && go.transform.parent != null || !path.StartsWith(go.name + "/")) continue;
					Transform t = go.transform.Find(path.Substring(go.name.Length + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				else if (go.name == name) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) {
			foreach (GameObject go in engine_loop.objects_.ToArray())
				if (go.activeInHierarchy && go.tag == tag) return go;
			return null;
		}

		internal void destroy_() {
			foreach (Transform child in transform) child.gameObject.destroy_();
			if (transform.parent != null) transform.parent.children_.Remove(transform);
			foreach (Component c in components_) c.destroyed_ = true;
			destroyed_ = true;
			engine_loop.objects_.Remove(this);
		}

		internal GameObject clone_(Transform parent) {
			GameObject go = new GameObject(name);
			go.tag = tag;
			go.layer = layer;
			go.active_ = active_;
			go.transform.SetParent(parent, false);
			go.transform.localPosition = transform.localPosition;
			go.transform.localRotation = transform.localRotation;
			go.transform.localScale = transform.localScale;
			foreach (Component c in components_) {
				if (c is Transform) continue;
				Component copy = go.AddComponent(c.GetType());
				copy_fields_(c, copy);
			}
			foreach (Transform child in transform) child.gameObject.clone_(go.transform);
			return go;
		}

		// Value-type and string fields of the game's and the widgets' own classes, as Unity copies
		// serialized fields; references to other objects are not carried over.
		static void copy_fields_(Component from, Component to) {
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			for (Type t = from.GetType(); t != null && (t.Assembly != typeof(Object).Assembly || t.Namespace == null); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.FieldType.IsValueType || f.FieldType == typeof(string))
						f.SetValue(to, f.GetValue(from));
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) where T : class { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field in this stub: changing it sends no OnEnable or OnDisable, unlike Unity's
		/// enabled property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken_;
		internal bool started_;

		public void Invoke(string method, float time) { engine_loop.invoke_(this, method, time); }
		public void CancelInvoke(string method) { engine_loop.cancel_invoke_(this, method); }
	}

	public class Transform : Component, IEnumerable {
		internal Transform parent_;
		internal List<Transform> children_ = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parent_; } set { SetParent(value, true); } }
		public IEnumerator GetEnumerator() { return children_.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (parent_ != null) parent_.children_.Remove(this);
			parent_ = p;
			if (p != null) p.children_.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
			}
			if (gameObject.activeInHierarchy) engine_loop.awake_tree_(gameObject);
		}

		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform child in t.children_)
					if (child.name == part) { next = child; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		Vector3 lossy_scale_ { get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossy_scale_, localScale); } }

		public Vector3 position {
			get { return parent_ == null ? localPosition : parent_.position + parent_.rotation * Vector3.Scale(parent_.lossy_scale_, localPosition); }
			set {
				if (parent_ == null) { localPosition = value; return; }
				Vector3 s = parent_.lossy_scale_;
				Vector3 p = Quaternion.Inverse(parent_.rotation) * (value - parent_.position);
				localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
			}
		}

		public Quaternion rotation {
			get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
			set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}
	}
}
