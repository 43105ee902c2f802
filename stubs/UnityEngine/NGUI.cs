// Stand-in for the NGUI toolkit: the widgets, events and drag and drop that the game calls. Plain:
// nothing is drawn; labels hold text, buttons hold their click delegates, a grid lays its children
// out in a column.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UIInput : MonoBehaviour {
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	string value_ = "";

	/// <summary>Setting the value also shows it in the label under the input.</summary>
	public string value {
		get { return value_; }
		set {
			value_ = value;
			UILabel label = GetComponentInChildren<UILabel>(true);
			if (label != null) label.text = value;
		}
	}
}

public class UIButtonColor : MonoBehaviour {
	public enum State { Normal, Hover, Pressed, Disabled, }
	public Color defaultColor = new Color(1, 1, 1);
	public State state = State.Normal;
}

public class UIButton : UIButtonColor {
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>A button takes clicks while its collider is enabled.</summary>
	public bool isEnabled {
		get {
			Collider c = GetComponent<Collider>();
			return enabled && c != null && c.enabled;
		}
		set {
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			state = value ? State.Normal : State.Disabled;
		}
	}
}

public class UIGrid : MonoBehaviour {
	public float cellHeight = 60;

	public void Reposition() {
		int i = 0;
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) child.localPosition = new Vector3(0, -cellHeight * i++, 0);
	}
}

public class UIPanel : MonoBehaviour {
	/// <summary>Nothing is drawn here, so there is nothing to redraw.</summary>
	public void Refresh() { }
}

public class UIScrollView : MonoBehaviour {
	public bool pressed;
	public void Press(bool pressed) { this.pressed = pressed; }
}

public class UIDragScrollView : MonoBehaviour {
	public UIScrollView scrollView;
}

public class UIDragDropContainer : MonoBehaviour { }

public class UIDragDropRoot : MonoBehaviour {
	public static Transform root;
	void Awake() { root = transform; }
}

public class UIDragDropItem : MonoBehaviour {
	public bool cloneOnDrag;
	public bool interactable = true;

	protected Transform mTrans;
	protected Transform mParent;
	protected bool mPressed;
	protected bool mDragging;
	protected UICamera.MouseOrTouch mTouch;
	protected UIButton mButton;
	protected Collider mCollider;
	protected Collider2D mCollider2D;
	protected UIDragScrollView mDragScrollView;

	protected virtual void Start() {
		mTrans = transform;
		mButton = GetComponent<UIButton>();
		mCollider = GetComponent<Collider>();
		mCollider2D = GetComponent<Collider2D>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	/// <summary>A press takes the current touch, as UICamera hands it over.</summary>
	protected virtual void OnPress(bool isPressed) {
		mPressed = isPressed;
		if (isPressed) mTouch = UICamera.currentTouch;
	}

	public virtual void StartDragging() {
		if (!interactable || mDragging) return;
		mDragging = true;
		OnDragDropStart();
	}

	/// <summary>The item leaves its parent for the drag-and-drop root, with its collider off.</summary>
	protected virtual void OnDragDropStart() {
		if (mButton != null) mButton.isEnabled = false;
		else if (mCollider != null) mCollider.enabled = false;
		else if (mCollider2D != null) mCollider2D.enabled = false;
		mParent = mTrans.parent;
		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
	}

	protected virtual void OnDragDropRelease(GameObject surface) {
		OnDragDropEnd();
	}

	/// <summary>The item goes back under the parent it was dragged from.</summary>
	protected virtual void OnDragDropEnd() {
		mDragging = false;
		mTrans.parent = mParent;
		if (mButton != null) mButton.isEnabled = true;
		else if (mCollider != null) mCollider.enabled = true;
		else if (mCollider2D != null) mCollider2D.enabled = true;
	}
}

public class UICamera : MonoBehaviour {
	public class MouseOrTouch {
		public Vector2 pos;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public GameObject last;
	}

	public static MouseOrTouch currentTouch;
	public static Camera currentCamera;

	/// <summary>Calls the named method on the object's scripts.</summary>
	public static void Notify(GameObject go, string funcName, object obj) {
		if (go) go.SendMessage(funcName, obj);
	}
}

public static class NGUITools {
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (parent != null) {
			go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state) {
		if (go) go.SetActive(state);
	}

	public static void DestroyChildren(Transform t) {
		foreach (Transform child in t) Object.Destroy(child.gameObject);
	}

	public static T FindInParents<T>(GameObject go) where T : Component {
		for (Transform t = go ? go.transform : null; t != null; t = t.parent) {
			T found = t.GetComponent<T>();
			if (found != null) return found;
		}
		return null;
	}

	public static void Destroy(Object obj) { Object.Destroy(obj); }
}

/// <summary>
/// A target and the name of one of its methods, with a value for each of the method's parameters.
/// </summary>
public class EventDelegate {
	public class Parameter {
		public object value;
	}

	MonoBehaviour target_;
	string method_;
	public Parameter[] parameters;

	public EventDelegate(MonoBehaviour target, string methodName) {
		target_ = target;
		method_ = methodName;
		MethodInfo m = engine_loop.method_(target.GetType(), methodName);
		parameters = new Parameter[m == null ? 0 : m.GetParameters().Length];
		for (int i = 0; i < parameters.Length; ++i) parameters[i] = new Parameter();
	}

	public bool Execute() {
		if (!target_) return false;
		MethodInfo m = engine_loop.method_(target_.GetType(), method_);
		if (m == null) return false;
		object[] args = new object[parameters.Length];
		for (int i = 0; i < args.Length; ++i) args[i] = parameters[i].value;
		m.Invoke(target_, args.Length == 0 ? null : args);
		return true;
	}

	/// <summary>The same target and method are added only once.</summary>
	public static void Add(List<EventDelegate> list, EventDelegate del) {
		foreach (EventDelegate d in list)
			if (d.target_ == del.target_ && d.method_ == del.method_) return;
		list.Add(del);
	}

	public static void Execute(List<EventDelegate> list) {
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}
