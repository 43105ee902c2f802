/*
 * Packed message made of a msg_header followed by one signed byte field.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace up {
  [StructLayout(LayoutKind.Sequential, Pack=1)]
  public struct lobby_enter {
    public msg_header super;

    public sbyte dummy_;
  }

}
