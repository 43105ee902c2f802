using UnityEngine;

public class cmd_disconnected : Cmd {
	public cmd_disconnected() {}

	/// <summary>
	/// This only switches to login; network and session data are left as they are.
	/// </summary>
	public override void Execute() {
		// 현재 씬을 로그인씬으로 전환한다.
		Singleton<scene_mgr>.Inst.set_next(define.scene.login);
	}
}
