/*
 * Exercises the product calculation through Install.Calc for each action it accepts, the refusals
 * it raises, the profile's path lookups and InitFile's save and load. Each test starts from fresh
 * packets built by Install, changes only the inputs it is about, and reads results from the
 * returned packet by key, or by key and age. The Find tests feed the solved premium back into a
 * Values run with the same inputs, so they hold only while Find and Values agree on how a case is
 * computed.
 */
using System;
using System.IO;
using System.Drawing;
using Library;
using Xunit;

namespace Tests
{
  public class CalcTests
  {
    [Fact]
    public void FindAmountSolvesTheFaceForAPremium()
    {
      // The modal premiums are zeroed for every age from 45 to 99, so the 2000 lump "Premium" is
      // the only money the face amount is solved for.
      Packet In = Install.In();
      In["Premium"] = 2000m;
      for (int Age = 45; Age < 100; Age++) In["MP", Age] = 0m;
      Packet Out = Install.Calc(Install.Profile(), Install.Person(), In, "FindAmount");
      decimal Face = Out.GetDecimal("DBA");
      Assert.True(Face > 50000m && Face < 10000000m, Face.ToString());
      // AgeStart follows the client age of 45 set in Install.Person.
      Assert.Equal(45, Out["AgeStart"]);
    }

    [Fact]
    public void GuidelinesGiveEveryLimit()
    {
      Packet Out = Install.Calc(Install.Profile(), Install.Person(), Install.In(), "Guidelines");
      // Each of the four limits must come back filled and positive, not left at the zero an absent
      // key reads as.
      foreach (string Key in new string[] { "MAP", "MMP", "TAP", "TMP" }) Assert.True(Out.GetDecimal(Key) > 0, Key);
      Assert.True(Out.GetDecimal("GSP", 45) > Out.GetDecimal("GLP", 45));
      Assert.True(Out.GetDecimal("PAY", 45) > 0);
      Assert.True(Out.GetDecimal("MAP") < Out.GetDecimal("TAP"));
    }

    [Fact]
    public void ValuesGiveTheLedger()
    {
      Packet Out = Install.Calc(Install.Profile(), Install.Person(), Install.In(), "Values");
      // Install.In pays 1500 a year from 45 to 64, so AP at 45 is 1500 and TP at 64 is 20 × 1500 =
      // 30,000.
      Assert.Equal(1500m, Out.GetDecimal("AP", 45));
      Assert.Equal(30000m, Out.GetDecimal("TP", 64));
      Assert.True(Out.GetDecimal("IAV", 64) > Out.GetDecimal("GAV", 64));
      Assert.True(Out.GetDecimal("ISV", 45) < Out.GetDecimal("IAV", 45));
      // The face of 100,000 set for every age shows up unchanged as IDB at 50.
      Assert.Equal(100000m, Out.GetDecimal("IDB", 50));
      Assert.True(Out.GetInt32("GLapse") <= Out.GetInt32("ILapse"));
      Assert.Equal("AccountValue,DeathBenefit,TotalPaid", Out.GetString("GraphList"));
    }

    [Fact]
    public void FindSolvesALumpSumForATarget()
    {
      Packet In = Install.In();
      // Zeroing every modal premium leaves the solved Premium as a single lump sum.
      for (int Age = 45; Age < 100; Age++) In["MP", Age] = 0m;
      In["FindType"] = 0;
      // With FindBasis 1 this test checks the result against ISV; the next test, with FindBasis 0,
      // checks GSV.
      In["FindBasis"] = 1;
      In["TargAge"] = 64;
      In["TargAmount"] = 30000m;
      Packet Out = Install.Calc(Install.Profile(), Install.Person(), In, "Find");
      decimal Premium = Out.GetDecimal("Premium");
      Assert.True(Premium > 10000m, Premium.ToString());

      // The same In packet is reused, so the Values run differs from the Find run only by the
      // solved Premium.
      In["Premium"] = Premium;
      Packet Values = Install.Calc(Install.Profile(), Install.Person(), In, "Values");
      // The solve is accepted within 10 either side of the 30,000 target.
      Assert.InRange(Values.GetDecimal("ISV", 64), 29990m, 30010m);
    }

    [Fact]
    public void FindSolvesALumpSumBesideModalPremiums()
    {
      Packet In = Install.In();
      for (int Age = 45; Age < 100; Age++)
      {
        // Face of 250,000 and 3000 a year stay in place for every age, so the lump is solved on
        // top of the modal premiums.
        In["DBA", Age] = 250000m;
        In["MP", Age] = 3000m;
      }
      In["FindType"] = 0;
      In["FindBasis"] = 0;
      In["TargAge"] = 64;
      In["TargAmount"] = 50000m;
      In["Premium"] = Install.Calc(Install.Profile(), Install.Person(), In, "Find").GetDecimal("Premium");
      Packet Values = Install.Calc(Install.Profile(), Install.Person(), In, "Values");
      Assert.InRange(Values.GetDecimal("GSV", 64), 49990m, 50010m);
    }

