using System;
using System.IO;
using System.Windows.Forms;

namespace Library
{
  /// <summary>
  /// Fetches the update archive of an application from the product service, extracts its files
  /// into the application's folder and tells the user what was installed, or why not.
  /// </summary>
  public class AppUpdate
  {
    public static void Invoke(Form parent, ProxySetup setup, string gate, string key, string app, string path)
    {
      string Temp = Path.GetTempFileName();

      try
      {
        File.WriteAllBytes(Temp, ProdService.File(ProdService.Call(parent, setup, gate, key, "Update", "Archive", "\t\t<Product Data=\"" + app + "\" />\r\n")));
        ResFile R = new ResFile();
        ResFileDir D = R.GetDir(Temp);
        string[] Names = new string[D.Directory.Count];
        string Report = string.Empty;

        for (int I=0; I<Names.Length; I++)
        {
          ResFileDirEntry E = (ResFileDirEntry)D.Directory[I];
          Names[I] = path + E.Name;
          Report += E.List() + "\r\n";
        }

        R.Extract(Temp, Names);
        MessageBox.Show(parent, (Names.Length == 0) ? "No update is available." : "Installed:\r\n" + Report, "Update");
      }
      catch (Exception e)
      {
        MessageBox.Show(parent, "Library.AppUpdate - " + e.Message, "Update");
      }
      finally
      {
        File.Delete(Temp);
      }
    }
  }
}
