using System;

namespace Library
{
  /// <summary>
  /// Names the type a text reads as: "Int32", "Int64", "Decimal", "Boolean", "DateTime" or
  /// "String", as Packet writes its values.
  /// </summary>
  public class AutoType
  {
    public static string Test(string Text)
    {
      string Result = "String";
      string S = Text.Trim();
      int I;
      long L;
      decimal D;
      bool B;
      DateTime T;

      if ((S.Length == 0) || (S != Text))
      {
        Result = "String";
      }
      else if (int.TryParse(S, out I))
      {
        Result = "Int32";
      }
      else if (long.TryParse(S, out L))
      {
        Result = "Int64";
      }
      else if ((S.IndexOf('.') > 0) && decimal.TryParse(S, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint, null, out D))
      {
        Result = "Decimal";
      }
      else if (bool.TryParse(S, out B))
      {
        Result = "Boolean";
      }
      else if ((S.IndexOfAny(new char[] { '/', '-', ':' }) > 0) && DateTime.TryParse(S, out T))
      {
        Result = "DateTime";
      }

      return Result;
    }

    /// <summary>
    /// The value of a text as the type Test names.
    /// </summary>
    internal static object Value(string Text)
    {
      object Result = Text;

      switch (Test(Text))
      {
        case "Int32" : Result = int.Parse(Text); break;
        case "Int64" : Result = long.Parse(Text); break;
        case "Decimal" : Result = decimal.Parse(Text); break;
        case "Boolean" : Result = bool.Parse(Text); break;
        case "DateTime" : Result = DateTime.Parse(Text); break;
      }

      return Result;
    }
  }
}
