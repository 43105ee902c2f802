/*
 * Defines fixed-layout structs for network messages and data-table rows, grouped into namespaces
 * by message kind. Every message struct starts with a msg_header field named super, and every row
 * struct in tbl starts with an st_base holding a 16-bit index_. Sequential layout with Pack=1
 * places fields in declaration order with no alignment padding, so reordering, retyping or
 * resizing any field moves the offset of every later field. Strings are inline ByValTStr buffers
 * of fixed length, so each struct has a constant marshaled size no matter what text it carries.
 */
namespace gm_command {
/// <summary>
/// Pack=1 removes padding, so the 8-byte count_ begins right after the header rather than at the
/// next 8-byte boundary.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct gold
{
	public msg_header super;	// protocol.GMCOMMAND, gm_command.GOLD
	/// <summary>
	/// Int64 makes this payload 8 bytes; jewel's count_ is a 32-bit int, so the two otherwise
	/// similar messages carry payloads of 8 and 4 bytes.
	/// </summary>
	public  System.Int64 count_;
};
} // end of gm_command

namespace gm_command {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct jewel
{
	public msg_header super;	// protocol.GMCOMMAND, gm_command.JEWEL
	public int count_;
};
} // end of gm_command

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct confirm_receipt_of_android
{
	public msg_header super;	// protocol.REQ, req.CONFIRM_RECEIPT_OF_ANDROID
	/// <summary>
	/// length_ is an ordinary field; marshaling fills content_ from the string but never sets
	/// length_, so whoever builds the message must keep the two consistent.
	/// </summary>
	public System.UInt16 length_;
	/// <summary>
	/// ByValTStr reserves all 1000 slots inline however short the string is; a longer string is cut
	/// to 999 characters because the last slot holds the terminating null.
	/// </summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 1000)]
	public string content_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct create_guest_id
{
	public msg_header super;	// protocol.REQ, req.CREATE_GUEST_ID
	/// <summary>
	/// The payload is one byte, so this struct is exactly one byte larger than msg_header; req.ping
	/// has the same shape.
	/// </summary>
	public byte dummy_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct create_nickname
{
	public msg_header super;	// protocol.REQ, req.CREATE_NICKNAME
	/// <summary>
	/// 51 slots hold at most 50 characters of name plus the null terminator; anything longer is
	/// truncated on marshaling.
	/// </summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 51)]
	public string name_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct game_end
{
	public msg_header super;	// protocol.REQ, req.GAME_END
	public System.UInt16 lobby_index_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct lobby_start
{
	public msg_header super;	// protocol.REQ, req.LOBBY_START
	/// <summary>
	/// I1 marshals the bool as a single byte; without it the default four-byte BOOL would be used
	/// and the struct would grow by three bytes.
	/// </summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
	public bool check_receipt_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct login_by_facebook
{
	public msg_header super;	// protocol.REQ, req.LOGIN_BY_FACEBOOK
	/// <summary>
	/// Same payload as the other login_by_ requests, a 16-bit length followed by a 1000-character
	/// buffer, so only the header values noted beside super tell them apart.
	/// </summary>
	public System.UInt16 length_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 1000)]
	public string buffer_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct login_by_google
{
	public msg_header super;	// protocol.REQ, req.LOGIN_BY_GOOGLE
	public System.UInt16 length_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 1000)]
	public string buffer_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct login_by_guest_id
{
	public msg_header super;	// protocol.REQ, req.LOGIN_BY_GUEST_ID
	public System.UInt16 length_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 1000)]
	public string buffer_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct login_by_id
{
	public msg_header super;	// protocol.REQ, req.LOGIN_BY_ID
	public System.UInt16 length_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 1000)]
	public string buffer_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct ping
{
	public msg_header super;	// protocol.REQ, req.PING
	public byte dummy_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct proxy_info
{
	public msg_header super;	// protocol.REQ, req.PROXY_INFO
	/// <summary>
	/// ver_ is an unsigned 32-bit value; req.version and req.sv_version carry a payload of the same
	/// shape and size.
	/// </summary>
	public System.UInt32 ver_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct receipt_of_android
{
	public msg_header super;	// protocol.REQ, req.RECEIPT_OF_ANDROID
	public System.UInt16 length_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 1000)]
	public string content_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct receipt_of_ios
{
	public msg_header super;	// protocol.REQ, req.RECEIPT_OF_IOS
	/// <summary>
	/// total_ and cur_ are single bytes, so each ranges from 0 to 255; with length_ after them,
	/// content_ starts 4 bytes after the header.
	/// </summary>
	public byte total_;
	public byte cur_;
	public System.UInt16 length_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 1000)]
	public string content_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct relogin
{
	public msg_header super;	// protocol.REQ, req.RELOGIN
	/// <summary>
	/// token_ is unsigned 64-bit, the same width as token_ in res.login_result.
	/// </summary>
	public System.UInt64 token_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct sv_version
{
	public msg_header super;	// protocol.REQ, req.SV_VERSION
	public System.UInt32 version_;
};
} // end of req

namespace req {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct version
{
	public msg_header super;	// protocol.REQ, req.VERSION
	public System.UInt32 ver_;
};
} // end of req

namespace res {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct common_result
{
	public msg_header super;	// protocol.RES, res.COMMON_RESULT
	/// <summary>
	/// Most res structs begin their payload with a 16-bit result_; common_result carries nothing
	/// beyond it, so its payload is 2 bytes.
	/// </summary>
	public System.UInt16 result_;
};
} // end of res

namespace res {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct confirm_receipt_of_android
{
	public msg_header super;	// protocol.RES, res.CONFIRM_RECEIPT_OF_ANDROID
	public System.UInt16 result_;
};
} // end of res

namespace res {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct create_guest_id
{
	public msg_header super;	// protocol.RES, res.CREATE_GUEST_ID
	public System.UInt16 result_;
	/// <summary>
	/// 33 slots hold at most 32 characters plus the null terminator.
	/// </summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 33)]
	public string guest_id_;
};
} // end of res

namespace res {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct gm_command_result
{
	public msg_header super;	// protocol.RES, res.GM_COMMAND_RESULT
	public System.UInt16 result_;
};
} // end of res

namespace res {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct login_result
{
	public msg_header super;	// protocol.RES, res.LOGIN_RESULT
	public System.UInt16 result_;
	/// <summary>
	/// I1 keeps this flag one byte, so with Pack=1 token_ starts 3 bytes after the header (2 for
	/// result_, 1 for the flag) instead of being padded out to an 8-byte boundary.
	/// </summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
	public bool please_create_nickname_;
	public System.UInt64 token_;
};
} // end of res

namespace res {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct logout
{
	public msg_header super;	// protocol.RES, res.LOGOUT
	public System.UInt16 result_;
};
} // end of res

namespace res {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct proxy_info
{
	public msg_header super;	// protocol.RES, res.PROXY_INFO
	public System.UInt16 result_;
	/// <summary>
	/// The payload is 8 bytes with offsets counted from the end of the header: result_ at 0, host_
	/// at 2, port_ at 6.
	/// </summary>
	public System.UInt32 host_;
	public System.UInt16 port_;
};
} // end of res

namespace res {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct receipt_of_android
{
	public msg_header super;	// protocol.RES, res.RECEIPT_OF_ANDROID
	public System.UInt16 result_;
};
} // end of res

namespace res {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct receipt_of_ios
{
	public msg_header super;	// protocol.RES, res.RECEIPT_OF_IOS
	public System.UInt16 result_;
};
} // end of res

namespace res {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct relogin
{
	public msg_header super;	// protocol.RES, res.RELOGIN
	public System.UInt16 result_;
};
} // end of res

namespace res {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct sv_version
{
	public msg_header super;	// protocol.RES, res.SV_VERSION
	public System.UInt16 result_;
	public byte status_;
	/// <summary>
	/// Offsets after the header are result_ 0, status_ 2, loadbalance_ip_ 3 and loadbalance_port_
	/// 7, for a 9-byte payload with no padding.
	/// </summary>
	public System.UInt32 loadbalance_ip_;
	public System.UInt16 loadbalance_port_;
};
} // end of res

namespace res {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct version
{
	public msg_header super;	// protocol.RES, res.VERSION
	public System.UInt16 result_;
	/// <summary>
	/// The payload is 4 bytes, result_ followed by ping_time_sec_, both unsigned 16-bit.
	/// </summary>
	public System.UInt16 ping_time_sec_;
};
} // end of res

namespace serverswitch {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct add
{
	public msg_header super;	// protocol.SERVER_SWITCH, serverswitch.ADD
	/// <summary>
	/// A 32-bit revision_ leads the payload of add, modify and remove alike; add follows it with
	/// one status byte, modify with two, and remove with none.
	/// </summary>
	public System.UInt32 revision_;
	public byte status_;
};
} // end of serverswitch

namespace serverswitch {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct auth
{
	/// <summary>
	/// No fields besides the header, so the marshaled size of this struct equals that of
	/// msg_header.
	/// </summary>
	public msg_header super;	// protocol.SERVER_SWITCH, serverswitch.AUTH
};
} // end of serverswitch

namespace serverswitch {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct modify
{
	public msg_header super;	// protocol.SERVER_SWITCH, serverswitch.MODIFY
	public System.UInt32 revision_;
	public byte old_status_;
	public byte new_status_;
};
} // end of serverswitch

namespace serverswitch {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct remove
{
	public msg_header super;	// protocol.SERVER_SWITCH, serverswitch.REMOVE
	public System.UInt32 revision_;
};
} // end of serverswitch

namespace tbl {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct st_accessory
{
	/// <summary>
	/// base_ comes first, so index_ fills the first 2 bytes of every row, as in st_dice and
	/// st_figure; st_base is declared later in the file, which C# allows.
	/// </summary>
	public st_base base_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 64)]
	public string name_;
	public byte grade_;
	public byte enable_;
	/// <summary>
	/// With the default ANSI character set a row is 470 bytes: 2 index, 64 name, 2 for grade_ and
	/// enable_, three 130-byte pairs of a 16-bit effect and a 128-character description, then 12
	/// bytes for the sell, reinforce, synthesis and icon fields.
	/// </summary>
	public System.UInt16 effect_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 128)]
	public string desc_;
	public System.UInt16 effect2_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 128)]
	public string desc2_;
	public System.UInt16 effect3_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 128)]
	public string desc3_;
	public byte is_sell_;
	public int sell_price_;
	public byte is_reinforce_;
	public int reinforce_price_;
	public byte is_synthesis_;
	public byte icon_;
};
} // end of tbl

