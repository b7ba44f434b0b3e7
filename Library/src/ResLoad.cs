/*
 * Extracts one item from a chain of archives named by a '|'-separated path, and loads it as bytes,
 * UTF-8 text or a bitmap. The first segment is a file on disk. Each later segment is looked up in
 * the directory at the end of the current archive region. Entries named in between must be
 * uncompressed archives, which are walked in place. The loaders extract into a temporary file,
 * read it back and delete it.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using Library;

namespace Library
{
  public class ResLoad
  {
  //------------------------------------------------------------

    private DateTime the_date;
    private int the_size;
    private int the_crc;

  //------------------------------------------------------------

    public ResLoad()
    {
      // These keep their initial values when the path is a single plain file, because that case is
      // only copied.
      the_date = DateTime.Now;
      the_size = 0;
      the_crc = 0;
    }

    public DateTime Date
    {
       get { return the_date; }
    }

    public int Size
    {
       get { return the_size; }
    }

    public int CRC
    {
       get { return the_crc; }
    }

    public void Extract(string rpath, string fname)
    {
      FileStream F = null;
      // B marks a finished segment. Bit 1 is set on a separator or at the end; bit 2 is set only
      // at the end, marking the item to write out. P1 and P2 bound the current archive region in
      // the open file.
      byte B = 0;
      string S = string.Empty;
      int P1 = 0;
      int P2 = 0;

      // For "a.res | pics.res | logo.png", a.res is opened and pics.res is found in it as a
      // region. logo.png is then found in that region and written to fname.
      int Max = rpath.Length;

      // The archive is closed however the walk ends, a missing or invalid link included.
      try
      {
        // The extra pass at P3 == Max closes the last segment. An empty segment, from an empty
        // path or a trailing or doubled '|', is rejected.
        for (int P3=0; P3<=Max; P3++)
        {
          if (P3 == Max)
          {
            B |= 3;
          }
          else
          {
            char C = rpath[P3];

            if (C == '|')
            {
              B |= 1;
            }
            else
            {
              S += C;
            }
          }

          if (B != 0)
          {
            S = S.Trim();

            if (S.Length == 0)
            {
              throw new Exception("Library.ResLoad - Invalid link");
            }

            if (F == null)
            {
              if (File.Exists(S))
              {
                if ((B & 2) != 0)
                {
                  File.Copy(S, fname, true);
                }
                else
                {
                  F = new FileStream(S, FileMode.Open, FileAccess.Read);
                  // The region spans the whole file. The offset returned by ResFile.Test is added
                  // to P1, where the first entry's data is taken to begin.
                  P2 = P1 + (int)F.Length;
                  P1 += ResFile.Test(F);
                }
              }
              else
              {
                throw new Exception("Library.ResLoad - Link \"" + S + "\" not found");
              }
            }
            else
            {
              P2 -= 4;

              F.Seek(P2, SeekOrigin.Begin);
              int D = ByteStream.GetInt32(F);

              if ((D < 0) || (D > P2 / ResFileDirEntry.Length))
              {
                throw new Exception("Library.ResLoad - Invalid link \"" + S + "\"");
              }

              P2 -= D * ResFileDirEntry.Length;

              F.Seek(P2, SeekOrigin.Begin);
              bool NotFound = true;

              for (int I=0; I<D; I++)
              {
                ResFileDirEntry ER = new ResFileDirEntry();
                ER.Read(F);

                // Matching ignores case and applies the same shortening as stored names, so an
                // over-long segment still finds its entry.
                if (string.Compare(ER.Name, ResFileDirName.Name(S), true) == 0)
                {
                  F.Seek(P1, SeekOrigin.Begin);

                  if ((B & 2) != 0)
                  {
                    int L = ER.SizeIn;
                    byte[] T = new byte[L];
                    F.Read(T, 0, L);
                    FileStream G = new FileStream(fname, FileMode.Create, FileAccess.Write);
                    try
                    {
                      ResFile.CompOut((ResCompress)ER.Compress, T, G);
                    }
                    finally
                    {
                      G.Close();
                    }

                    the_date = ER.Date;
                    the_size = ER.SizeOut;
                    the_crc = ER.CRC;
                  }
                  else
                  {
                    if (ER.Compress == (byte)ResCompress.None)
                    {
                      // The nested archive's region becomes this entry's bytes, and P1 again moves
                      // past the offset that ResFile.Test reports.
                      P2 = P1 + ER.SizeIn;
                      P1 += ResFile.Test(F);
                    }
                    else
                    {
                      throw new Exception("Library.ResLoad - Cannot compress link \"" + S + "\"");
                    }
                  }

                  NotFound = false;
                  break;
                }

                // Entry data lies in directory order, so each skipped entry's SizeIn moves P1 to
                // the start of the next entry.
                P1 += ER.SizeIn;
              }

              if (NotFound)
              {
                throw new Exception("Library.ResLoad - Link \"" + S + "\" not found");
              }
            }

            B = 0;
            S = string.Empty;
          }
        }
      }
      finally
      {
        if (F != null)
        {
          F.Close();
        }
      }
    }

    public byte[] LoadByte(string rpath)
    {
      // If extraction fails, the temporary file is removed before the exception is passed on.
      string fname = Path.GetTempFileName();
      try
      {
        Extract(rpath, fname);
      }
      catch (Exception)
      {
        File.Delete(fname);
        throw;
      }

      FileStream F = new FileStream(fname, FileMode.Open, FileAccess.Read);
      int I = (int)F.Length;
      byte[] Data = new byte[I];
      F.Read(Data, 0, I);
      F.Close();

      File.Delete(fname);

      return Data;
    }

    public string LoadString(string rpath)
    {
      byte[] Data = LoadByte(rpath);

      UTF8Encoding U = new UTF8Encoding();
      string Result = U.GetString(Data, 0, Data.Length);

      return Result;
    }

    public Bitmap LoadImage(string rname)
    {
      string fname = Path.GetTempFileName();
      try
      {
        Extract(rname, fname);
      }
      catch (Exception)
      {
        File.Delete(fname);
        throw;
      }

      Bitmap Result = Picture.SafeLoad(fname);
      File.Delete(fname);

      return Result;
    }

  // --------------------------------------------------------

  }

}
