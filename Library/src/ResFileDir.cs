/*
 * Keeps an archive's directory as a list of ResFileDirEntry records. On disk the directory sits at
 * the end of the file: the fixed-size records come first, then a 4-byte entry count as the last
 * bytes.
 */
using System;
using System.IO;
using Library;
using System.Collections;

namespace Library
{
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
      long Pos = F.Length;
      Pos -= 4;
      F.Seek(Pos, SeekOrigin.Begin);
      int Count = ByteStream.GetInt32(F);

      if ((Count < 0) || (Count > Pos / ResFileDirEntry.Length))
      {
        throw new Exception("Library.ResFileDir - Invalid resource file directory");
      }

      if (Count != 0)
      {
        // With 45-byte records, a 1000-byte file and a count of 2, the count sits at offset 996
        // and the records start at 996 - 90 = 906.
        Pos -= Count*ResFileDirEntry.Length;
        F.Seek(Pos, SeekOrigin.Begin);

        for (int P=0; P<Count; P++)
        {
          ResFileDirEntry E = new ResFileDirEntry();
          E.Read(F);
          Directory.Add(E);
        }
      }
    }

    /// <summary>
    /// Writes at the stream's current position, so the caller places the stream after the data. The
    /// count goes last, which is where Read looks for it.
    /// </summary>
    public void Write(FileStream F)
    {
      int Count = Directory.Count;

      if (Count != 0)
      {
        for (int J=0; J<Count; J++)
        {
          ResFileDirEntry E = (ResFileDirEntry)Directory[J];
          E.Write(F);
        }
      }

      ByteStream.PutInt32(F, Count);
    }
  }
}
