/*
 * Handles a disconnect by re-enabling the login buttons when on the login scene, closing the
 * message box and the network, clearing player info, then returning to login.
 */
using UnityEngine;

public class cmd_disconnect : Cmd {
	public cmd_disconnect() {}

	public override void Execute() {
		LOG.dev("Execute Disconnect CMD","INFO");

		if(Singleton<scene_mgr>.Inst.is_current_scene(define.scene.login)) {
			Singleton<proc_login>.Inst.enable_button(true);
		}

		// 세션 데이터를 초기화한다.
		Singleton<msg_box>.Inst.close();
		Singleton<Network>.Inst.Close(false);
		Singleton<my_info>.Inst.clear();
		// 현재 씬을 로그인씬으로 전환한다.
		Singleton<scene_mgr>.Inst.set_next(define.scene.login);
	}
}
