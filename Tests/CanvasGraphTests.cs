/*
 * Checks Canvas pages (PDF export, its own file format, shared images after a page is deleted),
 * CtrlLedger heading drawing, and Graph output both through the ULGraph class and directly.
 * Drawings are compared by pixel counts rather than exact images: DifferentPixels compares two
 * bitmaps of the same size pixel by pixel, and DrawnPixels samples one pixel in four against a
 * background color. Graph comparisons depend on both bitmaps being drawn at the same size.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Library;
using Xunit;

namespace Tests
{
  public class CanvasGraphTests
  {
    /// <summary>
    /// Builds two pages, the first with text, a line and a solid image and the second with text
    /// only, so export and file tests have both text and image content to carry.
    /// </summary>
    private static Canvas TwoPages()
    {
      Canvas C = new Canvas();
      C.PutText("Illustration for John Smith");
      C.NewParagraph();
      C.PutLine(1440, 2880, 10800, 2880, 20);
      C.PutImage(1440, 3600, 2880, 2160, Solid(40, 30, Color.SteelBlue), false);
      C.NewPage();
      C.PutText("Page two");
      return C;
    }

    private static Bitmap Solid(int Width, int Height, Color Fill)
    {
      Bitmap B = new Bitmap(Width, Height);
      Graphics G = Graphics.FromImage(B);
      G.Clear(Fill);
      G.Dispose();
      return B;
    }

    /// <summary>
    /// A and B must be the same size; reading past B's edge throws from GetPixel.
    /// </summary>
    private static int DifferentPixels(Bitmap A, Bitmap B)
    {
      int N = 0;
      for (int Y = 0; Y < A.Height; Y++)
        for (int X = 0; X < A.Width; X++)
          if (A.GetPixel(X, Y).ToArgb() != B.GetPixel(X, Y).ToArgb()) N++;
      return N;
    }

    /// <summary>
    /// Steps of 2 in each direction sample a quarter of the pixels; a 320 × 240 bitmap gives 160 ×
    /// 120 = 19,200 samples.
    /// </summary>
    private static int DrawnPixels(Bitmap B, Color Background)
    {
      int N = 0;
      for (int Y = 0; Y < B.Height; Y += 2)
        for (int X = 0; X < B.Width; X += 2)
          if (B.GetPixel(X, Y).ToArgb() != Background.ToArgb()) N++;
      return N;
    }

    [Fact]
    public void CanvasExportsPagesToPdfAndRoundTripsItsFile()
    {
      Canvas C = TwoPages();
      Assert.Equal(2, C.PageTotal);
      string Name = Path.GetTempFileName();
      C.ExportToPDF(Name);
      string Pdf = Encoding.ASCII.GetString(File.ReadAllBytes(Name));
      Assert.StartsWith("%PDF", Pdf);
      // "[^s]" keeps "/Type /Pages" out of the count, so exactly one match is expected per page.
      Assert.Equal(2, Regex.Matches(Pdf, @"/Type\s*/Page[^s]").Count);
      Assert.Contains("/LZWDecode", Pdf);

      C.FileOut(Name);
      Canvas D = new Canvas();
      D.FileIn(Name);
      Assert.Equal(2, D.PageTotal);
      // The reloaded canvas must draw real content, and the same amount as the canvas it was saved
      // from.
      Assert.True(DrawnPixels(D.Draw(1), Color.White) > 100);
      Bitmap A = C.Draw(1), B = D.Draw(1);
      Assert.Equal(A.Size, B.Size);
      Assert.Equal(DrawnPixels(A, Color.White), DrawnPixels(B, Color.White));

      File.WriteAllText(Name, "not a canvas file at all");
      // A file that is not in the canvas format is refused instead of loaded as empty.
      Assert.Throws<Exception>(() => new Canvas().FileIn(Name));

      // Deleting a page whose image two later images reuse: the last page still shows its own.
      Bitmap Red = Solid(8, 8, Color.Red), Blue = Solid(8, 8, Color.Blue);
      Canvas E = new Canvas();
      E.PutImage(1440, 1440, 1440, 1440, Red, false);
      E.NewPage();
      E.PutImage(1440, 1440, 1440, 1440, Red, false);
      E.NewPage();
      E.PutImage(1440, 1440, 1440, 1440, Blue, false);
      E.PutImage(1440, 4320, 1440, 1440, Red, false);
      // Deleting the first page must leave the later pages' images intact, including the red one
      // placed again at the second position of the last page.
      E.Delete(1);
      Assert.Equal(Color.Red.ToArgb(), E.Draw(2).GetPixel(144, 336).ToArgb());
    }

    [Fact]
    public void LedgerDrawsHeadingsAtTheirRowHeightAndAloneWhenNoBodyFits()
    {
      CtrlLedger L = new CtrlLedger();
      L.BackColor = Color.White;
      L.ForeColor = Color.Black;
      L.Size = new Size(200, 100);
      // Row 1 becomes the heading row, and YSize sets its height to 30.
      L.HeadingSize = 1;
      L[1, 1] = "Age";
      L[1, 2] = "45";
      L.YSize(1, 30);
      Bitmap B = new Bitmap(200, 100);
      L.DrawToBitmap(B, new Rectangle(0, 0, 200, 100));
      // The line under the headings follows the new row height.
      Assert.Equal(Color.Black.ToArgb(), B.GetPixel(100, 30).ToArgb());
      // White at 16 shows the line is no longer drawn at the row's former height.
      Assert.Equal(Color.White.ToArgb(), B.GetPixel(100, 16).ToArgb());
      L.Size = new Size(200, 30);
      // At a height of 30 only the heading fits; drawing must still succeed with no body rows.
      L.DrawToBitmap(B, new Rectangle(0, 0, 200, 30));
    }

    [Fact]
    public void ULGraphDrawsEachGraphOfTheValues()
    {
      ProdProfile Profile = Install.Profile();
      Packet Person = Install.Person();
      // Two cases that differ only in their premiums: each graph must show which one it is given.
      Packet[] In = { Install.In(), Install.In() }, Out = new Packet[2];
      // The second case adds 3000 a year from 45 to 64, so the two cases differ only in premiums.
      for (int Age = 45; Age < 65; Age++) In[1]["MP", Age] = 3000m;
      for (int I = 0; I < 2; I++)
      {
        // Withdrawals from 70 to 79 are given to both cases so that the TotalIncome graph is
        // offered.
        for (int Age = 70; Age < 80; Age++) In[I]["MW", Age] = 500m;
        Out[I] = Install.Calc(Profile, Person, In[I], "Values");
      }
      Assert.Contains("TotalIncome", Out[0].GetString("GraphList"));
      foreach (string Name in Out[0].GetString("GraphList").Split(','))
      {
        Bitmap[] B = new Bitmap[2];
        for (int I = 0; I < 2; I++)
        {
          Packet Option = new Packet();
          Option["Graph"] = Name;
          Option["Theme"] = 1;
          Graph G = new Graph();
          ProdGraphLoad.Invoke(Install.Dir, Profile.GetString("ObjGraph"), Profile, Person, In[I], Out[I], Option, G);
          B[I] = G.Draw(320, 240);
        }
        int Differ = DifferentPixels(B[0], B[1]);
        // Each graph must change more than 5000 of the 76,800 pixels of a 320 × 240 drawing
        // between the two cases.
        Assert.True(Differ > 5000, Name + " " + Differ);
      }
      Packet Bad = new Packet();
      Bad["Graph"] = "Nothing";
      Bad["Theme"] = 0;
      // An unknown graph name is refused with an error instead of drawing nothing.
      Exception X = Assert.Throws<Exception>(() => ProdGraphLoad.Invoke(Install.Dir, "ULGraph", Profile, Person, In[0], Out[0], Bad, new Graph()));
      Assert.Contains("Graph \"Nothing\" not available", X.Message);
    }

    [Fact]
    public void GraphRoundTripsItsFileAndLayout()
    {
      Graph G = new Graph();
      G.DataAdd("Values", 1, 5, Color.Blue, 2);
      // The series covers positions 1 to 5, each holding 1000 times its position.
      for (int I = 1; I <= 5; I++) G.SetValue("Values", I, I * 1000.0);
      G.AutoColumn();
      G.AutoRow();
      G.Layout = "View(-10.0,5.0)|Light(-30.0,-50.0)|Title(0.40,0.20)|Legend(0.70,0.30)";
      // Layout reads back in the same text form it was given.
      Assert.Equal("View(-10.0,5.0)|Light(-30.0,-50.0)|Title(0.40,0.20)|Legend(0.70,0.30)", G.Layout);
      G.Layout = "View(-99.0,5.0)";
      // An out-of-range view angle is clamped to -25 instead of refused.
      Assert.Equal(-25f, G.ViewX);
      // A missing comma makes the whole layout string invalid.
      Exception X = Assert.Throws<Exception>(() => G.Layout = "View(1.0 5.0)");
      Assert.Contains("Invalid \"Layout\"", X.Message);

      string Name = Path.GetTempFileName();
      G.FileOut(Name);
      Graph H = new Graph();
      H.FileIn(Name);
      Assert.Equal(G.Layout, H.Layout);
      Assert.Equal(3000.0, H.GetValue("Values", 3));
      Bitmap A = G.Draw(320, 240), B = H.Draw(320, 240);
      Assert.Equal(DrawnPixels(A, A.GetPixel(0, 0)), DrawnPixels(B, B.GetPixel(0, 0)));

      // Clipping to a range inside the series draws only its bars.
      H.ClippingOn(2, 3);
      // Clipping to positions 2 and 3 must change more than 1000 pixels against the unclipped
      // drawing.
      int Differ = DifferentPixels(A, H.Draw(320, 240));
      Assert.True(Differ > 1000, Differ.ToString());
    }
  }
}
