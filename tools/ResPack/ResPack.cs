using System;
using Library;

namespace ResPack
{
  /// <summary>
  /// ResPack archive file...: makes the archive anew and packs the files into it, compressed.
  /// </summary>
  public class ResPack
  {
    public static int Main(string[] args)
    {
      try
      {
        string[] Files = new string[args.Length - 1];
        Array.Copy(args, 1, Files, 0, Files.Length);
        ResFile R = new ResFile();
        R.Make(args[0]);
        R.Insert(args[0], Files, ResCompress.LZW);
        return 0;
      }
      catch (Exception e)
      {
        Console.Error.WriteLine("ResPack: " + e.Message);
        return 1;
      }
    }
  }
}
