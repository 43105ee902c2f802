/*
 * Turns the packets that Network cuts out into handler calls. Network's receive callback calls
 * Push, which locks the queue. Each update call dequeues up to five packets, finds a handler by
 * the message type in msg_header, and returns the buffer to pool after the handler finishes. init
 * must run first to fill funcs_. The handlers deserialize a response, show any error through
 * proc_main and move the login flow on: to a load-balance or proxy server, into a login or
 * relogin, into the lobby, or through purchase confirmation.
 */
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

class PacketRecv : Singleton<PacketRecv>
{
    public PacketRecv()
    {
    }
	
	/// <summary>
	/// Shared with Network, which fills arrays from this pool; update gives them back.
	/// </summary>
	public ByteArrayPool	pool = new ByteArrayPool(10);

    private delegate void dele_func(byte[] b);

    private object quelock_ = new object();
    /// <summary>
    /// Filled from socket callbacks and drained in update, so access goes through quelock_.
    /// </summary>
    private Queue<byte[]> que_ = new Queue<byte[]>();


    /// <summary>
    /// Maps a message type to its handler. Dictionary.Add throws on a repeated key, which is why
    /// init clears the table before filling it. Several login types share msg_login because they
    /// all answer with login_result.
    /// </summary>
    private Dictionary<UInt16, dele_func> funcs_ 
        = new Dictionary<ushort, dele_func>();


    public void init()
    {
        // Packets left from an earlier session go back to the pool before the handlers are
        // replaced.
        Clear();

        funcs_.Clear();
        #region network base
        funcs_.Add((UInt16)cmsg_enum.C_MSG_SERVER_SWITCH, msg_server_switch);
        funcs_.Add((UInt16)cmsg_enum.C_MSG_PROXY_INFO, msg_proxy_info);
        #endregion

        #region client system
        funcs_.Add((UInt16)cmsg_enum.C_MSG_VERSION, msg_version);

        #endregion

        #region before lobby
        funcs_.Add((UInt16)cmsg_enum.C_MSG_REQ_LOGIN_FACEBOOK, msg_login);
        funcs_.Add((UInt16)cmsg_enum.C_MSG_CREATE_GUEST_ID, msg_create_guest_id);
        funcs_.Add((UInt16)cmsg_enum.C_MSG_LOGIN_BY_GUEST_ID, msg_login);
        funcs_.Add((UInt16)cmsg_enum.C_MSG_LOGIN_BY_FACEBOOK, msg_login);
        funcs_.Add((UInt16)cmsg_enum.C_MSG_LOGIN_BY_GOOGLE, msg_login);
        funcs_.Add((UInt16)cmsg_enum.C_MSG_RELOGIN, msg_relogin);
        #endregion

        #region lobby
		funcs_.Add((UInt16)cmsg_enum.C_MSG_RECEIPT_OF_ANDROID, msg_receipt_of_android);
		funcs_.Add((UInt16)cmsg_enum.C_MSG_CONFIRM_RECIPT_OF_ANDROID, msg_confirm_recipt_of_android);
        // iOS receipt replies are matched on the continue type only.
        funcs_.Add((UInt16)cmsg_enum.C_MSG_RECEIPT_OF_IOS_CONTINUE, msg_receipt_of_ios);

        funcs_.Add((UInt16)cmsg_enum.C_MSG_LOBBY_ENTER, msg_lobby_start);
        #endregion

        // Dev handlers are added last, into the same table.
        init_dev();
    }

    public void Clear()
    {
        while (que_.Count != 0)
        {
			pool.Delete(que_.Dequeue());
        }
    }

    public void update()
    {
        //超高速が発生した場合に, ここに溜まって爆発する.
        for (int i = 0; que_.Count > 0 && i < 5; ++i)
        {
            // The cap of five spreads a burst of packets over several update calls.
            byte[] msg = null;
            lock (quelock_)
            {
                msg = que_.Dequeue();
            }

            ProcPacket(msg);
			// The buffer returns to the pool only after the handler finishes, so a handler must
			// copy anything it keeps rather than hold the array.
			pool.Delete(msg);
        }
    }

