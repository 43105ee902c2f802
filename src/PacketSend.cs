/*
 * Builds request structs, fills in their size and type header, and hands them to Network as pooled
 * byte arrays. header_size_ counts the bytes after the two-byte length prefix. getSize derives it
 * from the marshaled struct size, while JSON-carrying requests use getSizeWithJson, which removes
 * a 1000-byte reserve before the caller adds back the real text length. deliver sends the whole
 * serialized struct; deliverWithSize sends only the counted bytes. Network returns each send
 * buffer to pool once its send completes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class PacketSend : Singleton<PacketSend>
{
	#region space variabes
	private List<gm_cmd> _list_gm_lobby;
	private List<gm_cmd> _list_gm_p7;
	#endregion
	
    public PacketSend()
    {
    }

    /// <summary>
    /// Network's handleDataSend and Close return these arrays, so every array taken in deliver is
    /// given back by Network, not by this class.
    /// </summary>
    public ByteArrayPool	pool = new ByteArrayPool(10);


    public void init()
    {
    }

	/// <summary>
	/// Example: a struct that marshals to 12 bytes gets 10, and 10 plus the two-byte prefix gives
	/// the 12 bytes sent. Convert.ToUInt16 throws OverflowException above 65535.
	/// </summary>
	ushort getSize(object msg)
	{
		ushort cb = System.Convert.ToUInt16(
				System.Runtime.InteropServices.Marshal.SizeOf(msg.GetType())
			);

		cb -= SIZE_HEADER_SIZE;

		return cb;
	}

	/// <summary>
	/// Example: a struct of 1010 marshaled bytes gives 1010 - 2 - 1000 = 8. With 50 characters of
	/// JSON added by the caller, header_size_ becomes 58 and 60 bytes are sent.
	/// </summary>
	ushort getSizeWithJson(object msg)
	{
		ushort cb = System.Convert.ToUInt16(
				System.Runtime.InteropServices.Marshal.SizeOf(msg.GetType())
			);

		cb -= SIZE_HEADER_SIZE;
		cb -= 1000; //reserve space

		return cb;
	}
	
    void deliver(object msg)
    {
        // The struct is serialized once just to read its header for the log; pings are not logged.
        msg_header h = PacketUtil.DeSerialize<msg_header>(PacketUtil.RawSerialize(msg));
        if(h.header_message_type_ != (ushort)cmsg_enum.C_MSG_PING)
        {
            LOG.dev("<<<<< " + ((cmsg_enum)(h.header_message_type_)).ToString());
        }
		
		byte[] arr = pool.New();
		// Network owns this array from here on; cb is the serialized length, so the whole struct
		// is sent.
		int cb = PacketUtil.RawSerializeWithBuffer(arr, msg);

        Singleton<Network>.Inst.SendMessage(arr, cb);
    }

    void deliverWithSize(object msg, int size)
    {
        msg_header h = PacketUtil.DeSerialize<msg_header>(PacketUtil.RawSerialize(msg));
        if (h.header_message_type_ != (ushort)cmsg_enum.C_MSG_PING)
        {
            LOG.dev("<<<<< " + ((cmsg_enum)(h.header_message_type_)).ToString());
        }

		byte[] arr = pool.New();
		// The full struct is serialized into the array, but only size bytes are sent, dropping the
		// unused tail.
		PacketUtil.RawSerializeWithBuffer(arr, msg);
        Singleton<Network>.Inst.SendMessage(arr, size);
    }

    // use packet ...
    public void server_switch() {
        req.sv_version req = new req.sv_version();
        req.super.header_size_ = getSize(req);
        req.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_SERVER_SWITCH;
        req.version_ = 0;

        deliver(req);
		// Marks the current socket so the server closing it after this request is not reported as
		// a disconnect; msg_server_switch handles the reply.
		Singleton<Network>.Inst.ReserveClose();
	}

    public void req_proxy_info()
    {
        req.proxy_info req = new req.proxy_info();
        req.super.header_size_ = getSize(req);
        req.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_PROXY_INFO;

        deliver(req);
        // Same reservation; msg_proxy_info handles the reply and connects to the proxy.
        Singleton<Network>.Inst.ReserveClose();
    }

	public void ping()
	{
        req.ping snd = new  req.ping();

		snd.super.header_size_ = getSize(snd);
		snd.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_PING;
		
		deliver(snd);
	}

	public void version()
	{
        req.version req = new req.version();
        req.super.header_size_ = getSize(req);
        req.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_VERSION;
        
		deliver(req);
	}

    // guest_id login
    public void login_by_guest(string uuid, string push_token)
    {
        req.login_by_guest_id req = new req.login_by_guest_id();
        // The device type is fixed; gid, dt and pt go into the JSON body.
        string device_type = "android";

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("gid", uuid);
        dic.Add("dt", device_type);
        dic.Add("pt", push_token);

        req.buffer_ = MiniJSON.Json.Serialize(dic);
        req.length_ = Convert.ToUInt16(req.buffer_.Length);

        req.super.header_size_ = getSizeWithJson(req);
        req.super.header_size_ += Convert.ToUInt16(req.buffer_.Length );
        req.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_LOGIN_BY_GUEST_ID;
        

        // The wire size is the counted bytes plus the prefix that header_size_ leaves out.
        int cb = req.super.header_size_ + SIZE_HEADER_SIZE;
        deliverWithSize(req, cb);
    }

    // create guest_id
    public void create_guest_id()
    {
        req.create_guest_id req = new req.create_guest_id();
        req.super.header_size_ = getSize(req);
        req.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_CREATE_GUEST_ID;

        deliver(req);
    }

    //facebook login
    public void login_by_facebook(string access_token, string push_token)
    {
        req.login_by_facebook req = new req.login_by_facebook();

        string device_type = "android";

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("at", access_token);
        dic.Add("dt", device_type);
        dic.Add("pt", push_token);

        req.buffer_ = MiniJSON.Json.Serialize(dic);
        req.length_ = Convert.ToUInt16(req.buffer_.Length);

        req.super.header_size_ = getSizeWithJson(req);
        req.super.header_size_ += Convert.ToUInt16(req.buffer_.Length);
        req.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_LOGIN_BY_FACEBOOK;

        int cb = req.super.header_size_ + SIZE_HEADER_SIZE;
        deliverWithSize(req, cb);
    }

    //google login
    public void login_by_google(string access_token, string push_token)
    {
        req.login_by_google req = new req.login_by_google();

        string device_type = "android";

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("token", access_token);
        dic.Add("dt", device_type);
        dic.Add("pt", push_token);
        dic.Add("tt", "1"); // 0 = 일반로그인, 1 = 토큰로그인

        req.buffer_ = MiniJSON.Json.Serialize(dic);
        req.length_ = Convert.ToUInt16(req.buffer_.Length);

        req.super.header_size_ = getSizeWithJson(req);
        req.super.header_size_ += Convert.ToUInt16(req.buffer_.Length);
        req.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_LOGIN_BY_GOOGLE;

        int cb = req.super.header_size_ + SIZE_HEADER_SIZE;
        deliverWithSize(req, cb);
    }

    //Nickname
    public void create_nickname( string nick_ ) {
        req.create_nickname snd = new req.create_nickname();

        snd.super.header_size_ = getSize(snd);
        snd.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_CREATE_NICKNAME;
        snd.name_ = nick_;

        deliver(snd);
    }

    public void game_end()
    {
        req.game_end snd = new req.game_end();
        snd.super.header_size_ = getSize(snd);
        snd.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_GAME_END;

        deliver(snd);
    }

	public void logout () 
    {
	}

    public void relogin()
    {
        req.relogin snd = new req.relogin();
        snd.super.header_size_ = getSize(snd);
        snd.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_RELOGIN;
        snd.token_ = Singleton<info_network>.Inst.relogin_token;

        deliver(snd);
    }

    // controll lobby state(enter, leave)
    public void lobby_start(bool check_receipt_)
    {
        req.lobby_start snd = new req.lobby_start();

        snd.super.header_size_ = getSize(snd);
        snd.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_LOBBY_START;
        snd.check_receipt_ = check_receipt_;
        deliver(snd);
    }

	//In-App Billing receipt
	public void receipt_of_android(string orderId, string productId, string purchaseToken)
	{
		req.receipt_of_android snd = new req.receipt_of_android();

        Dictionary<string, string> dic = new Dictionary<string, string>();
        // When orderId is null or empty, the purchase token goes under oi instead.
        if(string.IsNullOrEmpty(orderId))
        {
            dic.Add("oi", purchaseToken);
        }
        else
        {
            dic.Add("oi", orderId);
        }


        dic.Add("pi", productId);
        dic.Add("pt", purchaseToken);

        snd.content_ = MiniJSON.Json.Serialize(dic);
		snd.length_ = (UInt16)Convert.ToUInt16 (snd.content_.Length);

		snd.super.header_size_ = getSizeWithJson(snd);
		snd.super.header_size_ += (UInt16)Convert.ToUInt16 (snd.content_.Length);
		snd.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_RECEIPT_OF_ANDROID;

		int cb = snd.super.header_size_ + SIZE_HEADER_SIZE;
		deliverWithSize (snd, cb);
	}
	
	public void confirm_receipt_of_android(string orderId)
	{
		req.confirm_receipt_of_android snd = new req.confirm_receipt_of_android();

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("oi", orderId);

        snd.content_ = MiniJSON.Json.Serialize(dic);
		snd.length_ = (UInt16)Convert.ToUInt16 (snd.content_.Length);
		
		snd.super.header_size_ = getSizeWithJson(snd);
		snd.super.header_size_ += (UInt16)Convert.ToUInt16 (snd.content_.Length);
		snd.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_CONFIRM_RECIPT_OF_ANDROID;

		int cb = snd.super.header_size_ + SIZE_HEADER_SIZE;
		deliverWithSize (snd, cb);
	}

    public void receipt_of_ios(string productId, string purchaseToken)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("pi", productId);
        dic.Add("pt", purchaseToken);

        string str = MiniJSON.Json.Serialize(dic);
        // Number of 999-character chunks, rounded up. Example: 2100 characters give 2 + 1 = 3
        // chunks of 999, 999 and 102.
        int count = str.Length / 999;
        if (str.Length % 999 > 0) count++;

        for (int i = 0; i < count; ++i)
        {
            req.receipt_of_ios snd = new req.receipt_of_ios();
            // The first chunk uses the receipt type and later chunks the continue type; total_ and
            // cur_ give the count and position.
            if( i == 0) {
               snd.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_RECEIPT_OF_IOS;
            } else {
                snd.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_RECEIPT_OF_IOS_CONTINUE;
            }
            
            snd.total_ = (byte)count;
            snd.cur_ = (byte)i;

            // Every chunk but the last is full; a length that is an exact multiple of 999 gives
            // 999 for the last chunk too.
            if (str.Length >= (i + 1) * 999)
            {
                snd.length_ = 999;
            }
            else
            {
                snd.length_ = (ushort)(str.Length % 999);
            }

            // Each chunk starts at i * 999, so the chunks are contiguous and cover the whole
            // string.
            snd.content_ = str.Substring(i * 999, snd.length_);

            snd.super.header_size_ = getSizeWithJson(snd);
            snd.super.header_size_ += snd.length_;

            // Each chunk is its own pooled buffer and queued send, so the chunks go out in loop
            // order through Network's write queue.
            deliverWithSize(snd, snd.super.header_size_ + SIZE_HEADER_SIZE);
        }
    }


    #region space methods

    /// <summary>
    /// Null until init_gm runs.
    /// </summary>
    public List<gm_cmd> ListCmdLobby
    {
        get
        {
            return _list_gm_lobby;
        }
    }
    public List<gm_cmd> ListCmdP7
    {
        get
        {
            return _list_gm_p7;
        }
    }

    /// <summary>
    /// Each list holds one command that takes one argument, with 1000000000000 as the starting
    /// count.
    /// </summary>
    public void init_gm()
    {     
        _list_gm_lobby = new List<gm_cmd>()
        {            
            new gm_cmd("Chip 얻기", 1, gm_command_chip, "count", 1000000000000)
        };

        _list_gm_p7 = new List<gm_cmd>()
        {
            new gm_cmd("Chip 얻기", 1, gm_command_chip, "count", 1000000000000)
        };
    }
    
    public void gm_command_chip(object[] args)
    {
        gm_command.gold cmd = new gm_command.gold();
        cmd.super.header_size_ = getSize(cmd);
        cmd.super.header_message_type_ = (ushort)cmsg_enum.C_MSG_GM_COMMAND;
        // args[0] is converted to a 64-bit count; Convert.ToInt64 throws on a value it cannot
        // convert.
        cmd.count_ = Convert.ToInt64(args[0]);

        deliver(cmd);
    }
    #endregion

    #region space variables
    /// <summary>
    /// The size of a UInt16: two bytes, the length prefix that header_size_ leaves out.
    /// </summary>
    private static ushort SIZE_HEADER_SIZE = (ushort)System.Runtime.InteropServices.Marshal.SizeOf(typeof(UInt16));
    #endregion
}
