/*
 * Stores the relogin address, port and token; check_info reports true only when all three are
 * non-empty or non-zero.
 */
using UnityEngine;

public class info_network : Singleton<info_network> {
	public string str_ip;
	public int _port;
	public ulong relogin_token;

	void Awake() {
		clear_info ();
	}

	public void clear_info() {
		str_ip = string.Empty;
		_port = 0;
		relogin_token = 0;
	}

	public bool check_info() {
		return !string.IsNullOrEmpty(str_ip) && _port != 0 && relogin_token != 0;
	}


}
