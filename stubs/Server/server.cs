// Stand-in for the game's servers: one TCP port on 127.0.0.1 plays the switch, load balance and
// proxy servers with the game's packet structs. It prints a line for every packet it gets, and a
// typed "drop" closes every client connection.
// Options: --port N (10041), --version N (the least client version taken, 0), --ping N (ping_time_sec_, 5).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;

public class server {
	class user {
		public string nickname;
		public long chips;
	}

	TcpListener listener_;
	List<TcpClient> clients_ = new List<TcpClient>();
	uint min_version_;
	ushort ping_sec_;
	Dictionary<string, user> users_ = new Dictionary<string, user>();
	Dictionary<ulong, user> sessions_ = new Dictionary<ulong, user>();
	HashSet<string> orders_ = new HashSet<string>();
	Random random_ = new Random();
	public int pings;

	public server(int port = 10041, uint min_version = 0, ushort ping_sec = 5) {
		min_version_ = min_version;
		ping_sec_ = ping_sec;
		listener_ = new TcpListener(IPAddress.Loopback, port);
		listener_.Start();
		new Thread(accept_) { IsBackground = true }.Start();
		Console.WriteLine("server: listening on " + listener_.LocalEndpoint);
	}

	public static void Main(string[] args) {
		int port = 10041;
		uint version = 0;
		ushort ping = 5;
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--port") port = int.Parse(args[i + 1]);
			else if (args[i] == "--version") version = uint.Parse(args[i + 1]);
			else if (args[i] == "--ping") ping = ushort.Parse(args[i + 1]);
		}
		server s = new server(port, version, ping);
		string line;
		while ((line = Console.ReadLine()) != null)
			if (line.Trim() == "drop") s.drop();
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Chips of the user with this nickname.</summary>
	public long chips_of(string nickname) {
		lock (users_) {
			foreach (user u in users_.Values)
				if (u.nickname == nickname) return u.chips;
		}
		return 0;
	}

	public void drop() {
		lock (clients_) {
			foreach (TcpClient c in clients_) c.Close();
			clients_.Clear();
		}
		Console.WriteLine("server: dropped every connection");
	}

	public void stop() {
		listener_.Stop();
		drop();
	}

	void accept_() {
		try {
			while (true) {
				TcpClient c = listener_.AcceptTcpClient();
				lock (clients_) clients_.Add(c);
				new Thread(() => serve_(c)) { IsBackground = true }.Start();
			}
		}
		catch (Exception) {
			// stopped
		}
	}

	// What one connection holds: its user, the login waiting for a nickname, iOS receipt chunks.
	class session {
		public NetworkStream stream;
		public user user;
		public ushort pending_type;
		public string receipt = "";
	}

	void serve_(TcpClient c) {
		byte[] buf = new byte[10240];
		try {
			session s = new session { stream = c.GetStream() };
			while (true) {
				if (!read_(s.stream, buf, 0, 2)) break;
				int size = BitConverter.ToUInt16(buf, 0);
				Array.Clear(buf, 2, buf.Length - 2);
				if (!read_(s.stream, buf, 2, size)) break;
				if (!handle_(s, buf)) {
					// A handoff: the client goes on to the next server and closes this connection
					// itself; the server closes it after a second at the latest.
					c.Client.Poll(1000000, SelectMode.SelectRead);
					break;
				}
			}
		}
		catch (Exception e) {
			// A closed connection ends here; anything else is printed.
			if (!(e is IOException || e is ObjectDisposedException || e is InvalidOperationException))
				Console.WriteLine("server: " + e);
		}
		c.Close();
	}

	static bool read_(Stream stream, byte[] buf, int offset, int count) {
		while (count > 0) {
			int n = stream.Read(buf, offset, count);
			if (n <= 0) return false;
			offset += n;
			count -= n;
		}
		return true;
	}

	static T get_<T>(byte[] buf) where T : struct { return PacketUtil.DeSerialize<T>(buf); }

