/*
 * Packed message with a msg_header, then a 64-bit gold count and a 32-bit jewel count.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace up {
  [StructLayout(LayoutKind.Sequential, Pack=1)]
  public struct gold_and_jewel {
    public msg_header super;
    public long gold_count_;
    public int jewel_count_;
  }

}
