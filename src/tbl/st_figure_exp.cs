/*
 * Describes a packed, padding-free record layout: an st_base header followed by two ints.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace tbl {
  [StructLayout(LayoutKind.Sequential, Pack=1)]
  public struct st_figure_exp {
    public st_base base_;
    public int need_;
    public int accum_;                
  }

}
