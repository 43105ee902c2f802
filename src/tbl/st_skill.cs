/*
 * Packed record: an st_base header, two flag bytes, a fixed-width name and description, then an
 * icon byte.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace tbl {
  [StructLayout(LayoutKind.Sequential, Pack=1)]
  public struct st_skill {
    public st_base base_;
    public byte enable_;
    public byte target_;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=64)]
    public string name_;
    
    /// <summary>
    /// The description sits inline in a fixed 128-character buffer, between the name and the icon
    /// byte.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]
    public string desc_;
    public byte icon_;
  }

}
