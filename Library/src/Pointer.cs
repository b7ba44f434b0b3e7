using System;
using System.Runtime.InteropServices;

namespace Library
{
  /// <summary>
  /// Copies unmanaged memory, such as the bits of a locked bitmap, into a managed array.
  /// </summary>
  public class Pointer
  {
    public static object GetByte(IntPtr P, int Count)
    {
      byte[] Result = new byte[Count];
      Marshal.Copy(P, Result, 0, Count);
      return Result;
    }

    public static object GetInt32(IntPtr P, int Count)
    {
      int[] Result = new int[Count];
      Marshal.Copy(P, Result, 0, Count);
      return Result;
    }
  }
}
