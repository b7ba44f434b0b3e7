/*
 * Tests archives, Packet and Rate serialization and FileStore saving, each against files in its
 * own temporary folder. Archive tests build and tamper with archives on disk and read them back
 * through ResFile and ResLoad. Packet tests send values through markup and text and compare the
 * output of both sides.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.IO;
using System.Text;
using Library;
using Xunit;

namespace Tests
{
  public class LibraryTests
  {
    private static string Temp()
    {
      // A new GUID per call gives every test its own folder, so tests cannot see each other's
      // files; the folders are left in place afterwards.
      string Dir = Path.Combine(Path.GetTempPath(), "ULTest_" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Dir);
      return Dir + Path.DirectorySeparatorChar;
    }

    [Fact]
    public void ArchiveListsExtractsAndLoadsNestedLinks()
    {
      string Dir = Temp();
      // The 3000 repeated characters make LZW shrink the entry, so SizeIn is below SizeOut.
      string Text = "Premium,Amount\r\n" + new string('x', 3000) + "abcabcabcabc";
      File.WriteAllText(Dir + "a.txt", Text);
      File.WriteAllBytes(Dir + "b.bin", new byte[] { 1, 2, 3 });
      ResFile R = new ResFile();
      R.Make(Dir + "Inner.NETRes");
      R.Insert(Dir + "Inner.NETRes", new string[] { Dir + "a.txt" }, ResCompress.LZW);
      R.Make(Dir + "Outer.NETRes");
      // The inner archive is stored as a plain entry of the outer one, so paths can reach through
      // both.
      R.Insert(Dir + "Outer.NETRes", new string[] { Dir + "Inner.NETRes", Dir + "b.bin" }, ResCompress.None);

      ResFileDir D = R.GetDir(Dir + "Inner.NETRes");
      ResFileDirEntry E = (ResFileDirEntry)D.Directory[0];
      Assert.Equal("a.txt", E.Name);
      Assert.Equal((byte)ResCompress.LZW, E.Compress);
      Assert.True(E.SizeIn < E.SizeOut);
      Assert.StartsWith("a.txt", E.List());

      Directory.CreateDirectory(Dir + "out");
      File.Delete(Dir + "a.txt");
      R.Extract(Dir + "Inner.NETRes", new string[] { Dir + "a.txt" });
      Assert.Equal(Text, File.ReadAllText(Dir + "a.txt"));

      ResLoad L = new ResLoad();
      // Each "|" steps one level deeper, from the outer archive into the inner one and then to the
      // file.
      Assert.Equal(Text, L.LoadString(Dir + "Outer.NETRes|Inner.NETRes|a.txt"));
      Assert.Equal(new byte[] { 1, 2, 3 }, L.LoadByte(Dir + "Outer.NETRes|b.bin"));

      // LZW that leaves the size as it was is still unpacked, and a missing link closes the archive.
      File.WriteAllText(Dir + "c.txt", "aaaaaabaaccca");
      R.Insert(Dir + "Inner.NETRes", new string[] { Dir + "c.txt" }, ResCompress.LZW);
      Assert.Equal("aaaaaabaaccca", L.LoadString(Dir + "Inner.NETRes|c.txt"));
      Assert.Throws<Exception>(() => L.LoadString(Dir + "Inner.NETRes|d.txt"));
      // Opening with FileShare.None succeeds only if the failed load released the archive.
      new FileStream(Dir + "Inner.NETRes", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
    }

    [Fact]
    public void DamagedArchiveAndWrongHeaderAreRefused()
    {
      string Dir = Temp();
      File.WriteAllText(Dir + "a.txt", "hello");
      ResFile R = new ResFile();
      R.Make(Dir + "A.NETRes");
      R.Insert(Dir + "A.NETRes", new string[] { Dir + "a.txt" }, ResCompress.None);

      byte[] Bytes = File.ReadAllBytes(Dir + "A.NETRes");
      // Each damaged copy changes a single byte of a good archive, and each is refused with an
      // error naming where it was caught.
      Bytes[0] = (byte)'X';
      File.WriteAllBytes(Dir + "B.NETRes", Bytes);
      Exception X = Assert.Throws<Exception>(() => R.GetDir(Dir + "B.NETRes"));
      Assert.Contains("Library.FileHead", X.Message);

      Bytes = File.ReadAllBytes(Dir + "A.NETRes");
      Bytes[Bytes.Length - 4] = 99;
      File.WriteAllBytes(Dir + "C.NETRes", Bytes);
      X = Assert.Throws<Exception>(() => R.GetDir(Dir + "C.NETRes"));
      Assert.Contains("Library.ResFileDir", X.Message);

      Bytes = File.ReadAllBytes(Dir + "A.NETRes");
      Bytes[20] ^= 0xFF;
      File.WriteAllBytes(Dir + "D.NETRes", Bytes);
      X = Assert.Throws<Exception>(() => R.Extract(Dir + "D.NETRes", new string[] { Dir + "a.txt" }));
      Assert.Contains("Failure", X.Message);
      // An entry the archive does not hold is refused rather than read as empty.
      Assert.Throws<Exception>(() => new ResLoad().LoadString(Dir + "A.NETRes|none.txt"));
    }

    /// <summary>
    /// Covers every value type a Packet holds, a null, a nested Packet, sparse arrays (DBA at 0 and
    /// 2, AIR at 1) and a string carrying markup characters, quotes and a line break.
    /// </summary>
    private static Packet Sample()
    {
      Packet P = new Packet();
      P["Name"] = "O'Brien & \"Sons\" <Co>\r\nLine";
      P["Number"] = "12345";
      P["Age"] = 45;
      P["Big"] = 5000000000L;
      P["Small"] = (short)3;
      P["Amount"] = 250000.50m;
      P["Real"] = 1.5;
      P["Single"] = 2.5f;
      P["Flag"] = true;
      P["DOB"] = new DateTime(1970, 5, 17, 0, 0, 0);
      P["Empty"] = null;
      P["DBA", 0] = 100000m;
      P["DBA", 2] = 120000m;
      Packet Inner = new Packet();
      Inner["AIRName"] = "Jane";
      Inner["DBA", 1] = 5m;
      P["Child"] = Inner;
      P["AIR", 1] = Inner;
      return P;
    }

    [Fact]
    public void PacketSurvivesMarkupAndText()
    {
      Packet P = Sample();
      Packet M = new Packet();
      M.MarkupIn("<Data>" + P.MarkupOut(true) + "</Data>", "Data");
      // Typed markup round-trips exactly, including the short and the empty AIR slot at 0.
      Assert.Equal(P.MarkupOut(true), M.MarkupOut(true));
      Assert.Equal(P.GetString("Name"), M.GetString("Name"));
      Assert.IsType<short>(M["Small"]);
      Assert.Equal("Jane", ((Packet)M["AIR", 1]).GetString("AIRName"));
      Assert.Null(M["AIR", 0]);

      Packet U = new Packet();
      // Untyped markup still returns the text, decimal and date values shown below.
      U.MarkupIn("<Data>" + P.MarkupOut(false) + "</Data>", "Data");
      Assert.Equal("12345", U["Number"]);
      Assert.Equal(250000.50m, U["Amount"]);
      Assert.Equal(new DateTime(1970, 5, 17), U["DOB"]);
      Assert.Equal(120000m, U.GetDecimal("DBA", 2));

      Packet T = new Packet();
      T["Name"] = "A \"quoted\"\tname";
      T["Age"] = 45;
      T["DBA", 0] = 1.5m;
      T["DBA", 2] = 3m;
      Packet T2 = new Packet();
      T2.TextIn(T.TextOut());
      Assert.Equal(T.TextOut(), T2.TextOut());
      Assert.Equal(45, T2["Age"]);
      // Text with no separator between name and value is refused.
      Assert.Throws<Exception>(() => new Packet().TextIn("Name \"x\""));

      T["Big"] = 1E+20;
      T2.MarkupIn("<Data>" + T.MarkupOut(true) + "</Data>", "Data");
      // A double as large as 1E+20 survives typed markup.
      Assert.Equal(1E+20, T2["Big"]);
    }

    [Fact]
    public void RateSurvivesMarkupAndRefusesIndexOutOfRange()
    {
      Rate R = new Rate();
      // The column holds indexes 0 to 20; an index never set reads as 0 and 21 is refused.
      R.MakeColumn("COI_M", 20, 0);
      R.SetRate("COI_M", 0, 1.25m);
      R.SetRate("COI_M", 20, 5m);
      Rate S = new Rate();
      S.MarkupIn("<Rate>\r\n" + R.MarkupOut("COI_M") + "</Rate>\r\n", "Rate");
      Assert.Equal(1.25m, S.GetRate("COI_M", 0));
      Assert.Equal(5m, S.GetRate("coi_m", 20));
      Assert.Equal(0m, S.GetRate("COI_M", 10));
      Exception X = Assert.Throws<Exception>(() => S.GetRate("COI_M", 21));
      Assert.Contains("out of range", X.Message);
      // Column names ignore case but are not trimmed, so a leading space finds no column.
      Assert.Throws<Exception>(() => S.GetRate(" COI_M", 1));
      CultureInfo Culture = Thread.CurrentThread.CurrentCulture;
      // Under a culture that writes decimals with a comma, the markup must still read as 1.25; the
      // culture is put back in finally so later tests are unaffected.
      Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
      try
      {
        S = new Rate();
        S.MarkupIn("<Rate>\r\n" + R.MarkupOut("COI_M") + "</Rate>\r\n", "Rate");
        Assert.Equal(1.25m, S.GetRate("COI_M", 0));
      }
      finally
      {
        Thread.CurrentThread.CurrentCulture = Culture;
      }
      // Markup with an unclosed element is refused.
      Assert.Throws<Exception>(() => new Rate().MarkupIn("<Rate><A Min=\"0\" Max=\"1\"><B/><C Min=\"0\" Max=\"1\"></C></A></Rate>", "Rate"));
    }

    [Fact]
    public void FileStoreSavesAndLoadsAGroup()
    {
      string Dir = Temp();
      Packet A = Sample();
      A.Tag = "DataIn";
      Packet B = new Packet();
      B.Tag = "DataPerson";
      B["ClientName"] = "Smith";
      FileStore.Save(Dir, "UL_", "John Smith", new ArrayList { A, B });
      // The file name is the prefix plus the name with spaces as underscores, ending in ".XML".
      Assert.True(File.Exists(Dir + "UL_John_Smith.XML"));
      ArrayList G = FileStore.Load(Dir, "UL_", "John Smith");
      Assert.Equal(2, G.Count);
      // The group keeps its order and each packet's Tag.
      Assert.Equal("DataPerson", ((Packet)G[1]).Tag);
      Assert.Equal("Smith", ((Packet)G[1]).GetString("ClientName"));
      Assert.Equal(A.MarkupOut(false), ((Packet)G[0]).MarkupOut(false));
      // A name with no saved file throws instead of returning an empty group.
      Exception X = Assert.Throws<Exception>(() => FileStore.Load(Dir, "UL_", "Nobody"));
      Assert.StartsWith("Library.FileStore.Load", X.Message);
    }
  }
}
