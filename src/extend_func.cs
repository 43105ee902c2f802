using UnityEngine;

public static class extend_func {
	/// <summary>
	/// Not recursive: a child or a path below parent. Recursive: any descendant. Inactive ones are
	/// found too; a null parent finds nothing.
	/// </summary>
	public static GameObject Find(GameObject parent, string name, bool recursive = false) {
		if (parent == null)
			return null;
		Transform t = recursive ? find_deep(parent.transform, name) : parent.transform.Find(name);
		return t == null ? null : t.gameObject;
	}

	static Transform find_deep(Transform parent, string name) {
		foreach (Transform child in parent) {
			if (child.name == name)
				return child;
			Transform t = find_deep(child, name);
			if (t != null)
				return t;
		}
		return null;
	}

	public static T FindComponent<T>(GameObject parent, string name) where T : Component {
		GameObject go = Find(parent, name);
		return go == null ? null : go.GetComponent<T>();
	}

	/// <summary>
	/// A null parent puts the child at the top of the scene.
	/// </summary>
	public static void set_parent(GameObject child, GameObject parent, bool worldPositionStays) {
		child.transform.SetParent(parent == null ? null : parent.transform, worldPositionStays);
	}
}
