/*
 * Packed record: an st_base header, an enable byte, then three fixed-width inline strings of 64,
 * 128 and 32 characters.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace tbl {
  [StructLayout(LayoutKind.Sequential, Pack=1)]
  public struct st_tile {
    public st_base base_;
    public byte enable_;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=64)]
    public string name_;
    
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]
    public string desc_;

    /// <summary>
    /// res_name_ always takes 32 characters in the layout, whatever the string's length.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
    public string res_name_;    
  }

}
