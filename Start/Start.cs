using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Library;

namespace Start
{
  /// <summary>
  /// The host: shows a splash form and opens the illustration dialog (FormUL.DLL) from it, in Create
  /// mode, in Edit mode ("Start.exe Edit") or in View mode on a saved case ("Start.exe View
  /// file.XML"), then reports the dialog's result. The service address comes from Start.Init.
  /// </summary>
  public class Start
  {
    private static int Result = 0;

    [STAThread]
    public static int Main(string[] args)
    {
      Form Splash = new Form();
      Splash.Tag = "Splash";
      Splash.Text = "Universal Life";
      Splash.StartPosition = FormStartPosition.CenterScreen;
      Splash.ClientSize = new Size(320, 80);
      Label Loading = new Label();
      Loading.Text = "Universal Life Illustration - loading...";
      Loading.Dock = DockStyle.Fill;
      Loading.TextAlign = ContentAlignment.MiddleCenter;
      Splash.Controls.Add(Loading);
      Splash.Shown += delegate
      {
        Splash.Activate();
        Application.DoEvents();
        Run(args);
        Splash.Close();
      };
      Application.Run(Splash);
      return Result;
    }

    private static void Run(string[] args)
    {
      string Dir = AppDomain.CurrentDomain.BaseDirectory;

      if (!Dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
      {
        Dir += Path.DirectorySeparatorChar;
      }

      InitFile Init = new InitFile();
      Init.FileLoad(Dir + "Start.Init");
      ProxySetup Setup = new ProxySetup();
      Setup.ServiceURL = Init.GetString("ServiceURL");
      Setup.ServiceTimeout = Init.GetInt32("ServiceTimeout");

      StateList States = new StateList();
      string[] Codes = "AL,AK,AZ,AR,CA,CO,CT,DE,DC,FL,GA,HI,ID,IL,IN,IA,KS,KY,LA,ME,MD,MA,MI,MN,MS,MO,MT,NE,NV,NH,NJ,NM,NY,NC,ND,OH,OK,OR,PA,RI,SC,SD,TN,TX,UT,VT,VA,WA,WV,WI,WY".Split(',');
      string[] Names = "Alabama,Alaska,Arizona,Arkansas,California,Colorado,Connecticut,Delaware,District of Columbia,Florida,Georgia,Hawaii,Idaho,Illinois,Indiana,Iowa,Kansas,Kentucky,Louisiana,Maine,Maryland,Massachusetts,Michigan,Minnesota,Mississippi,Missouri,Montana,Nebraska,Nevada,New Hampshire,New Jersey,New Mexico,New York,North Carolina,North Dakota,Ohio,Oklahoma,Oregon,Pennsylvania,Rhode Island,South Carolina,South Dakota,Tennessee,Texas,Utah,Vermont,Virginia,Washington,West Virginia,Wisconsin,Wyoming".Split(',');

      for (int I=0; I<Codes.Length; I++)
      {
        States.States.Add(new StateItem(Codes[I], Names[I]));
      }

      States.Default = "CA";

      Packet Product = new Packet(), Describe = new Packet(), Person = new Packet(), In = new Packet(), Out = new Packet(), OptPrint = new Packet();
      ProdFormMode Mode = ProdFormMode.Create;

      try
      {
        if ((args.Length > 0) && (string.Compare(args[0], "Edit", true) == 0))
        {
          Mode = ProdFormMode.Edit;
        }
        else if ((args.Length > 1) && (string.Compare(args[0], "View", true) == 0))
        {
          Mode = ProdFormMode.View;
          string Case = Path.GetFullPath(args[1]);

          foreach (Packet P in FileStore.Load(Path.GetDirectoryName(Case) + Path.DirectorySeparatorChar, string.Empty, Path.GetFileNameWithoutExtension(Case)))
          {
            switch ((string)P.Tag)
            {
              case "Product" : Product.Import(P); break;
              case "Describe" : Describe.Import(P); break;
              case "Person" : Person.Import(P); break;
              case "In" : In.Import(P); break;
              case "Out" : Out.Import(P); break;
              case "OptPrint" : OptPrint.Import(P); break;
            }
          }
        }

        Canvas Pages = new Canvas();
        ArrayList Graphs = new ArrayList();
        DialogResult R = ProdFormLoad.Invoke(Dir, "FormUL", Mode, Product, Describe, Person, In, Out, OptPrint, Pages, Graphs, ProxyMode.Local, Setup, States);
        Console.WriteLine("Result: " + R.ToString() + ((R == DialogResult.OK) ? ", " + Pages.PageTotal + " pages, " + Graphs.Count + " graphs, description \"" + Describe.GetString("Description") + "\"" : string.Empty));
      }
      catch (Exception e)
      {
        Console.WriteLine(e.Message);
        MessageBox.Show(e.Message, "Universal Life", MessageBoxButtons.OK, MessageBoxIcon.Error);
        Result = 2;
      }
    }
  }
}