	// One line a packet: its type and its fields.
	static void print_(cmsg_enum type, object packet) {
		string line = "recv " + type;
		foreach (FieldInfo f in packet.GetType().GetFields())
			if (f.Name != "super") line += " " + f.Name + "=" + f.GetValue(packet);
		Console.WriteLine(line);
	}

	// A reply takes the request's message type, unless another is named.
	void send_(session s, ushort type, object packet) {
		byte[] bytes = PacketUtil.RawSerialize(packet);
		BitConverter.TryWriteBytes(new Span<byte>(bytes, 0, 2), (ushort)(bytes.Length - 2));
		BitConverter.TryWriteBytes(new Span<byte>(bytes, 2, 2), type);
		lock (s) s.stream.Write(bytes, 0, bytes.Length);
	}

	uint own_address_() {
		byte[] b = ((IPEndPoint)listener_.LocalEndpoint).Address.GetAddressBytes();
		return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
	}

	ushort own_port_() { return (ushort)((IPEndPoint)listener_.LocalEndpoint).Port; }

	/// <summary>False once the connection is to be closed.</summary>
	bool handle_(session s, byte[] buf) {
		ushort type = get_<msg_header>(buf).header_message_type_;
		switch ((cmsg_enum)type) {
		case cmsg_enum.C_MSG_SERVER_SWITCH:
			print_((cmsg_enum)type, get_<req.sv_version>(buf));
			send_(s, type, new res.sv_version { loadbalance_ip_ = own_address_(), loadbalance_port_ = own_port_() });
			return false;
		case cmsg_enum.C_MSG_PROXY_INFO:
			print_((cmsg_enum)type, get_<req.proxy_info>(buf));
			send_(s, type, new res.proxy_info { host_ = own_address_(), port_ = own_port_() });
			return false;
		case cmsg_enum.C_MSG_VERSION: {
			req.version r = get_<req.version>(buf);
			print_((cmsg_enum)type, r);
			error_type result = r.ver_ >= min_version_ ? error_type.E_SUCCESS : error_type.E_OLD_VERSION;
			send_(s, type, new res.version { result_ = (ushort)result, ping_time_sec_ = ping_sec_ });
			break;
		}
		case cmsg_enum.C_MSG_CREATE_GUEST_ID: {
			print_((cmsg_enum)type, get_<req.create_guest_id>(buf));
			string gid = Guid.NewGuid().ToString("N");
			lock (users_) users_["guest:" + gid] = new user();
			send_(s, type, new res.create_guest_id { guest_id_ = gid });
			break;
		}
		case cmsg_enum.C_MSG_LOGIN_BY_GUEST_ID:
			login_(s, type, "guest:", "gid", get_<req.login_by_guest_id>(buf).buffer_, false);
			break;
		case cmsg_enum.C_MSG_LOGIN_BY_FACEBOOK:
			login_(s, type, "facebook:", "at", get_<req.login_by_facebook>(buf).buffer_, true);
			break;
		case cmsg_enum.C_MSG_LOGIN_BY_GOOGLE:
			login_(s, type, "google:", "token", get_<req.login_by_google>(buf).buffer_, true);
			break;
		case cmsg_enum.C_MSG_CREATE_NICKNAME: {
			req.create_nickname r = get_<req.create_nickname>(buf);
			print_((cmsg_enum)type, r);
			if (s.user == null || s.pending_type == 0) break;
			s.user.nickname = r.name_;
			logged_in_(s, s.pending_type);
			break;
		}
		case cmsg_enum.C_MSG_RELOGIN: {
			req.relogin r = get_<req.relogin>(buf);
			print_((cmsg_enum)type, r);
			lock (users_) sessions_.TryGetValue(r.token_, out s.user);
			send_(s, type, new res.relogin { result_ = (ushort)(s.user != null ? error_type.E_SUCCESS : error_type.E_BAD_TOKEN) });
			break;
		}
		case cmsg_enum.C_MSG_PING:
			Interlocked.Increment(ref pings);
			print_((cmsg_enum)type, get_<req.ping>(buf));
			break;
		case cmsg_enum.C_MSG_LOBBY_START:
			print_((cmsg_enum)type, get_<req.lobby_start>(buf));
			break;
		case cmsg_enum.C_MSG_RECEIPT_OF_ANDROID: {
			req.receipt_of_android r = get_<req.receipt_of_android>(buf);
			print_((cmsg_enum)type, r);
			lock (orders_) orders_.Add(json_(r.content_, "oi"));
			send_(s, type, new res.receipt_of_android());
			break;
		}
		case cmsg_enum.C_MSG_CONFIRM_RECIPT_OF_ANDROID: {
			req.confirm_receipt_of_android r = get_<req.confirm_receipt_of_android>(buf);
			print_((cmsg_enum)type, r);
			bool kept;
			lock (orders_) kept = orders_.Remove(json_(r.content_, "oi"));
			send_(s, type, new res.confirm_receipt_of_android { result_ = (ushort)(kept ? error_type.E_SUCCESS : error_type.E_NO_ORDER) });
			break;
		}
		case cmsg_enum.C_MSG_RECEIPT_OF_IOS:
		case cmsg_enum.C_MSG_RECEIPT_OF_IOS_CONTINUE: {
			req.receipt_of_ios r = get_<req.receipt_of_ios>(buf);
			print_((cmsg_enum)type, r);
			if (type == (ushort)cmsg_enum.C_MSG_RECEIPT_OF_IOS) s.receipt = "";
			s.receipt += r.content_.Substring(0, r.length_);
			if (r.cur_ + 1 < r.total_) break;
			Console.WriteLine("server: ios receipt " + s.receipt);
			send_(s, (ushort)cmsg_enum.C_MSG_RECEIPT_OF_IOS_CONTINUE, new res.receipt_of_ios());
			break;
		}
		case cmsg_enum.C_MSG_GM_COMMAND: {
			gm_command.gold r = get_<gm_command.gold>(buf);
			print_((cmsg_enum)type, r);
			if (s.user != null) lock (users_) s.user.chips += r.count_;
			send_(s, type, new res.gm_command_result { result_ = (ushort)(s.user != null ? error_type.E_SUCCESS : error_type.E_NO_USER) });
			break;
		}
		default:
			Console.WriteLine("recv " + (cmsg_enum)type);
			break;
		}
		return true;
	}

