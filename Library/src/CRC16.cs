/*
 * Computes a 16-bit CRC bit by bit: Start sets the register, DoData folds in any number of blocks
 * in order, and Stop leaves the 16-bit result in CRC. DoFile runs that whole sequence on a file's
 * bytes.
 */
using System;
using System.IO;

namespace Library
{
  /// <summary>
  /// CRC-16/CCITT (polynomial 0x1021, start 0xFFFF) over one or more blocks of data.
  /// </summary>
  public class CRC16
  {
    public int CRC;

    public CRC16()
    {
      CRC = 0;
    }

    public void Start()
    {
      CRC = 0xFFFF;
    }

    public void DoData(byte[] Data, int Len)
    {
      for (int I=0; I<Len; I++)
      {
        // Each byte enters at the top of the register, and the mask after each shift keeps CRC
        // within 16 bits.
        CRC ^= Data[I] << 8;

        for (int J=0; J<8; J++)
        {
          CRC = ((CRC & 0x8000) != 0) ? ((CRC << 1) ^ 0x1021) : (CRC << 1);
          CRC &= 0xFFFF;
        }
      }
    }

    public void Stop()
    {
      CRC &= 0xFFFF;
    }

    public void DoFile(string fname)
    {
      byte[] Data = File.ReadAllBytes(fname);
      Start();
      DoData(Data, Data.Length);
      Stop();
    }
  }
}
