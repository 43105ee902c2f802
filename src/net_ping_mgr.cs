/*
 * Sends a ping every PingSec seconds through Invoke while connected; main_loop reads ReloginSec,
 * IP and Port when the app resumes. stop lets the chain end after the next ping, and resume
 * cancels any pending ping and sends one at once.
 */
using UnityEngine;
using System;

public class net_ping_mgr : Singleton<net_ping_mgr> {
    //current state
    bool _pause;

    ushort pingSec = 5;
    public ushort PingSec {
        get { return pingSec; }
    }

    ushort reloginSec = 5;
    public ushort ReloginSec {
        get { return reloginSec; }
    }

	public string IP { get; set; }

	public ushort Port { get; set; }

	public void init() {
		_pause = false;
    }

    public void stop() {
        _pause = true;
    }

    public void resume() {
        _pause = false;
        //딜레이 없이 바로 날린다.
        CancelInvoke("send_ping");
        send_ping();
    }
	
	/// <summary>
	/// Replaces any pending ping so the new interval takes effect from now.
	/// </summary>
	public void SetTime(ushort pingSec, ushort reloginSec) {
	    this.pingSec = pingSec;
	    this.reloginSec = reloginSec;

        //프로퍼티를 통해 바꿔치기 함으로 어쩔수 없이 취소 시킨다.
        float time = Convert.ToSingle(this.pingSec);
        CancelInvoke("send_ping");
        Invoke("send_ping", time);
	}

    /// <summary>
    /// When not connected, no ping is sent and no next ping is scheduled, so the chain ends until
    /// SetTime or resume restarts it.
    /// </summary>
    void send_ping() {
        if (Singleton<Network>.Inst.Connected) {
            Singleton<PacketSend>.Inst.ping();

            //다음[번] 예약.
            if (_pause) {
                return;
            }
            
            float time = Convert.ToSingle(pingSec);
            Invoke("send_ping", time);
        }
    }
}