	static string json_(string text, string key) {
		JsonElement value;
		using (JsonDocument doc = JsonDocument.Parse(text))
			return doc.RootElement.TryGetProperty(key, out value) ? value.ToString() : null;
	}

	// A guest id must be known; a Facebook or Google account is made at its first login.
	void login_(session s, ushort type, string kind, string key, string text, bool create) {
		Console.WriteLine("recv " + (cmsg_enum)type + " " + text);
		string id = kind + json_(text, key);
		user u;
		lock (users_) {
			if (!users_.TryGetValue(id, out u) && create) users_[id] = u = new user();
		}
		if (u == null) {
			send_(s, type, new res.login_result { result_ = (ushort)error_type.E_NO_USER });
			return;
		}
		s.user = u;
		if (u.nickname == null) {
			s.pending_type = type;
			send_(s, type, new res.login_result { please_create_nickname_ = true });
			return;
		}
		logged_in_(s, type);
	}

	void logged_in_(session s, ushort type) {
		ulong token;
		lock (users_) {
			token = (ulong)random_.NextInt64(1, long.MaxValue);
			sessions_[token] = s.user;
		}
		s.pending_type = 0;
		send_(s, type, new res.login_result { token_ = token });
		send_(s, (ushort)cmsg_enum.C_MSG_LOBBY_ENTER, new up.lobby_enter());
	}
}
