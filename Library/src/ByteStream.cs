/*
 * Converts numbers, dates and fixed-width text to and from bytes, either on a Stream or on a byte
 * array whose position is passed by ref. The stream methods all read through one helper that keeps
 * reading until it has every requested byte. The array methods check the range before they touch
 * the buffer, so a failing call throws and leaves Pos unchanged. Byte order is whatever
 * BitConverter uses on the running machine.
 */
using System;
using System.IO;
using System.Text;

namespace Library
{
  /// <summary>
  /// Little-endian binary reads and writes, on a stream or on a byte buffer with a position that
  /// moves past what was read or written. A read past the end throws.
  /// </summary>
  public class ByteStream
  {
  //------------------------------------------------------------

    private static byte[] Read(Stream F, int Count)
    {
      byte[] Data = new byte[Count];
      int I = 0;

      // Stream.Read may return fewer bytes than asked, so this loops until Count bytes are in; a
      // return of zero or less means the stream ended early.
      while (I < Count)
      {
        int J = F.Read(Data, I, Count - I);

        if (J <= 0)
        {
          throw new Exception("Library.ByteStream - Read past the end of the file");
        }

        I += J;
      }

      return Data;
    }

    public static byte GetByte(Stream F)
    {
      return Read(F, 1)[0];
    }

    public static short GetInt16(Stream F)
    {
      return BitConverter.ToInt16(Read(F, 2), 0);
    }

    public static int GetInt32(Stream F)
    {
      return BitConverter.ToInt32(Read(F, 4), 0);
    }

    public static float GetSingle(Stream F)
    {
      return BitConverter.ToSingle(Read(F, 4), 0);
    }

    public static double GetDouble(Stream F)
    {
      return BitConverter.ToDouble(Read(F, 8), 0);
    }

    public static void PutByte(Stream F, byte V)
    {
      F.WriteByte(V);
    }

    public static void PutInt16(Stream F, short V)
    {
      F.Write(BitConverter.GetBytes(V), 0, 2);
    }

    public static void PutInt32(Stream F, int V)
    {
      F.Write(BitConverter.GetBytes(V), 0, 4);
    }

    public static void PutSingle(Stream F, float V)
    {
      F.Write(BitConverter.GetBytes(V), 0, 4);
    }

    public static void PutDouble(Stream F, double V)
    {
      F.Write(BitConverter.GetBytes(V), 0, 8);
    }

  //------------------------------------------------------------

    private static void Check(byte[] Buffer, int Pos, int Count)
    {
      // Throws when the field would start before the buffer or end past it; e.g. Pos 6 and Count 4
      // on an 8-byte buffer fails because 6 + 4 > 8.
      if ((Pos < 0) || (Pos + Count > Buffer.Length))
      {
        throw new Exception("Library.ByteStream - Read past the end of the buffer");
      }
    }

    public static byte GetByte(byte[] Buffer, ref int Pos)
    {
      Check(Buffer, Pos, 1);
      return Buffer[Pos++];
    }

    public static int GetInt32(byte[] Buffer, ref int Pos)
    {
      Check(Buffer, Pos, 4);
      int Result = BitConverter.ToInt32(Buffer, Pos);
      Pos += 4;
      return Result;
    }

    public static DateTime GetDateTime(byte[] Buffer, ref int Pos)
    {
      Check(Buffer, Pos, 8);
      // ToBinary and FromBinary keep the DateTime kind along with its ticks in the 8 bytes.
      DateTime Result = DateTime.FromBinary(BitConverter.ToInt64(Buffer, Pos));
      Pos += 8;
      return Result;
    }

    /// <summary>
    /// A fixed field of Len bytes of UTF-8, padded with zeros.
    /// </summary>
    public static string GetString(byte[] Buffer, ref int Pos, int Len)
    {
      Check(Buffer, Pos, Len);
      int I = 0;

      // Stops at the first zero byte inside the field; a field with no zero yields all Len bytes
      // as text.
      while ((I < Len) && (Buffer[Pos + I] != 0))
      {
        I++;
      }

      string Result = new UTF8Encoding().GetString(Buffer, Pos, I);
      // Pos always moves by the full field width, not by the text length: Len 8 holding "abc" and
      // five zeros returns "abc" and advances Pos by 8.
      Pos += Len;
      return Result;
    }

    public static void PutByte(byte[] Buffer, ref int Pos, byte V)
    {
      Check(Buffer, Pos, 1);
      Buffer[Pos++] = V;
    }

    public static void PutInt32(byte[] Buffer, ref int Pos, int V)
    {
      Check(Buffer, Pos, 4);
      BitConverter.GetBytes(V).CopyTo(Buffer, Pos);
      Pos += 4;
    }

    public static void PutDateTime(byte[] Buffer, ref int Pos, DateTime V)
    {
      Check(Buffer, Pos, 8);
      BitConverter.GetBytes(V.ToBinary()).CopyTo(Buffer, Pos);
      Pos += 8;
    }

    public static void PutString(byte[] Buffer, ref int Pos, int Len, string V)
    {
      Check(Buffer, Pos, Len);
      byte[] Data = new UTF8Encoding().GetBytes(V);
      // Zeroing the field first supplies the padding that GetString stops on. Text longer than Len
      // bytes is cut at Len, and text of exactly Len bytes leaves no zero, which GetString still
      // reads back whole.
      Array.Clear(Buffer, Pos, Len);
      Array.Copy(Data, 0, Buffer, Pos, Math.Min(Len, Data.Length));
      Pos += Len;
    }

  //------------------------------------------------------------
  }
}
