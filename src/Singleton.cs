using UnityEngine;

/// <summary>
/// One live instance of T: the one already made, else one found in the scene, else a new object
/// named after T that is kept across scenes, as login_token_mgr.Instance does.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T _inst;

	public static T Inst {
		get {
			if (_inst == null) {
				_inst = FindObjectOfType(typeof(T)) as T;
			}
			if (_inst == null) {
				GameObject container = new GameObject(typeof(T).Name);
				_inst = container.AddComponent(typeof(T)) as T;
				DontDestroyOnLoad(container);
			}
			return _inst;
		}
	}
}
