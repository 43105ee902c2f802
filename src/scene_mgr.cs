/*
 * Holds the scene_base list, indexed by define.scene value with intro first and login second, and
 * switches between scenes. set_next inits the target. Once the target's LoadComplete is set,
 * run_scene swaps it in: it releases the old scene and calls post_init on the new one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class scene_mgr : Singleton<scene_mgr> {
	scene_base _cur, _next;
	List<scene_base> list_scene = new List<scene_base>();
	public void init()
	{
		reg_scene();
	}

	void reg_scene()
	{
		scene_intro intro = new scene_intro();
		scene_login login = new scene_login();
		list_scene.Add(intro);
		list_scene.Add(login);
	}

	/// <summary>
	/// Runs post_init on a pending scene directly; change_scene also calls post_init when it swaps.
	/// </summary>
	public void post_init()
	{
		if (_next == null)
			return;
		_next.post_init();
	}

	public void run_scene()
	{
		if(_cur!=null && !_cur.LoadComplete)
		{
			LOG.dev("Not yet loading....");
		}

		if (_next!=null && _next.LoadComplete)
		{
			change_scene();
		}

		if (_cur != null)
		{
			_cur.run();
		}
	}

	/// <summary>
	/// Refuses a target that is already current, and refuses while the current scene is still
	/// loading. Example: set_next(login) from a loaded intro inits login. sceneLoaded then sets
	/// login's flag, and the next run_scene swaps login in.
	/// </summary>
	public void set_next(define.scene _s)
	{
		if(_s < define.scene.intro || (int)_s >= list_scene.Count)
		{
			return;
		}

		if (_cur != null)
		{
			if(_cur== list_scene[(int)_s])
			{
				LOG.dev("Warning!! Same Scene Setting!!");
				return;
			}
			if (!_cur.LoadComplete)
			{
				LOG.dev("Warning!! current scene is not loading.");
				return;
			}
		}

		// A scene replaced before it loads is released first, so it does not stay subscribed.
		if (_next != null)
			_next.release();
		_next = list_scene[(int)_s];
		_next.init();
	}

	void change_scene()
	{
		if(_cur!=null)
			_cur.release();

		_cur = _next;
		_next = null;

		_cur.post_init();
	}

	public void set_load_complete(define.scene _s)
	{
		if (_s < define.scene.intro || (int)_s >= list_scene.Count)
			return;
		list_scene[(int)_s].LoadComplete = true;
	}

	public bool is_current_scene(define.scene s_)
	{
		if (_cur == list_scene[(int)s_])
			return true;
		return false;
	}

	/// <summary>
	/// Returns define.scene.max when no registered scene is current.
	/// </summary>
	public define.scene cur_scene()
	{
		define.scene _s= define.scene.max;
		for (define.scene i = define.scene.intro; i< define.scene.max; ++i)
		{
			if (_cur == list_scene[(int)i])
			{
				_s = i;
				break;
			}
		}
		return _s;
	}

}
