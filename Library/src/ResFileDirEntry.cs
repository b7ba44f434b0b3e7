/*
 * Reads and writes one fixed-size directory record and formats it as a listing line. The record
 * holds a name field ResFileDirName.Length bytes wide, a date, two sizes, a CRC and a compression
 * code. Read and Write pack the fields through a buffer in the same order, so the two must change
 * together.
 */
using System;
using System.Text;
using System.IO;
using Library;

namespace Library
{
  public class ResFileDirEntry
  {
    public DateTime Date;
    public int SizeOut;
    public int SizeIn;
    public int CRC;
    public byte Compress;

    public static int Length
    { get
      {
        // 24 name bytes plus the date (8), SizeOut, SizeIn and CRC (4 each) and the compression
        // byte give 45 bytes per record.
        return ResFileDirName.Length + 8 + 4 + 4 + 4 + 1;
      }
    }

    public string Name
    { get
      {
        return Text;
      }
      set
      {
        // The name is cut to its last path part and shortened with "..." until its UTF-8 form fits
        // the name field.
        Text = ResFileDirName.Name(value);
      }
    }

    public ResFileDirEntry()
    {
      DLen = Length;
      TLen = ResFileDirName.Length;
    }

    public void Read(FileStream F)
    {
      byte[] Temp = new byte[DLen];

      if (F.Read(Temp, 0, DLen) == DLen)
      {
        int I = 0;

        Text = ByteStream.GetString(Temp, ref I, TLen);
        Date = ByteStream.GetDateTime(Temp, ref I);
        SizeOut = ByteStream.GetInt32(Temp, ref I);
        SizeIn = ByteStream.GetInt32(Temp, ref I);
        CRC = ByteStream.GetInt32(Temp, ref I);
        Compress = ByteStream.GetByte(Temp, ref I);

        // SizeIn is the number of bytes the entry takes up inside the archive, so it cannot exceed
        // the whole file.
        if ((SizeIn < 0) || (SizeIn > F.Length))
        {
          throw new Exception("Library.ResFileDirEntry - Invalid resource file directory entry");
        }
      }
      else
      {
        throw new Exception("Library.ResFileDirEntry - Cannot read resource file directory entry");
      }
    }

    public void Write(FileStream F)
    {
      byte[] Temp = new byte[DLen];
      int I = 0;

      ByteStream.PutString(Temp, ref I, TLen, Text);
      ByteStream.PutDateTime(Temp, ref I, Date);
      ByteStream.PutInt32(Temp, ref I, SizeOut);
      ByteStream.PutInt32(Temp, ref I, SizeIn);
      ByteStream.PutInt32(Temp, ref I, CRC);
      ByteStream.PutByte(Temp, ref I, Compress);

      F.Write(Temp, 0, DLen);
    }

    public string List()
    {
      string Result = string.Empty;

      Result += Text.PadRight(TLen);
      Result += " " + Date.ToString("MM/dd/yyyy HH:mm:ss");
      Result += " " + SizeOut.ToString().PadLeft(8);
      Result += " " + ((ResCompress)Compress).ToString().PadLeft(10);

      if (Compress == 0)
      {
        // Seven spaces keep the CRC column in line with rows that show the " (nnn%)" text.
        Result += "       ";
      }
      else
      {
        // The saving is computed in 64-bit arithmetic. SizeOut 1000 and SizeIn 250 give " ( 75%)".
        Result += " (" + (100 - (SizeIn*100L)/SizeOut).ToString().PadLeft(3) + "%)";
      }

      Result += " " + CRC.ToString("X").PadLeft(4, '0');

      return Result;
    }

    private int DLen;
    private string Text;
    private int TLen;
  }
}
