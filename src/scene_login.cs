using UnityEngine;
using UnityEngine.SceneManagement;


public class scene_login : scene_base
{
	public override void init()
	{
		base.init();
        extend_func.set_parent(Singleton<gmcmd>.Inst.gameObject, null, false);

        //일반적으로 어떤 씬에 있어도 얼럿을 띄워야하므로 씬에서 새로 로드되지 않도록 부모객체(n)를 지정.
		extend_func.set_parent(Singleton<msg_box>.Inst.gameObject, null, false);
        // Loaded after the base init so the sceneLoaded handler is already subscribed when loading
        // finishes.
        SceneManager.LoadScene((int)define.scene.login);
	}

	public override void post_init()
	{
		// Runs once the scene is the current one, so the UI objects it looks up are present.
		Singleton<proc_login>.Inst.init_ui();
		Singleton<proc_login>.Inst.check_relogin();
	}

	public override void release()
	{
		base.release();
        Singleton<msg_box>.Inst.close();
    }

}
