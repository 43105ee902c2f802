/*
 * Packed record holding an st_base header, then six int rate fields and six int price fields, one
 * of each for grades one through six.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace tbl {
  /// <summary>
  /// Pack=1 removes padding, so the twelve ints follow the header back to back in declaration
  /// order.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack=1)]
  public struct st_figure_levelup {
    public st_base base_;
    public int rate_grade1_;
    public int rate_grade2_;
    public int rate_grade3_;
    public int rate_grade4_;
    public int rate_grade5_;
    public int rate_grade6_;
    public int price_grade1_;
    public int price_grade2_;
    public int price_grade3_;
    public int price_grade4_;
    public int price_grade5_;
    public int price_grade6_;              
  }

}