    public void Push(byte[] msg)
    {
        lock (quelock_)
        {
            que_.Enqueue(msg);
        }
    }

    private void ProcPacket(byte[] msg)
    {
        msg_header  h = (msg_header)PacketUtil.RawDeSerialize(msg, typeof(msg_header));

        // Unknown types are logged and dropped; update still returns the buffer.
        if (!funcs_.ContainsKey(h.header_message_type_))
        {
            LOG.dev("No have func : " + h.header_message_type_, "ERROR");
            return;
        }

        LOG.dev(">>>>> " + ((cmsg_enum)(h.header_message_type_)).ToString());
        funcs_[h.header_message_type_](msg);
    }

    #region network
    /// <summary>
    /// A non-zero result is ignored without a message. Otherwise the client records the
    /// load-balance address and connects to it.
    /// </summary>
    private void msg_server_switch(byte[] msg)
    {
        res.sv_version snd
            = PacketUtil.DeSerialize<res.sv_version>(msg);

        if (snd.result_ != 0)
        {
            return;
        }

        int ipAddInt = System.Net.IPAddress.HostToNetworkOrder((int)snd.loadbalance_ip_);
        string str_ip = new System.Net.IPAddress(BitConverter.GetBytes(ipAddInt)).ToString();

        /* server_switch 정보 임시 보관 */
        Singleton<proc_login>.Inst.write_server_switch(str_ip, snd.loadbalance_port_);

        // The handler is subscribed before ConnectToServerAsync, so it is in place even if the
        // connect completes at once.
        Singleton<Network>.Inst.connectCompleted += Singleton<Network>.Inst.connect_complete_to_loadbalance_server;
        /* 직접 Switch된 Loadbalance 서버 접속 시도 */
        Singleton<Network>.Inst.ConnectToServerAsync(str_ip, snd.loadbalance_port_);
    }

    private void msg_proxy_info(byte[] msg)
    {
        res.proxy_info snd
            = PacketUtil.DeSerialize<res.proxy_info>(msg);

        if (snd.result_ != 0)
        {
            Singleton<msg_box>.Inst.show(Singleton<str_mgr>.Inst.get(str_client.C_ERROR),
                                                Singleton<str_mgr>.Inst.get((error_type)snd.result_), msg_box.type.ok, true);
            return;
        }

        int ipAddInt = System.Net.IPAddress.HostToNetworkOrder((int)snd.host_);
        string str_ip = new System.Net.IPAddress(BitConverter.GetBytes(ipAddInt)).ToString();

        // The proxy address is stored in info_network and net_ping_mgr before the connect to it
        // starts.
        Singleton<info_network>.Inst.str_ip = str_ip;
        Singleton<info_network>.Inst._port = snd.port_;
        Singleton<net_ping_mgr>.Inst.IP = str_ip;
        Singleton<net_ping_mgr>.Inst.Port = snd.port_;
        Singleton<Network>.Inst.connectCompleted += Singleton<Network>.Inst.connect_complete_to_proxy_server;
        Singleton<Network>.Inst.ConnectToServerAsync(str_ip, snd.port_);
    }

    #endregion

    private void msg_version(byte[] msg)
    {
        res.version snd = PacketUtil.DeSerialize<res.version>(msg);
            
        // The message box is closed on both paths. A version error then closes the connection and
        // shows the server's error text.
        Singleton<msg_box>.Inst.close();
        if (snd.result_ != 0) {
            Singleton<Network>.Inst.Close(true);

            Singleton<msg_box>.Inst.show(
                    Singleton<str_mgr>.Inst.get(str_client.C_ERROR), 
                    Singleton<str_mgr>.Inst.get((error_type)snd.result_),
                    msg_box.type.ok,
                    true);
    
            return;
        }

        // The same ping interval is passed as both arguments.
        Singleton<net_ping_mgr>.Inst.SetTime(snd.ping_time_sec_, snd.ping_time_sec_);

        // When check_info is false a fresh login is sent; otherwise a relogin command is queued
        // for the main loop.
        if (!Singleton<info_network>.Inst.check_info()) {
            Singleton<proc_login>.Inst.send_login();
        } else {
            Singleton<main_loop>.Inst.Push(new cmd_try_relogin());
        }
    }

