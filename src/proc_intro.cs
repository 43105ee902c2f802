/*
 * Initializes the main loop on Awake, then one second after Start asks the scene manager for the
 * login scene.
 */
using UnityEngine;

public class proc_intro : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	    Singleton<main_loop>.Inst.init();
	}

	void Start () {
		Invoke("NextScene", 1);
	}
	
	void NextScene()
	{
        Singleton<scene_mgr>.Inst.set_next(define.scene.login);
	}
}
