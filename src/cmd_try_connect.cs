/*
 * cmd_try_relogin sends a relogin packet, while cmd_fail_relogin reconnects from scratch using the
 * last login type.
 */
using UnityEngine;

public class cmd_try_relogin : Cmd {

	public cmd_try_relogin() {}

	public override void Execute() {
		Singleton<PacketSend>.Inst.relogin();
	}
}

public class cmd_fail_relogin : Cmd {

	public cmd_fail_relogin() {}

	public override void Execute() {
		Singleton<proc_login>.Inst.tryConnect(Singleton<proc_login>.Inst.LastLoginType);
	}
}