    private void msg_create_guest_id(byte[] msg) {
        res.create_guest_id snd = PacketUtil.DeSerialize<res.create_guest_id>(msg);
        Singleton<proc_main>.Inst.show_error_msg(snd.result_);

        if (snd.result_ == 0)
        {
            Singleton<proc_login>.Inst.set_guest_id(snd.guest_id_);
        }
    }

    private void msg_login(byte[] msg) {
        res.login_result snd
            = PacketUtil.DeSerialize<res.login_result>(msg);

        // A failed login closes the connection and signs out.
        Singleton<proc_main>.Inst.show_error_msg(snd.result_);
        if (snd.result_ != 0) {
            Singleton<Network>.Inst.Close(true);
            LOG.dev("fail msg_login");
            Singleton<proc_login>.Inst.sign_out();
            return;
        }

        // When the server asks for a nickname, one is requested and no relogin token is stored
        // yet.
        if (snd.please_create_nickname_)
        {
            Debug.Log("Create Nick");
            Singleton<PacketSend>.Inst.create_nickname("test");
            return;
        }

        // PacketSend.relogin sends this token later.
        Singleton<info_network>.Inst.relogin_token = snd.token_;
        LOG.dev("login success");
    }

    private void msg_relogin(byte[] msg) {
        res.relogin snd
            = PacketUtil.DeSerialize<res.relogin>(msg);

        // Only a failure is handled: stored network info is cleared and cmd_fail_relogin is
        // queued.
        Singleton<proc_main>.Inst.show_error_msg(snd.result_);

        if (snd.result_ != 0)
        {
            Singleton<info_network>.Inst.clear_info();
            Singleton<main_loop>.Inst.Push(new cmd_fail_relogin());
            return;
        }
    }

    private void msg_lobby_start(byte[] msg)
    {
        up.lobby_enter snd
          = PacketUtil.DeSerialize<up.lobby_enter>(msg);

        // Entering the lobby answers with lobby_start(true) and switches gmcmd to the lobby state.
        Singleton<PacketSend>.Inst.lobby_start(true);
        Singleton<gmcmd>.Inst.set_cmd(gmcmd.state.lobby);
    }
	
	private void msg_receipt_of_android(byte[] msg)
	{
		res.receipt_of_android snd
            = PacketUtil.DeSerialize<res.receipt_of_android>(msg);

		Singleton<proc_main>.Inst.show_error_msg(snd.result_);
		
		// Only a zero result moves the purchase_mgr queue on.
		if (snd.result_ != 0)
        {
            return;
        }

		if(false == Singleton<purchase_mgr>.Inst.ConsumeFromQueue())
		{
		}
	}

	private void msg_confirm_recipt_of_android(byte[] msg)
	{
		res.confirm_receipt_of_android snd
            = PacketUtil.DeSerialize<res.confirm_receipt_of_android>(msg);

		Singleton<proc_main>.Inst.show_error_msg(snd.result_);

		if (snd.result_ != 0)
        {
            return;
        }
		
		if(false == Singleton<purchase_mgr>.Inst.ReceiptFromQueue())
		{
            return;
		}
	}

    private void msg_receipt_of_ios(byte[] msg)
    {
        res.receipt_of_ios snd
            = PacketUtil.DeSerialize<res.receipt_of_ios>(msg);

        Singleton<proc_main>.Inst.show_error_msg(snd.result_);

        if (snd.result_ != 0)
        {
            return;
        }

        if (false == Singleton<purchase_mgr>.Inst.ConsumeFromQueue())
        {
        }
    }
	#region Dev
    //dev only
    void init_dev()
    {
        // Called from init, so the GM command reply uses the same dispatch as other messages.
        funcs_.Add((UInt16)cmsg_enum.C_MSG_GM_COMMAND, msg_gm_command);
    }

    void msg_gm_command(byte[] msg)
    {
        res.gm_command_result snd
           = PacketUtil.DeSerialize<res.gm_command_result>(msg);
        Singleton<proc_main>.Inst.show_error_msg(snd.result_);
    }
    #endregion
}
