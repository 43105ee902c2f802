/*
 * Logs the string for a nonzero result code, looked up as an error_type; a result of zero is
 * ignored.
 */
using UnityEngine;
using System.Net.Sockets;

public class proc_main : Singleton<proc_main>
{

	public void show_error_msg(ushort result_)
	{
		if (result_ == 0)
			return;
		LOG.dev(Singleton<str_mgr>.Inst.get((error_type)result_), "ERROR");
	}

}
