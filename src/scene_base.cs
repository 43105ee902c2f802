/*
 * Tracks whether one scene has loaded. init clears the flag and subscribes to sceneLoaded, any
 * scene load then sets the flag, and release clears it and unsubscribes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class scene_base
{
	protected bool load_complete = false;
	public bool LoadComplete
	{
		get { return load_complete; }
		set { load_complete=value; }
	}

	public virtual void init()
	{
		load_complete = false;
		SceneManager.sceneLoaded += on_loaded;
	}

	public virtual void post_init() { }
	public virtual void run() { }
	public virtual void release() {
		load_complete = false;
		SceneManager.sceneLoaded -= on_loaded;
	}

	public virtual void on_loaded(Scene s, LoadSceneMode mode)
	{
		load_complete = true;
	}
}
