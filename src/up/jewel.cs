/*
 * Packed message carrying a msg_header followed by one 32-bit count.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace up {
  [StructLayout(LayoutKind.Sequential, Pack=1)]
  public struct jewel {
    public msg_header super;
    public int count_;
  }

}
