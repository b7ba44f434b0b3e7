/*
 * Shared fixtures for the tests: the installed folder and a standard case of a client aged 45 in
 * CA, paying 1500 a year to 64 for a face of 100,000.
 */
using System;
using System.IO;
using Library;

namespace Tests
{
  /// <summary>
  /// The installed folder (bin/) and a case made up for the tests: a client of 45 in CA with the
  /// shipped product.
  /// </summary>
  public static class Install
  {
    /// <summary>
    /// Two folders up from the test binaries and into bin, ending with a separator because callers
    /// append names directly.
    /// </summary>
    public static readonly string Dir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "bin")) + Path.DirectorySeparatorChar;

    public static ProdProfile Profile()
    {
      ProdProfile P = new ProdProfile();
      // "|" separates the archive file from the entry read from inside it.
      P.MarkupIn(new ResLoad().LoadString(Dir + "DRASALOR.NETRes|_DRASALOR.xml"), "Profile");
      // Later profile reads are relative to this record.
      P.Root = "Product(UL1)";
      return P;
    }

    public static Packet Person()
    {
      Packet P = new Packet();
      P["AgentName"] = "Ann Agent";
      P["ClientName"] = "John Smith";
      P["ClientStateCode"] = "CA";
      P["ClientAge"] = 45;
      P["ClientSex"] = SexType.Male;
      return P;
    }

    public static Packet In()
    {
      Packet P = new Packet();
      P["DateOfProposal"] = DateTime.Today;
      P["Class"] = 1;
      P["Table"] = "None";
      for (int Age = 45; Age < 100; Age++)
      {
        P["DBA", Age] = 100000m;
        P["DBO", Age] = OptionType.Basic;
        // Premiums stop at 65, leaving 20 paid years from 45 to 64.
        P["MP", Age] = (Age < 65) ? 1500m : 0m;
      }
      return P;
    }

    public static Packet Calc(ProdProfile Profile, Packet Person, Packet In, string Action)
    {
      Packet Out = new Packet();
      // The profile's "ObjCalc" entry names the calculation class loaded from Dir.
      ProdCalcLoad.Invoke(Dir, Profile.GetString("ObjCalc"), Profile, Person, In, Out, Action);
      return Out;
    }
  }
}
