/*
 * Queued commands; cmd_clear_net_info wipes the stored relogin address, port and token through
 * info_network.
 */
using UnityEngine;

public class cmd_clear_net_info : Cmd {
	public cmd_clear_net_info() {}

	public override void Execute() {
		Singleton<info_network>.Inst.clear_info();
	}
}


public class cmd_update_main_msg : Cmd {

	public cmd_update_main_msg() {}

	public override void Execute () {
	
	}

}
