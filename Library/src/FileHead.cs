using System;
using System.IO;
using System.Text;

namespace Library
{
  /// <summary>
  /// The header at the start of a library file: the kind of file in 16 bytes of ASCII, then the
  /// major and minor version as 16-bit numbers.
  /// </summary>
  public class FileHead
  {
    private string Name;
    private short Major;
    private short Minor;

    public FileHead(string name, int major, int minor)
    {
      Name = name;
      Major = (short)major;
      Minor = (short)minor;
    }

    public int Length
    { get
      {
        return 16 + 2 + 2;
      }
    }

    public void Write(FileStream F)
    {
      byte[] Temp = new byte[16];
      byte[] Text = new ASCIIEncoding().GetBytes(Name);
      Array.Copy(Text, Temp, Math.Min(16, Text.Length));
      F.Write(Temp, 0, 16);
      ByteStream.PutInt16(F, Major);
      ByteStream.PutInt16(F, Minor);
    }

    /// <summary>
    /// Reads the header at the current position; a file of another kind or version is refused.
    /// </summary>
    public void Test(FileStream F)
    {
      byte[] Temp = new byte[16];

      if (F.Read(Temp, 0, 16) != 16)
      {
        throw new Exception("Library.FileHead - Invalid " + Name + " file");
      }

      string Text = new ASCIIEncoding().GetString(Temp).TrimEnd('\0');

      if (Text != Name)
      {
        throw new Exception("Library.FileHead - Invalid " + Name + " file");
      }

      if ((ByteStream.GetInt16(F) != Major) || (ByteStream.GetInt16(F) != Minor))
      {
        throw new Exception("Library.FileHead - Invalid " + Name + " file version");
      }
    }
  }
}
