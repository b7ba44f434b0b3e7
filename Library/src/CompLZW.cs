/*
 * Packs and unpacks byte arrays with LZW. CompIn grows phrases in a hashtable keyed by the
 * previous code and the next byte, and it emits a code whenever a phrase cannot be extended.
 * CompOut rebuilds the same table from the codes alone. Both sides must add entries and widen
 * codes at exactly matching points, or every later code is misread.
 */
using System;
using System.Collections;
using System.IO;

namespace Library
{
  /// <summary>
  /// LZW compression. The packed data is the unpacked length as a 32-bit number, then the codes,
  /// low bit first, 9 bits wide growing to 16 as the table fills; a full table stays as it is.
  /// </summary>
  public class CompLZW
  {
    private const int MaxBits = 16;

    public static byte[] CompIn(byte[] Data)
    {
      MemoryStream M = new MemoryStream();
      ByteStream.PutInt32(M, Data.Length);

      // An empty input packs to the four-byte length alone, which CompOut turns back into an empty
      // array without reading any codes.
      if (Data.Length > 0)
      {
        Hashtable Table = new Hashtable();
        int Next = 256;
        int Bits = 9;
        int Acc = 0;
        int Count = 0;
        int Code = Data[0];

        for (int I=1; I<=Data.Length; I++)
        {
          if (I < Data.Length)
          {
            // The key fits an int: a code below 65536 shifted by 8, plus one byte, stays under
            // 2^24.
            int Key = (Code << 8) | Data[I];

            if (Table.ContainsKey(Key))
            {
              Code = (int)Table[Key];
              continue;
            }

            if (Next < (1 << MaxBits))
            {
              Table[Key] = Next++;
            }
          }

          // Codes are packed low bit first. Count is below 8 after each flush, so a 16-bit code
          // shifted in still fits the int.
          Acc |= Code << Count;
          Count += Bits;

          while (Count >= 8)
          {
            M.WriteByte((byte)Acc);
            Acc >>= 8;
            Count -= 8;
          }

          // The expander adds each entry one code later, so the width grows one code later too.
          if ((Next > (1 << Bits)) && (Bits < MaxBits))
          {
            // Worked example: after the 257th code, Next is 513, which is above 512, so the 258th
            // code is written with 10 bits. The expander reaches Table.Count + 1 = 513 at the same
            // point.
            Bits++;
          }

          if (I < Data.Length)
          {
            Code = Data[I];
          }
        }

        // The final partial byte is padded with zero bits.
        if (Count > 0)
        {
          M.WriteByte((byte)Acc);
        }
      }

      return M.ToArray();
    }

    public static byte[] CompOut(byte[] Data)
    {
      int Pos = 0;
      int Size = ByteStream.GetInt32(Data, ref Pos);
      byte[] Result = new byte[Size];
      ArrayList Table = new ArrayList();

      for (int I=0; I<256; I++)
      {
        Table.Add(new byte[] { (byte)I });
      }

      int Out = 0;
      int Bits = 9;
      int Acc = 0;
      int Count = 0;
      byte[] Prev = null;

      while (Out < Size)
      {
        while (Count < Bits)
        {
          if (Pos >= Data.Length)
          {
            throw new Exception("Library.CompLZW - Invalid data");
          }

          Acc |= Data[Pos++] << Count;
          Count += 8;
        }

        int Code = Acc & ((1 << Bits) - 1);
        // The unsigned shift drags no sign bit in while the accumulator is drained.
        Acc = (int)((uint)Acc >> Bits);
        Count -= Bits;

        byte[] Entry;

        if (Code < Table.Count)
        {
          Entry = (byte[])Table[Code];
        }
        else if ((Code == Table.Count) && (Prev != null))
        {
          // A code equal to the next free slot is the one the compressor made from the phrase it
          // had just emitted, so it must be the previous entry plus that entry's first byte.
          Entry = new byte[Prev.Length + 1];
          Prev.CopyTo(Entry, 0);
          Entry[Prev.Length] = Prev[0];
        }
        else
        {
          throw new Exception("Library.CompLZW - Invalid data");
        }

        // The entry owed by the previous step is added now, using the first byte of the current
        // one; this mirrors the add in CompIn one code later.
        if ((Prev != null) && (Table.Count < (1 << MaxBits)))
        {
          byte[] Add = new byte[Prev.Length + 1];
          Prev.CopyTo(Add, 0);
          Add[Prev.Length] = Entry[0];
          Table.Add(Add);
        }

        // Output beyond the length in the header means the data is corrupt, so decoding stops
        // instead of overrunning Result.
        if (Out + Entry.Length > Size)
        {
          throw new Exception("Library.CompLZW - Invalid data");
        }

        Entry.CopyTo(Result, Out);
        Out += Entry.Length;
        Prev = Entry;

        if ((Table.Count + 1 > (1 << Bits)) && (Bits < MaxBits))
        {
          Bits++;
        }
      }

      return Result;
    }
  }
}
