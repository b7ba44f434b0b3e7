/*
 * Prints a test illustration onto a Canvas, exports it to PDF and reads the drawn strings back, so
 * the tests can check which pages and texts appear. The calc runs first because the print module
 * needs its Out packet. Separate cases check that turning every page off, or a template token
 * outside a group, raises an exception.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Library;
using Xunit;

namespace Tests
{
  public class PrintTests
  {
    /// <summary>
    /// The text strings of the canvas's PDF, joined by spaces.
    /// </summary>
    private static string PdfText(Canvas C)
    {
      // The PDF is decoded as code page 1252 so its operators read as plain text. The regex keeps
      // only literal strings shown with Tj and allows escapes such as \( inside them. Escapes stay
      // as written, so a match keeps its backslashes.
      string Name = Path.GetTempFileName();
      C.ExportToPDF(Name);
      string Pdf = Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(Name));
      StringBuilder S = new StringBuilder();
      foreach (Match M in Regex.Matches(Pdf, @"\(((?:[^()\\]|\\.)*)\)\s*Tj")) S.Append(M.Groups[1].Value).Append(' ');
      return S.ToString();
    }

    /// <summary>
    /// Cover, Ledger and Graphs are page switches, 1 for on and 0 for off, passed to the print
    /// module through the Option packet.
    /// </summary>
    private static Canvas Print(Packet In, int Cover, int Ledger, int Graphs)
    {
      ProdProfile Profile = Install.Profile();
      Packet Person = Install.Person();
      Packet Out = Install.Calc(Profile, Person, In, "Values");
      Packet Option = new Packet();
      Option["PageCover"] = Cover;
      Option["PageLedger"] = Ledger;
      Option["PageGraph"] = Graphs;
      Canvas C = new Canvas();
      ProdPrintLoad.Invoke(Install.Dir, Profile.GetString("ObjPrint"), Profile, Person, In, Out, Option, C);
      // Keeps the computed Out packet on the canvas, so a test can compare the printed figures
      // with the calculated ones.
      C.Tag = Out;
      return C;
    }

    [Fact]
    public void PrintLaysOutCoverLedgerAndGraphPages()
    {
      Canvas C = Print(Install.In(), 1, 1, 1);
      // This is only a lower bound, and the actual count is shown if the check fails.
      Assert.True(C.PageTotal >= 4, C.PageTotal.ToString());
      string Text = PdfText(C);
      Assert.Contains("John Smith", Text);
      Assert.Contains("Flexible Universal Life", Text);
      Assert.Contains("Guaranteed Values", Text);
      Assert.Contains("Graphs", Text);
      // Expects the IAV value at 54, formatted with 0 decimals by the library's own formatter, to
      // appear somewhere in the printed text.
      Assert.Contains(TextForm.SetReal(((Packet)C.Tag).GetDecimal("IAV", 54), 0), Text);
      Assert.Contains("Page 1 of", Text);
      // Removing every "$" followed by a digit ("$50,000" loses "$5") means any "$" left over was
      // not followed by a figure, for example a token like "$Loose" that was never filled in.
      Assert.DoesNotContain("$", Regex.Replace(Text, @"\$[0-9]", ""));

      // With only the cover switched on, the print must be exactly one page.
      Canvas Cover = Print(Install.In(), 1, 0, 0);
      Assert.Equal(1, Cover.PageTotal);
    }

    [Fact]
    public void RiderTextShowsOnlyWhenTheRiderIsOn()
    {
      Packet In = Install.In();
      In["ADB"] = true;
      In["ADBAmount"] = 50000m;
      string On = PdfText(Print(In, 0, 1, 0));
      Assert.Contains("Accidental death benefit of $50,000", On);
      string Off = PdfText(Print(Install.In(), 0, 1, 0));
      Assert.DoesNotContain("Accidental", Off);
      Assert.DoesNotContain("ADB", Off);
    }

    [Fact]
    public void PrintWithEveryPageOffIsRefused()
    {
      // Assert.Throws passes only when the exception's type is exactly Exception, not a subclass.
      Exception X = Assert.Throws<Exception>(() => Print(Install.In(), 0, 0, 0));
      Assert.Contains("Empty output", X.Message);
    }

    [Fact]
    public void TemplateRefusesALogicTokenOutsideAGroup()
    {
      string Name = Path.GetTempFileName();
      // The $Loose token sits directly in the RTF body and not inside a {} group.
      File.WriteAllText(Name, "{\\rtf1 $Loose\\par}");
      Template U = new Template();
      U.FileRead(Name);
      Exception X = Assert.Throws<Exception>(() => U.DoLogic());
      Assert.StartsWith("Library.Template", X.Message);
    }
  }
}
