using System;
using System.Globalization;

namespace Library
{
  /// <summary>
  /// Numbers to display text and back: dollars "$1,234.50", percents "4.00%", integers, reals
  /// with a point and no grouping, and hex.
  /// </summary>
  public class TextForm
  {
    private static NumberFormatInfo Form = CultureInfo.InvariantCulture.NumberFormat;

    /// <summary>
    /// Reads a number from display text, ignoring "$", "%", grouping and spaces; text that is not a
    /// number reads as 0.
    /// </summary>
    public static decimal GetDecimal(string Text)
    {
      decimal Result = 0;
      string S = (Text == null) ? string.Empty : Text.Replace("$", "").Replace("%", "").Replace(",", "").Trim();
      decimal.TryParse(S, NumberStyles.Number, Form, out Result);
      return Result;
    }

    public static int GetInt32(string Text)
    {
      return (int)Math.Round(GetDecimal(Text));
    }

    public static string SetDollar(decimal Value, int Digits)
    {
      string S = Math.Abs(Math.Round(Value, Digits)).ToString("N" + Digits.ToString(), Form);
      return ((Value < 0) ? "-$" : "$") + S;
    }

    public static string SetPercent(decimal Value, int Digits)
    {
      return Math.Round(Value, Digits).ToString("F" + Digits.ToString(), Form) + "%";
    }

    public static string SetReal(decimal Value, int Digits)
    {
      return Math.Round(Value, Digits).ToString("F" + Digits.ToString(), Form);
    }

    public static string SetReal(double Value, int Digits)
    {
      return Math.Round(Value, Digits).ToString("F" + Digits.ToString(), Form);
    }

    public static string SetInteger(int Value)
    {
      return Value.ToString(Form);
    }

    public static string SetHex(int Value, int Digits)
    {
      return Value.ToString("X" + Digits.ToString());
    }
  }
}
