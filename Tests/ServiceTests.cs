/*
 * Starts the service executable under mono once for the test class and waits until its port
 * accepts connections. The tests then call the library's Service-mode loaders against it: profile,
 * calc, graph, print, update download and error handling. Calc results from the service are
 * checked against the same modules run locally. Another test checks that the wait popup disables
 * its owner form and enables it again. The fixture kills the server when the class finishes,
 * because its request loop never ends by itself.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Library;
using Xunit;

namespace Tests
{
  /// <summary>
  /// The stand-in product service, started once for these tests on a port of this machine.
  /// </summary>
  public class ServiceFixture : IDisposable
  {
    /// <summary>
    /// A fixed port shared by every test. Port + 1 is used on the assumption that nothing listens
    /// there.
    /// </summary>
    public const int Port = 18089;
    public Process Server;

    public ServiceFixture()
    {
      // The executable is found relative to the parent of Install.Dir.
      string Exe = Path.GetFullPath(Path.Combine(Install.Dir, "..", "stubs", "Service", "bin", "Service.exe"));
      Server = Process.Start(new ProcessStartInfo("mono", "\"" + Exe + "\" " + Port) { UseShellExecute = false, RedirectStandardOutput = true });
      // Tries up to 100 connections 100 ms apart, about 10 seconds in all, and returns at the
      // first one that succeeds. If none succeeds, the constructor still returns, and the tests
      // fail later when they call the service.
      for (int I = 0; I < 100; I++)
      {
        try { new TcpClient("127.0.0.1", Port).Close(); return; } catch (SocketException) { Thread.Sleep(100); }
      }
    }

    /// <summary>
    /// The port argument lets a test aim at a port where no server listens.
    /// </summary>
    public static ProxySetup Setup(int port)
    {
      ProxySetup S = new ProxySetup();
      S.ServiceURL = "http://127.0.0.1:" + port + "/Service.asmx";
      S.ServiceTimeout = 60000;
      return S;
    }

    public void Dispose()
    {
      Server.Kill();
    }
  }

  public class ServiceTests : IClassFixture<ServiceFixture>
  {
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own ProxySetup.
    /// </summary>
    private ProxySetup Setup = ServiceFixture.Setup(ServiceFixture.Port);

    [Fact]
    public void ServiceGivesTheProfileAndTheSameResultsAsTheModules()
    {
      ProdProfile Profile = new ProdProfile();
      // The two "SSL" arguments match the only gate and key the service accepts.
      Profile.LoadService(null, Setup, "SSL", "SSL");
      // Root has to select the product's record before GetString can read its fields.
      Profile.Root = "Product(UL1)";
      Assert.Equal("Flexible Universal Life", Profile.GetString("Name"));

      Packet Remote = new Packet();
      ProdCalcLoad.Service(null, Setup, "SSL", "SSL", "UL1", Install.Person(), Install.In(), Remote, "Values");
      Packet Local = Install.Calc(Install.Profile(), Install.Person(), Install.In(), "Values");
      // Comparing the whole TextOut of both packets checks every output value, not just a sample.
      Assert.Equal(Local.TextOut(), Remote.TextOut());
    }

    [Fact]
    public void ServiceDrawsAGraphAndPrintsACanvas()
    {
      Packet Out = Install.Calc(Install.Profile(), Install.Person(), Install.In(), "Values");
      Packet Option = new Packet();
      Option["Graph"] = "DeathBenefit";
      Option["Theme"] = 0;
      Graph G = new Graph();
      ProdGraphLoad.Service(null, Setup, "SSL", "SSL", "UL1", Install.Person(), Install.In(), Out, Option, G);
      Assert.Contains("death benefit", G.Description);

      // The same Option packet is reused, so its Graph and Theme entries are still present when
      // the print runs.
      Option["PageCover"] = 1;
      Option["PageLedger"] = 1;
      Canvas C = new Canvas();
      ProdPrintLoad.Service(null, Setup, "SSL", "SSL", "UL1", "TIFF", Install.Person(), Install.In(), Out, Option, C);
      Assert.True(C.PageTotal >= 3, C.PageTotal.ToString());
    }

    [Fact]
    public void UpdateIsExtractedIntoTheFolder()
    {
      string Dir = Path.Combine(Path.GetTempPath(), "ULUpdate_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
      Directory.CreateDirectory(Dir);
      // The timer closes the first open form and records its caption, so a form shown during the
      // update cannot wait for a user. A Windows Forms timer ticks only while a message loop is
      // pumping, such as a modal dialog's.
      System.Windows.Forms.Timer T = new System.Windows.Forms.Timer();
      T.Interval = 300;
      string Shown = null;
      T.Tick += delegate
      {
        foreach (Form F in Application.OpenForms)
        {
          Shown = F.Text;
          F.Close();
          break;
        }
      };
      T.Start();
      AppUpdate.Invoke(null, Setup, "SSL", "SSL", "SSL_Demo_UL", Dir);
      T.Stop();
      // The downloaded data file must match the installed one byte for byte.
      Assert.Equal(File.ReadAllBytes(Install.Dir + "DRASALOR_UL.NETRes"), File.ReadAllBytes(Dir + "DRASALOR_UL.NETRes"));
      Assert.True(File.Exists(Dir + "DRASALOR.NETRes"));
      Assert.Equal("Update", Shown);
    }

    [Fact]
    public void WaitPopupShownAgainRestartsAndGivesTheFormBack()
    {
      // Copies the proxy resource file next to the test assembly before the popup is created.
      File.Copy(Install.Dir + "LibProxy.NETRes", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LibProxy.NETRes"), true);
      Form F = new Form();
      F.Show();
      ProxyPopup P = new ProxyPopup();
      // Calling DisplayOn twice and DisplayOff once must still leave the form enabled, so a second
      // show does not need a second DisplayOff.
      P.DisplayOn(false, F, 100, 100);
      P.DisplayOn(false, F, 100, 100);
      Assert.False(F.Enabled);
      P.DisplayOff();
      Assert.True(F.Enabled);
      F.Close();
    }

    [Fact]
    public void ServiceHandsOnAModuleErrorAndFailsWhenStopped()
    {
      // The unknown action "Nothing" fails inside the module on the service side, and the loader
      // raises that message again on the client side.
      Exception X = Assert.Throws<Exception>(() => ProdCalcLoad.Service(null, Setup, "SSL", "SSL", "UL1", Install.Person(), Install.In(), new Packet(), "Nothing"));
      Assert.Contains("Unknown action", X.Message);
      // Nothing listens on Port + 1, so the call fails at connection time and the error carries
      // the loader's own prefix.
      X = Assert.Throws<Exception>(() => new ProdProfile().LoadService(null, ServiceFixture.Setup(ServiceFixture.Port + 1), "SSL", "SSL"));
      Assert.StartsWith("ProdProfile.LoadService - ", X.Message);
    }
  }
}
