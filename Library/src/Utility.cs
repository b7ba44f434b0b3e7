using System;
using System.Drawing;

namespace Library
{
  public class Utility
  {
    public static void Swap(ref int A, ref int B)
    {
      int T = A;
      A = B;
      B = T;
    }

    /// <summary>
    /// Swaps the width and the height.
    /// </summary>
    public static void Swap(ref Size S)
    {
      S = new Size(S.Height, S.Width);
    }
  }
}
