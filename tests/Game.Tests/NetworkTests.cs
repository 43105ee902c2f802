using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetworkTests {
	// The game's Network connected to a loopback listener; returns the server side of it.
	static Socket connect(world w) {
		// Port 0 lets the OS choose a free port, which is read back from LocalEndpoint.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Singleton<Network>.Inst.ConnectToServerAsync("127.0.0.1", (ushort)((IPEndPoint)listener.LocalEndpoint).Port);
		// Blocks until the game connects; the listener is stopped after this one accept.
		Socket s = listener.AcceptSocket();
		listener.Stop();
		// The game's Connected flag can lag behind the accept, so frames are run until it is set.
		w.until(() => Singleton<Network>.Inst.Connected);
		return s;
	}

	/// <summary>
	/// Layout: a 2-byte length counting the type field and the body but not itself, then the 2-byte
	/// type, then a zeroed body, both numbers in machine byte order. For example packet(901, 3) is
	/// 7 bytes with a length of 5.
	/// </summary>
	static byte[] packet(ushort type, int body) {
		byte[] b = new byte[4 + body];
		BitConverter.TryWriteBytes(new Span<byte>(b, 0, 2), (ushort)(2 + body));
		BitConverter.TryWriteBytes(new Span<byte>(b, 2, 2), type);
		return b;
	}

	[Fact]
	public void frames_whole_packets_from_joined_and_split_reads() {
		using (world w = new world(false)) {
			Socket s = connect(w);
			// Frames of 7 and 6 bytes go in one 13-byte send, so one read must be cut into two
			// packets.
			byte[] two = new byte[13];
			packet(901, 3).CopyTo(two, 0);
			packet(902, 2).CopyTo(two, 7);
			s.Send(two);
			// A 14-byte frame sent as 5 then 9 bytes with a pause, so the client first holds the
			// header and one body byte and must wait for the rest.
			byte[] split = packet(903, 10);
			s.Send(split, 0, 5, SocketFlags.None);
			Thread.Sleep(200);
			s.Send(split, 5, 9, SocketFlags.None);
			w.until(() => w.log.Contains("No have func : 903"));
			Assert.True(w.log.IndexOf("No have func : 901") < w.log.IndexOf("No have func : 902"));
			// Type 902 must be parsed exactly once, not again when the split frame is handled.
			Assert.Equal(1, w.count("No have func : 902"));
			s.Close();
		}
	}

	[Fact]
	public void drops_a_connection_whose_length_can_never_fit() {
		using (world w = new world(false)) {
			Socket s = connect(w);
			// A length of 0xFFFF plus the 2-byte prefix is the 65537 the log reports, more than
			// the client accepts, so it disconnects itself.
			s.Send(new byte[] { 0xFF, 0xFF, 1, 0 });
			w.until(() => w.log.Contains("Execute Disconnect CMD"));
			Assert.Contains("invalid packet size : 65537", w.log);
			Assert.False(Singleton<Network>.Inst.Connected);
			s.Close();
		}
	}

	static byte[] receive(Socket s, int count) {
		byte[] b = new byte[count];
		// Receive can return fewer bytes than asked, so it is called until all count bytes have
		// arrived.
		for (int got = 0; got < count; ) got += s.Receive(b, got, count - got, SocketFlags.None);
		return b;
	}

	[Fact]
	public void packet_sizes_leave_out_the_prefix_and_the_json_reserve() {
		using (world w = new world(false)) {
			Socket s = connect(w);
			Singleton<PacketSend>.Inst.ping();
			byte[] ping = receive(s, 5);
			// A ping is 5 bytes: a length of 3 covers the type and a one-byte body.
			Assert.Equal(3, BitConverter.ToUInt16(ping, 0));
			Assert.Equal((ushort)cmsg_enum.C_MSG_PING, BitConverter.ToUInt16(ping, 2));

			Singleton<PacketSend>.Inst.login_by_guest("gid1", "pt1");
			string json = "{\"gid\":\"gid1\",\"dt\":\"android\",\"pt\":\"pt1\"}";
			byte[] head = receive(s, 6);
			// The length counts the type, the 2-byte JSON length and the JSON but not the prefix:
			// this 40-character JSON gives 44.
			Assert.Equal(4 + json.Length, BitConverter.ToUInt16(head, 0));
			Assert.Equal(json.Length, BitConverter.ToUInt16(head, 4));
			Assert.Equal(json, System.Text.Encoding.ASCII.GetString(receive(s, json.Length)));
			// Nothing may follow the JSON, so a receive with a short timeout must throw.
			s.ReceiveTimeout = 300;
			Assert.Throws<SocketException>(() => s.Receive(new byte[1]));
			s.Close();
		}
	}
}
