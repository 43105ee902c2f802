/*
 * Packed message made of a msg_header followed by one unsigned byte field.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace up {
  [StructLayout(LayoutKind.Sequential, Pack=1)]
  public struct goto_lobby {
    public msg_header super;

    public byte dummy_;
  }

}
