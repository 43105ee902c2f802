/*
 * Keeps the current login step with its token; set_token sets both together, and clear resets them
 * to none and 0.
 */
using UnityEngine;

public class login_token_mgr : MonoBehaviour {

	private static login_token_mgr _instance = null;

	/// <summary>
	/// Reuses an existing instance in the scene, or else creates a GameObject that survives scene
	/// loads and attaches one to it.
	/// </summary>
	public static login_token_mgr Instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(login_token_mgr)) as login_token_mgr;       
			}
			if(_instance == null) {
				GameObject container = new GameObject();
				container.name = "login_token_mgr"; 
				_instance = container.AddComponent(typeof(login_token_mgr)) as login_token_mgr;
				DontDestroyOnLoad(container);
			}
			return _instance;
		}
	}

	public enum login_step {none, login_server, game_server, };

	private login_step step = login_step.none;
	private long token = 0;

	public login_step Step { get { return step; } }
	public long Token { get { return token; } }

	public void init() {

	}

	public void set_token(login_step step, long token) {
		this.step = step;
		this.token = token;
	}

	public void clear() {
		step = login_step.none;
		token = 0;
	}

}
