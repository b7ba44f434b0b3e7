/*
 * Maintains a single-file resource archive laid out as a header, then data blocks back to back,
 * then a directory with its entry count at the very end. Make writes an empty archive. Insert and
 * Delete rebuild the archive into a temp file, copying kept blocks and adding new ones, then swap
 * it in over the original. Extract writes matching entries out to files. Block offsets are never
 * stored: each operation recovers them by starting at the header length and adding each entry's
 * SizeIn in directory order, so block order and directory order must agree. CompIn, CompOut and
 * Test are static so ResLoad can reuse them.
 */
using System;
using System.IO;
using Library;

namespace Library
{
  /// <summary>
  /// Receives 0 to 100; returning true requests cancellation, which surfaces as an exception.
  /// </summary>
  public delegate bool ResFileProgress(int Percent);

  /// <summary>
  /// Keeps no archive state between calls; each public operation opens, reads and closes the
  /// archive itself, and only the Progress callback persists.
  /// </summary>
  public class ResFile
  {
  //------------------------------------------------------------

    protected class ResFileHead : FileHead
    {
      /// <summary>
      /// Head.Length is used throughout as the offset of the first data block.
      /// </summary>
      public ResFileHead() : base(".NETRes", 1, 0) {}
    }

    /// <summary>
    /// Optional; when null, no progress is reported and a cancel can never be requested.
    /// </summary>
    public ResFileProgress Progress;

  //------------------------------------------------------------

    public void Make(string fname)
    {
      // A new archive is just the header followed by an empty directory.
      FileStream F = new FileStream(fname, FileMode.Create, FileAccess.Write);

      ResFileHead Head = new ResFileHead();
      Head.Write(F);

      ResFileDir Dir = new ResFileDir();
      Dir.Write(F);

      F.Close();
    }

  //------------------------------------------------------------

