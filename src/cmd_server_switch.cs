/*
 * Commands run once a connection completes, each sending the next handshake step: a server switch,
 * a proxy info request, a version through the login process, or a version sent directly when
 * relogging.
 */
using UnityEngine;

public class cmd_conn_complete_switch : Cmd {

	public cmd_conn_complete_switch() {}

	public override void Execute() {
		Singleton<PacketSend>.Inst.server_switch();
	}
}

public class cmd_conn_complete_loadbalance : Cmd {

	public cmd_conn_complete_loadbalance() {}

	public override void Execute() {
		Singleton<PacketSend>.Inst.req_proxy_info();
	}
}

public class cmd_conn_complete_proxy : Cmd {

	public cmd_conn_complete_proxy() {}

	public override void Execute() {
		Singleton<proc_login>.Inst.send_version();
	}
}

public class cmd_conn_complete_proxy_relogin : Cmd {

	public cmd_conn_complete_proxy_relogin() {}

	public override void Execute() {
		Singleton<PacketSend>.Inst.version();
	}
}
