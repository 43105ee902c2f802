/*
 * Packed message: a msg_header first, then a fixed 65-character inline name, a 64-bit gold count
 * and a 32-bit jewel count.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace up {
  [StructLayout(LayoutKind.Sequential, Pack=1)]
  public struct char_info {
    public msg_header super;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=65)]
    public string name_;
    public long gold_count_;
    public int jewel_count_;
  }

}