    public void Insert(string fname, string[] rname, ResCompress c)
    {
      // Polled before the archive is opened, so a cancel at 0 leaves everything untouched.
      if ((Progress != null) && Progress(0))
      {
        throw new Exception("Library.ResFile - Break {Cancel request}");
      }

      if (File.Exists(fname))
      {
        FileStream F = new FileStream(fname, FileMode.Open, FileAccess.Read);

        ResFileHead Head = new ResFileHead();
        Head.Test(F);

        ResFileDir DirOld = new ResFileDir();
        DirOld.Read(F);

        int R1 = rname.Length;
        // Check[I] becomes true once rname[I] has claimed an existing entry; the names still false
        // after the copy loop are the ones appended.
        bool[] Check = new bool[R1];
        int I, J;

        // Names are compared after truncation, so two paths with the same trimmed file name count
        // as duplicates, ignoring case.
        for (I=0; I<R1; I++)
        {
          for (J=0; J<I; J++)
          {
            // For example, with rname of {"x/a.txt", "y/A.TXT"} the second name matches the first
            // and the call throws before any temp file is created.
            if (string.Compare(ResFileDirName.Name(rname[I]), ResFileDirName.Name(rname[J]), true) == 0)
            {
              throw new Exception("Library.ResFile - Duplicate name");
            }
          }
        }

        // GetTempFileName creates an empty file, which the FileMode.Create stream then truncates
        // and reuses.
        string Temp = Path.GetTempFileName();
        FileStream T = new FileStream(Temp, FileMode.Create, FileAccess.Write);

        // The header read from the original is written back unchanged, so the rebuilt archive
        // starts the same way.
        Head.Write(T);
        ResFileDir DirNew = new ResFileDir();

        // Data blocks follow the header in directory order; P tracks each block's offset by
        // summing SizeIn.
        int P = Head.Length;
        int D1 = DirOld.Directory.Count;

        for (J=0; J<D1; J++)
        {
          ResFileDirEntry E = (ResFileDirEntry)DirOld.Directory[J];

          // R2 stays -1 when no request names this entry, meaning the entry is kept as it is.
          int R2 = -1;

          for (I=0; I<R1; I++)
          {
            // Check marks each requested name as used so it matches only one existing entry and is
            // not appended again later.
            if (!Check[I])
            {
              if (string.Compare(E.Name, ResFileDirName.Name(rname[I]), true) == 0)
              {
                Check[I] = true;
                R2 = I;
                break;
              }
            }
          }

          if (R2 == -1)
          {
            // Seeks explicitly because reading the directory moved the stream position away from
            // the blocks.
            F.Seek(P, SeekOrigin.Begin);
            int SI = E.SizeIn;
            byte[] Data2 = new byte[SI];
            F.Read(Data2, 0, SI);
            T.Write(Data2, 0, SI);
            // The same entry object is reused; its SizeIn still matches the copied bytes, so the
            // new directory agrees with the new block order.
            DirNew.Directory.Add(E);
          }
          else
          {
            if (File.Exists(rname[R2]))
            {
              ResFileDirEntry D = new ResFileDirEntry();
              // ResIn appends the packed bytes at T's current end and fills D, so the replacement
              // takes the old entry's place in the directory.
              ResIn(rname[R2], D, T, c);
              DirNew.Directory.Add(D);
            }
            else
            {
              throw new Exception("Library.ResFile - Resource \"" + rname[R2] + "\" not found");
            }
          }

          // Advances by the old entry's size even when it was replaced, since P indexes the old
          // file.
          P += E.SizeIn;

          if (Progress != null)
          {
            // Progress spans both loops, old entries first and then new names, so the total is D1
            // + R1.
            int M = ((J + 1)*100)/(D1 + R1);

            if (Progress(M))
            {
              throw new Exception("Library.ResFile - Break {Cancel request}");
            }
          }
        }

        // Names that matched no existing entry are appended after all old blocks, in request
        // order.
        for (I=0; I<R1; I++)
        {
          if (!Check[I])
          {
            if (File.Exists(rname[I]))
            {
              ResFileDirEntry D = new ResFileDirEntry();
              ResIn(rname[I], D, T, c);
              DirNew.Directory.Add(D);
            }
            else
            {
              throw new Exception("Library.ResFile - Resource \"" + rname[I] + "\" not found");
            }
          }

          if (Progress != null)
          {
            // Every request counts toward progress, even one already used as a replacement, so the
            // last step reaches 100. With D1 = 3 and R1 = 2, the copy loop reports 20, 40 and 60,
            // and this loop reports 80 and 100.
            int M = ((D1 + I  + 1)*100)/(D1 + R1);

            if (Progress(M))
            {
              throw new Exception("Library.ResFile - Break {Cancel request}");
            }
          }
        }

        // The directory goes after the last block, which is where ResFileDir.Read looks for it.
        DirNew.Write(T);

        T.Close();
        F.Close();

        // The original is deleted only after the new archive is fully written and closed.
        File.Delete(fname);
        File.Move(Temp, fname);
      }
      else
      {
        throw new Exception("Library.ResFile - Resource file \"" + fname + "\" not found");
      }

      // The final report comes after the swap, so a cancel here raises an exception although the
      // archive has already been replaced.
      if ((Progress != null) && Progress(100))
      {
        throw new Exception("Library.ResFile - Break {Cancel request}");
      }
    }

  //------------------------------------------------------------

