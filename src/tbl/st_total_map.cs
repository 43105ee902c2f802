/*
 * Packed record pairing an st_base header with a fixed 128-character inline name.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace tbl {
  [StructLayout(LayoutKind.Sequential, Pack=1)]
  public struct st_total_map {
    public st_base base_;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]
    public string name_;
  }

}