namespace tbl {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct st_base
{
	public System.UInt16 index_;
};
} // end of tbl

namespace tbl {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct st_dice
{
	/// <summary>
	/// Under the default ANSI character set a row is 178 bytes: 2 index, 64 name, 11 bytes from
	/// enable_ through is_reinforce_, 36 for nine ints, 1 icon and 64 for res_name_.
	/// </summary>
	public st_base base_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 64)]
	public string name_;
	public byte enable_;
	public byte is_sell_;
	public int sell_price_;
	public System.UInt16 skill_gage_amount_;
	public System.UInt16 lucky_;
	public byte is_reinforce_;
	/// <summary>
	/// Nine 32-bit ints follow in a fixed order, move, attack and defense, each with suffixes 4, 5
	/// and 6; together they take 36 bytes.
	/// </summary>
	public int move4_;
	public int move5_;
	public int move6_;
	public int attack4_;
	public int attack5_;
	public int attack6_;
	public int defense4_;
	public int defense5_;
	public int defense6_;
	public byte icon_;
	/// <summary>
	/// res_name_ has 64 slots here, at most 63 characters, while st_figure's has only 32.
	/// </summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 64)]
	public string res_name_;
};
} // end of tbl

namespace tbl {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
public struct st_figure
{
	/// <summary>
	/// Under the default ANSI character set a row is 172 bytes: 2 index, 64 name, 8 single-byte
	/// fields, then the mixed int and UInt16 fields through skill_active_, nine move, attack and
	/// defense ints, 1 icon and 32 for res_name_.
	/// </summary>
	public st_base base_;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 64)]
	public string name_;
	public byte enable_;
	public byte size_type_;
	public byte grade_;
	public byte cnt_move_;
	public byte cnt_attack_;
	public byte cnt_defense_;
	public byte is_synthesis_;
	public byte is_sell_;
	/// <summary>
	/// The sell price field here is price_sell_, while st_dice and st_accessory call the same
	/// 32-bit int sell_price_.
	/// </summary>
	public int price_sell_;
	public byte is_reinforce_;
	public int attribute_;
	public int skill_amount_;
	public int skill_max_;
	public int lucky_amount_;
	public int lucky_max_;
	public System.UInt16 skill_passive_;
	public System.UInt16 skill_active_;
	public int move4_;
	public int move5_;
	public int move6_;
	public int attack4_;
	public int attack5_;
	public int attack6_;
	public int defense4_;
	public int defense5_;
	public int defense6_;
	public byte icon_;
	/// <summary>
	/// 32 slots hold at most 31 characters plus the null terminator.
	/// </summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 32)]
	public string res_name_;
};
} // end of tbl
