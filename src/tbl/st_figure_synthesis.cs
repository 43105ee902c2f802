/*
 * Packed record: an st_base header followed by a single int price.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace tbl {
  [StructLayout(LayoutKind.Sequential, Pack=1)]
  public struct st_figure_synthesis {
    public st_base base_;
    public int price_;            
  }

}