    public void Delete(string fname, string[] rname)
    {
      if ((Progress != null) && Progress(0))
      {
        throw new Exception("Library.ResFile - Break {Cancel request}");
      }

      if (File.Exists(fname))
      {
        FileStream F = new FileStream(fname, FileMode.Open, FileAccess.Read);

        ResFileHead Head = new ResFileHead();
        Head.Test(F);

        ResFileDir DirOld = new ResFileDir();
        DirOld.Read(F);

        int R1 = rname.Length;
        bool[] Check = new bool[R1];
        int I, J;

        for (I=0; I<R1; I++)
        {
          for (J=0; J<I; J++)
          {
            if (string.Compare(ResFileDirName.Name(rname[I]), ResFileDirName.Name(rname[J]), true) == 0)
            {
              throw new Exception("Library.ResFile - Duplicate name");
            }
          }
        }

        string Temp = Path.GetTempFileName();
        FileStream T = new FileStream(Temp, FileMode.Create, FileAccess.Write);

        Head.Write(T);
        ResFileDir DirNew = new ResFileDir();

        int P = Head.Length;
        int D1 = DirOld.Directory.Count;

        for (J=0; J<D1; J++)
        {
          ResFileDirEntry E = (ResFileDirEntry)DirOld.Directory[J];

          int R2 = -1;

          for (I=0; I<R1; I++)
          {
            if (!Check[I])
            {
              if (string.Compare(E.Name, ResFileDirName.Name(rname[I]), true) == 0)
              {
                Check[I] = true;
                R2 = I;
                break;
              }
            }
          }

          // Matched entries are simply not copied; P still advances past their bytes, so the new
          // archive is packed without gaps.
          if (R2 == -1)
          {
            F.Seek(P, SeekOrigin.Begin);
            int SI = E.SizeIn;
            byte[] Data2 = new byte[SI];
            F.Read(Data2, 0, SI);
            T.Write(Data2, 0, SI);
            DirNew.Directory.Add(E);
          }

          P += E.SizeIn;

          if (Progress != null)
          {
            // An empty archive skips this loop, so the division by D1 never runs with zero.
            int M = ((J + 1)*100)/D1;

            if (Progress(M))
            {
              throw new Exception("Library.ResFile - Break {Cancel request}");
            }
          }
        }

        // This check runs only after the copy loop, but it still throws before the swap, so an
        // unknown name leaves the original archive in place.
        for (I=0; I<R1; I++)
        {
          if (!Check[I])
          {
            throw new Exception("Library.ResFile - Invalid resource \"" + rname[I] + "\"");
          }
        }

        DirNew.Write(T);

        T.Close();
        F.Close();

        File.Delete(fname);
        File.Move(Temp, fname);
      }
      else
      {
        throw new Exception("Library.ResFile - Resource file \"" + fname + "\" not found");
      }

      if ((Progress != null) && Progress(100))
      {
        throw new Exception("Library.ResFile - Break {Cancel request}");
      }
    }

  //------------------------------------------------------------

    public void Extract(string fname, string[] rname)
    {
      if ((Progress != null) && Progress(0))
      {
        throw new Exception("Library.ResFile - Break {Cancel request}");
      }

      if (File.Exists(fname))
      {
        FileStream F = new FileStream(fname, FileMode.Open, FileAccess.Read);

        ResFileHead Head = new ResFileHead();
        Head.Test(F);

        ResFileDir DirOld = new ResFileDir();
        DirOld.Read(F);

        int R1 = rname.Length;
        bool[] Check = new bool[R1];
        int I, J;

        for (I=0; I<R1; I++)
        {
          for (J=0; J<I; J++)
          {
            if (string.Compare(ResFileDirName.Name(rname[I]), ResFileDirName.Name(rname[J]), true) == 0)
            {
              throw new Exception("Library.ResFile - Duplicate name");
            }
          }
        }

        // No temp file is used here: each entry is written straight to its requested path, so a
        // later failure leaves earlier extractions on disk.
        int P = Head.Length;
        int D1 = DirOld.Directory.Count;

        for (J=0; J<D1; J++)
        {
          ResFileDirEntry E = (ResFileDirEntry)DirOld.Directory[J];

          for (I=0; I<R1; I++)
          {
            if (!Check[I])
            {
              if (string.Compare(E.Name, ResFileDirName.Name(rname[I]), true) == 0)
              {
                Check[I] = true;
                // Seeks to the block start because entries are matched in directory order, not
                // read sequentially.
                F.Seek(P, SeekOrigin.Begin);
                // Output goes to the full requested path, while matching used only its truncated
                // name.
                ResOut(rname[I], E, F);
                break;
              }
            }
          }

          P += E.SizeIn;

          if (Progress != null)
          {
            // Unlike Insert, only directory entries count toward progress here.
            int M = ((J + 1)*100)/D1;

            if (Progress(M))
            {
              throw new Exception("Library.ResFile - Break {Cancel request}");
            }
          }
        }

        for (I=0; I<R1; I++)
        {
          if (!Check[I])
          {
            throw new Exception("Library.ResFile - Invalid resource \"" + rname[I] + "\"");
          }
        }

        F.Close();
      }
      else
      {
        throw new Exception("Library.ResFile - Resource file \"" + fname + "\" not found");
      }

      if ((Progress != null) && Progress(100))
      {
        throw new Exception("Library.ResFile - Break {Cancel request}");
      }
    }

  //------------------------------------------------------------

    public static int Test(FileStream f)
    {
      // Returns the header length, which is the offset of the first data block; ResLoad uses it to
      // skip the headers of outer and nested archives.
      ResFileHead H = new ResFileHead();
      H.Test(f);
      return H.Length;
    }