    [Fact]
    public void CalculationRefusesWhatTheProductDoesNotOffer()
    {
      ProdProfile Profile = Install.Profile();
      Packet Person = Install.Person();
      // Each refusal starts from fresh Install packets, so only the one input under test is out of
      // bounds; MT is a state the product is not sold in.
      Person["ClientStateCode"] = "MT";
      Exception X = Assert.Throws<Exception>(() => Install.Calc(Profile, Person, Install.In(), "Values"));
      Assert.Contains("not available in state \"MT\"", X.Message);

      Person = Install.Person();
      // The profile's issue maximum is 80 (see the profile test below), so 81 is the first refused
      // age.
      Person["ClientAge"] = 81;
      X = Assert.Throws<Exception>(() => Install.Calc(Profile, Person, Install.In(), "Values"));
      Assert.Contains("not available at age 81", X.Message);

      Packet In = Install.In();
      In["ADB"] = true;
      In["ADBAmount"] = 150000m;
      X = Assert.Throws<Exception>(() => Install.Calc(Profile, Install.Person(), In, "Values"));
      Assert.Contains("\"ADBAmount\" must be from", X.Message);

      In = Install.In();
      In["FindType"] = 0;
      In["TargAge"] = 100;
      In["TargAmount"] = 30000m;
      X = Assert.Throws<Exception>(() => Install.Calc(Profile, Install.Person(), In, "Find"));
      // Ages must stay within 45 to 99, the range the case runs over, so 100 is refused.
      Assert.Contains("\"TargAge\" must be from 45 to 99", X.Message);

      X = Assert.Throws<Exception>(() => Install.Calc(Profile, Install.Person(), Install.In(), "Nothing"));
      // An action the calculation does not know surfaces as an error from ProdCalcLoad.Invoke
      // naming the class.
      Assert.StartsWith("ProdCalcLoad.Invoke - Error in class \"ULCalc\"", X.Message);
    }

    [Fact]
    public void ProfileReadsPathsBelowItsRoot()
    {
      // Install.Profile sets Root to "Product(UL1)", so every path read here is relative to that
      // record.
      ProdProfile P = Install.Profile();
      Assert.Equal("UL1", P.GetString("Index"));
      Assert.Equal(80, P.GetInt32("age().issuemax"));
      Assert.Equal(5.0m, P.GetDecimal("InterestRate(Illustrated).Rate"));
      Assert.IsType<DateTime>(P.GetData("DateOn"));
      Assert.Equal("DRA", P.GetString("Company"));
      Assert.Equal("Drasalor Life Insurance Company", P.GetString("Company().Name"));
      Assert.True(P.Exists("WP().Root"));
      Assert.False(P.Exists("Nothing().Root"));
      // Absent entries read as zero, an empty string or null rather than throwing.
      Assert.Equal(0, P.GetInt32("State().MT"));
      Assert.Equal(0, P.GetInt32("State()."));
      Assert.Equal(string.Empty, P.GetString("Nothing().Name"));
      Assert.Null(P.GetData("DateOff"));
      Assert.Equal(new string[] { "Root", "Index", "None", "A", "B", "C", "D" }, P.ListEntry("TableRating()"));
      Assert.Equal(new string[0], P.ListEntry("Nothing()"));
      // With Root emptied, paths must be written out in full from the top record.
      P.Root = string.Empty;
      Assert.Equal(new string[] { "Product(UL1)" }, P.ListRecord(string.Empty));
      // The Root entry of a record holds that record's full path.
      Assert.Equal("Product(UL1).WP()", P.GetString("Product(UL1).WP().Root"));
    }

    [Fact]
    public void InitFileRoundTripsAndReadsMissingAsZero()
    {
      string Name = Path.GetTempFileName();
      InitFile I = new InitFile();
      // Loading a file that does not exist leaves every token reading as zero, empty or
      // Size.Empty.
      I.FileLoad(Name + ".none");
      Assert.Equal(0, I.GetInt32("FontSize"));
      Assert.Equal(string.Empty, I.GetString("PDFFile"));
      Assert.Equal(Size.Empty, I.GetSize("WinSize"));
      I.TokenSet("FontSize", 3);
      I.TokenSet("TargAmount", 1234.5m);
      I.TokenSet("WinSize", new Size(820, 640));
      I.TokenSet("WinPos", new Point(-5, 80));
      I.TokenSet("PDFFile", "C:\\a=b\r\nc.PDF");
      I.FileSave(Name);
      InitFile J = new InitFile();
      J.FileLoad(Name);
      // Token names are matched without regard to case.
      Assert.Equal(3, J.GetInt32("fontsize"));
      Assert.Equal(1234.5m, J.GetDecimal("TargAmount"));
      Assert.Equal(new Size(820, 640), J.GetSize("WinSize"));
      Assert.Equal(new Point(-5, 80), J.GetPoint("WinPos"));
      // The "=" survives the round trip, while the line break inside the value is saved as two
      // spaces.
      Assert.Equal("C:\\a=b  c.PDF", J.GetString("PDFFile"));
      // A token that holds text reads as zero when asked for a number.
      Assert.Equal(0, J.GetInt32("PDFFile"));
    }
  }
}
