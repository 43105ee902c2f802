/*
 * Lays out packet headers with Pack=1, so msg_header is four bytes with no padding: a size, then a
 * message type.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The length prefix of every packet: the bytes that follow it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct size_header {
	public UInt16 header_size_;
}

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct msg_header {
	public UInt16 header_size_;
	public UInt16 header_message_type_;
}

/// <summary>
/// Each value is one more than the one before, so C_MSG_VERSION is 3; inserting a name renumbers
/// all after it.
/// </summary>
public enum cmsg_enum : ushort {
	C_MSG_SERVER_SWITCH = 1,
	C_MSG_PROXY_INFO,
	C_MSG_VERSION,
	C_MSG_PING,
	C_MSG_REQ_LOGIN_FACEBOOK,
	C_MSG_CREATE_GUEST_ID,
	C_MSG_LOGIN_BY_GUEST_ID,
	C_MSG_LOGIN_BY_FACEBOOK,
	C_MSG_LOGIN_BY_GOOGLE,
	C_MSG_CREATE_NICKNAME,
	C_MSG_RELOGIN,
	C_MSG_LOBBY_ENTER,
	C_MSG_LOBBY_START,
	C_MSG_GAME_END,
	C_MSG_RECEIPT_OF_ANDROID,
	C_MSG_CONFIRM_RECIPT_OF_ANDROID,
	C_MSG_RECEIPT_OF_IOS,
	C_MSG_RECEIPT_OF_IOS_CONTINUE,
	C_MSG_GM_COMMAND,
}
