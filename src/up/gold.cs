/*
 * Packed message carrying a msg_header followed by a single 64-bit count.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace up {
  [StructLayout(LayoutKind.Sequential, Pack=1)]
  public struct gold {
    public msg_header super;
    public long count_;
  }

}
