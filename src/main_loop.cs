/*
 * Drives each frame: it polls PacketRecv, runs every queued command, ticks the timed commands,
 * then runs the current scene. Push and PushTime guard their collections with locks so commands
 * can be queued from outside Update. Pausing stops the pings. On resume, the code either simply
 * continues, closes the connection, or reconnects, depending on how long the app was away.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class main_loop : Singleton<main_loop> {
	private object quelock_ = new object();
	private Queue<Cmd> que_ = new Queue<Cmd>();

	private object queue_time_lock = new object ();
	private List<CmdTime> list_time_ = new List<CmdTime> ();

	DateTime suspend_time;

    public bool ReadyToSend { get; set; }

	public void Push(Cmd _cmd) {
		lock (quelock_) {
			que_.Enqueue(_cmd);
		}
	}

	public void PushTime(CmdTime _cmd)
	{
		lock (queue_time_lock) {
			list_time_.Add(_cmd);
		}
	}

	public void clear_time_cmd() {
		lock (queue_time_lock)
			list_time_.Clear();
	}

	/// <summary>
	/// Order matters: the scene manager is set up before the first scene request, and the GM panel
	/// prefab is attached before init_ui searches for its tagged root.
	/// </summary>
	public void init() {
		Singleton<scene_mgr>.Inst.init();
		Singleton<scene_mgr>.Inst.set_next(define.scene.intro);

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Singleton<str_mgr>.Inst.init();

		Singleton<PacketSend>.Inst.init_gm();
		GameObject go = Resources.Load("UI_Common/pnl_gm_cmd") as GameObject;
		Singleton<gmcmd>.Inst.gameObject.layer = LayerMask.NameToLayer("NGUI");
		NGUITools.AddChild(Singleton<gmcmd>.Inst.gameObject, go);
		
		Singleton<gmcmd>.Inst.init_ui();
	}

	void Update () {
		Singleton<PacketRecv>.Inst.update();

		while (que_.Count > 0) {
			Cmd c = null;
			lock (quelock_) {
				c = que_.Dequeue();
			}
			// Commands run outside the lock, so a command may push further commands, and those run
			// in this same loop.
			c.Execute();
		}

		// 시간을 체크하여 발생하는 이벤트.
		float dt = Time.deltaTime;
		// A fresh snapshot is taken on each pass. After a removal, max is refreshed and i is
		// stepped back so the item shifted into the freed slot is not skipped.
		for (int i = 0, max = list_time_.Count; i < max; ++i) {
			CmdTime[] items;
			lock (queue_time_lock) {
				items = list_time_.ToArray();
			}

			items[i].Time_ -= dt;

			// 이것이 0보다 작으면..실행하고 지운다.
			if (items[i].Time_ <= 0) {
				items[i].Execute();

				lock (queue_time_lock) {
					list_time_.Remove(items[i]);
					max = list_time_.Count;		// 지우는 과정을 방지.
					--i;
				}
			}
        }

        // 씬 구동.
        Singleton<scene_mgr>.Inst.run_scene();
    }

	void OnApplicationQuit() {
		Singleton<Network>.Inst.release();
	}

	void OnApplicationPause(bool pause) {
		if (pause) {
			suspend_time = DateTime.Now;
            ReadyToSend = false;
            Singleton<net_ping_mgr>.Inst.stop();
		}
		else {
			// Seconds are scaled by 10,000,000 to get 100-nanosecond ticks; for example, PingSec 5
			// becomes 50,000,000, which is compared with the difference of the two ToBinary
			// values.
			Int64 suspendTimer = Convert.ToInt64(Singleton<net_ping_mgr>.Inst.PingSec);
			suspendTimer *= 1000;
			suspendTimer *= 10000;
			DateTime resumeTime = DateTime.Now;
            Int64 elapsedSpan = resumeTime.ToBinary() - suspend_time.ToBinary();

			if (elapsedSpan < suspendTimer) {
                ReadyToSend = true;
                Singleton<net_ping_mgr>.Inst.resume();
                return;
			}

			Int64 reloginTimer = Convert.ToInt64(Singleton<net_ping_mgr>.Inst.ReloginSec);
			reloginTimer *= 1000;
			reloginTimer *= 10000;
			// An absence longer than the relogin window closes the connection; an absence between
			// the two windows reconnects to the stored address with the relogin handler attached.
			if (elapsedSpan > reloginTimer) {
				if (Singleton<Network>.Inst.Connected) { 
					Singleton<Network>.Inst.Close(true);
				}
				return;
			}

			string ip = Singleton<net_ping_mgr>.Inst.IP;
			ushort port = Singleton<net_ping_mgr>.Inst.Port;
			Singleton<Network>.Inst.connectCompleted += Singleton<Network>.Inst.connect_complete_to_proxy_server_relogin;
			Singleton<Network>.Inst.ConnectToServerAsync(ip, port);
		}
	}
}
