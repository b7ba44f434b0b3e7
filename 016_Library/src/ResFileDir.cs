using System;
using System.IO;
using Library;
using System.Collections;

namespace Library
{
  /// <summary>
  /// Directory sits at the end of the archive, followed by a 32-bit entry count as the last four
  /// bytes.
  /// </summary>
  public class ResFileDir
  {
    public ArrayList Directory;

    public ResFileDir()
    {
      Directory = new ArrayList();
    }

    public void Read(FileStream F)
    {
      Directory.Clear();
      long I = F.Length;
      I -= 4;
      F.Seek(I, SeekOrigin.Begin);
      int J = ByteStream.GetInt32(F);

      // The count cannot exceed the number of whole entries that fit before the count field.
      if ((J < 0) || (J > I / ResFileDirEntry.Length))
      {
        throw new Exception("Library.ResFileDir - Invalid resource file directory");
      }

      if (J != 0)
      {
        // Entries are stored back to back immediately before the count.
        I -= J*ResFileDirEntry.Length;
        F.Seek(I, SeekOrigin.Begin);

        for (int P=0; P<J; P++)
        {
          ResFileDirEntry E = new ResFileDirEntry();
          E.Read(F);
          Directory.Add(E);
        }
      }
    }

    public void Write(FileStream F)
    {
      int I = Directory.Count;

      if (I != 0)
      {
        for (int J=0; J<I; J++)
        {
          ResFileDirEntry E = (ResFileDirEntry)Directory[J];
          E.Write(F);
        }
      }

      // Written even when empty, so a fresh archive still ends with a count of zero.
      ByteStream.PutInt32(F, I);
    }
  }
}
