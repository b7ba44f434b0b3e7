using System;
using System.Text;
using Library;

namespace Library
{
  public class ResFileDirName
  {
    public static int Length
    { get
      {
        return 16 + 8;
      }
    }

    /// <summary>
    /// Keeps only the part after the last backslash or slash, then trims characters and appends "..." until
    /// the UTF-8 byte count fits Length.
    /// </summary>
    public static string Name(string Input)
    {
      string Result = Input.Substring(Input.LastIndexOfAny(new char[] {'\\', '/'})+1);
      string Temp = Result;
      UTF8Encoding UTF8 = new UTF8Encoding();
      int Max = Length;

      while (UTF8.GetByteCount(Temp) > Max)
      {
        Result = Result.Substring(0, Result.Length-1);
        Temp = Result; Temp += "...";
      }

      return Temp;
    }
  }
}
