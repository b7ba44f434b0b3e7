/*
 * Keeps settings in memory as a case-insensitive table of strings plus a list of names in
 * first-set order, which FileSave uses to write the lines back. Typed setters format with the
 * invariant culture and typed getters parse the same way, returning zero when a value is absent or
 * malformed. FileLoad replaces all current settings with the contents of the file.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace Library
{
  /// <summary>
  /// A settings file of "Name=Value" lines. Names match ignoring case; a missing file, name or
  /// value reads as empty or zero, and a file that cannot be read or written is passed over.
  /// </summary>
  public class InitFile
  {
    private ArrayList Names = new ArrayList();
    private Hashtable Values = new Hashtable(StringComparer.OrdinalIgnoreCase);
    private static CultureInfo Form = CultureInfo.InvariantCulture;

    public void FileLoad(string fname)
    {
      // Both tables are cleared before reading, so a missing or unreadable file leaves no settings
      // rather than the old ones, and a read that fails partway keeps the lines already taken.
      Names.Clear();
      Values.Clear();

      try
      {
        foreach (string Line in File.ReadAllLines(fname, Encoding.UTF8))
        {
          int I = Line.IndexOf('=');

          // Lines without '=' or with a blank name are skipped. The name is trimmed, but the value
          // after the first '=' is kept as written, including any further '=' signs and spaces.
          if ((I > 0) && (Line.Substring(0, I).Trim().Length > 0))
          {
            TokenSet(Line.Substring(0, I).Trim(), Line.Substring(I + 1));
          }
        }
      }
      catch (Exception)
      {
      }
    }

    public void FileSave(string fname)
    {
      try
      {
        StringBuilder S = new StringBuilder();

        foreach (string N in Names)
        {
          S.Append(N + "=" + Values[N] + "\r\n");
        }

        File.WriteAllText(fname, S.ToString(), new UTF8Encoding(false));
      }
      catch (Exception)
      {
      }
    }

    public void TokenSet(string token, string value)
    {
      // The check ignores case, so setting "width" after "Width" changes the value but keeps the
      // first spelling and its position in Names.
      if (!Values.ContainsKey(token))
      {
        Names.Add(token);
      }

      // Line breaks become spaces so that each value saves as a single line.
      Values[token] = value.Replace('\r', ' ').Replace('\n', ' ');
    }

    public void TokenSet(string token, int value)
    {
      TokenSet(token, value.ToString(Form));
    }

    public void TokenSet(string token, decimal value)
    {
      TokenSet(token, value.ToString(Form));
    }

    public void TokenSet(string token, Size value)
    {
      TokenSet(token, value.Width.ToString(Form) + "," + value.Height.ToString(Form));
    }

    public void TokenSet(string token, Point value)
    {
      TokenSet(token, value.X.ToString(Form) + "," + value.Y.ToString(Form));
    }

    public string GetString(string token)
    {
      object O = Values[token];
      return (O == null) ? string.Empty : (string)O;
    }

    public int GetInt32(string token)
    {
      int Result = 0;
      int.TryParse(GetString(token).Trim(), NumberStyles.Integer, Form, out Result);
      return Result;
    }

    public decimal GetDecimal(string token)
    {
      decimal Result = 0;
      // NumberStyles.Number also accepts a sign, a decimal point and thousands commas in the
      // invariant format, such as "1,234.5".
      decimal.TryParse(GetString(token).Trim(), NumberStyles.Number, Form, out Result);
      return Result;
    }

    private int[] Pair(string token)
    {
      string[] P = GetString(token).Split(',');
      int[] Result = new int[2];

      // Both halves must parse: "640, 480" gives 640 and 480, while "640" or "640,x" resets to 0
      // and 0 even if the first half had parsed.
      if ((P.Length != 2) || !int.TryParse(P[0].Trim(), NumberStyles.Integer, Form, out Result[0]) || !int.TryParse(P[1].Trim(), NumberStyles.Integer, Form, out Result[1]))
      {
        Result = new int[2];
      }

      return Result;
    }

    public Size GetSize(string token)
    {
      int[] P = Pair(token);
      return new Size(P[0], P[1]);
    }

    public Point GetPoint(string token)
    {
      int[] P = Pair(token);
      return new Point(P[0], P[1]);
    }
  }
}
