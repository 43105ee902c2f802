/*
 * Intro scene setup: after the base subscribes to scene loads, it initializes the network, packet,
 * push, message box and purchase singletons in order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class scene_intro : scene_base
{
	public override void init()
	{
		base.init();
		Singleton<Network>.Inst.init();
		Singleton<PacketSend>.Inst.init();
		Singleton<PacketRecv>.Inst.init();
		Singleton<push_alert_mgr>.Inst.init();
		Singleton<msg_box>.Inst.init();
		Singleton<purchase_mgr>.Inst.init();
	}
}