    /// <summary>
    /// Returns the number of bytes written; empty data writes nothing and returns 0.
    /// </summary>
    public static int CompIn(ResCompress c, byte[] data, FileStream f)
    {
      int Result = 0;
      int I = data.Length;

      if (I > 0)
      {
        // A ResCompress value matching neither case writes nothing and returns 0.
        switch (c)
        {
          case ResCompress.None :
            f.Write(data, 0, I);
            Result = I;
            break;
          case ResCompress.LZW :
            byte[] Temp = CompLZW.CompIn(data);
            Result = Temp.Length;
            f.Write(Temp, 0, Result);
            break;
        }
      }

      return Result;
    }

    public static int CompOut(ResCompress c, byte[] data, FileStream f)
    {
      // Mirrors CompIn, but the result is the unpacked byte count, which ResOut compares against
      // SizeOut.
      int Result = 0;
      int I = data.Length;

      if (I > 0)
      {
        switch (c)
        {
          case ResCompress.None :
            f.Write(data, 0, I);
            Result = I;
            break;
          case ResCompress.LZW :
            byte[] Temp = CompLZW.CompOut(data);
            Result = Temp.Length;
            f.Write(Temp, 0, Result);
            break;
        }
      }

      return Result;
    }

    private void ResIn(string rname, ResFileDirEntry e, FileStream f, ResCompress c)
    {
      // The Name setter truncates, so the entry keeps only the trimmed file name while rname still
      // opens the full path.
      e.Name = rname;
      e.Date = File.GetLastWriteTime(rname);
      FileStream F = new FileStream(rname, FileMode.Open, FileAccess.Read);
      int I = (int)F.Length;
      // The whole resource is read into one buffer before it is checksummed and packed.
      byte[] Temp = new byte[I];
      F.Read(Temp, 0, I);

      // The CRC covers the unpacked bytes, which is what ResOut checks after unpacking.
      CRC16 Chk = new CRC16();
      Chk.Start();
      Chk.DoData(Temp, I);
      Chk.Stop();
      e.CRC = Chk.CRC;

      // SizeOut keeps the original length and SizeIn the stored length; archive offsets always
      // advance by SizeIn.
      e.SizeOut = I;
      e.SizeIn = CompIn(c, Temp, f);

      // The entry is marked with the compression its bytes were written with, even when LZW
      // leaves the size unchanged.
      e.Compress = (byte)c;

      F.Close();
    }

    private void ResOut(string rname, ResFileDirEntry e, FileStream f)
    {
      // Reads from wherever f currently stands, so callers must first seek to the block start, as
      // Extract does.
      int I = e.SizeIn;
      byte[] Temp = new byte[I];
      f.Read(Temp, 0, I);
      FileStream F = new FileStream(rname, FileMode.Create, FileAccess.Write);
      // The stored Compress byte, not any caller choice, selects how the block is unpacked.
      int J = CompOut((ResCompress)e.Compress, Temp, F);
      F.Close();

      // Unpacked size and CRC are checked after writing; a mismatch raises but leaves the written
      // file in place.
      if (J != e.SizeOut)
      {
        throw new Exception("Library.ResFile - Failure for resource \"" + rname + "\"");
      }

      CRC16 Chk = new CRC16();
      // The CRC is recomputed from the file just written, so it covers exactly the bytes on disk.
      Chk.DoFile(rname);

      if (Chk.CRC != e.CRC)
      {
        throw new Exception("Library.ResFile - Failure for resource \"" + rname + "\"");
      }

      // Restores the stored timestamp on all three file times.
      File.SetCreationTime(rname, e.Date);
      File.SetLastWriteTime(rname, e.Date);
      File.SetLastAccessTime(rname, e.Date);
    }

  //------------------------------------------------------------

    public ResFileDir GetDir(string fname)
    {
      // The finally block closes the stream whether Test or Read succeeds or throws.
      ResFileDir Dir = new ResFileDir();

      if (File.Exists(fname))
      {
        FileStream F = new FileStream(fname, FileMode.Open, FileAccess.Read);

        try
        {
          ResFileHead Head = new ResFileHead();
          Head.Test(F);

          Dir.Read(F);
        }
        finally
        {
          F.Close();
        }
      }
      else
      {
        throw new Exception("Library.ResFile - Resource file \"" + fname + "\" not found");
      }

      // The returned directory is detached from the file, so its entries can still be listed after
      // the stream is closed.
      return Dir;
    }

  //------------------------------------------------------------
  }
}
