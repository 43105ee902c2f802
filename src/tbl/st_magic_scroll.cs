/*
 * Packed record of byte flags, an int price, fixed-width text fields, a ushort effect value and an
 * icon byte, after an st_base header.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace tbl {
  [StructLayout(LayoutKind.Sequential, Pack=1)]
  public struct st_magic_scroll {
    public st_base base_;
    public byte enable_;
    public byte grade_;
    public byte is_synthesis_;
    public byte is_sell_;
    public int sell_price_;

    /// <summary>
    /// ByValTStr keeps the name inline in a fixed 64-character buffer, so the struct size does not
    /// change with the text's length.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=64)]
    public string name_;

    public ushort effect_;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]
    public string desc_;
    public byte icon_;
  }

}
