using System;
using System.Drawing;
using System.IO;

namespace Library
{
  public class Picture
  {
    /// <summary>
    /// Loads an image through a copy in memory, so the file is not kept open and can be deleted.
    /// </summary>
    public static Bitmap SafeLoad(string fname)
    {
      MemoryStream M = new MemoryStream(File.ReadAllBytes(fname));
      Image I = Image.FromStream(M);
      Bitmap Result = new Bitmap(I);
      I.Dispose();
      M.Close();
      return Result;
    }
  }
}
