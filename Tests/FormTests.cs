/*
 * Runs the FormUL dialog end to end inside a real message loop, reaching its private fields and
 * handlers by reflection. The helper names must match the dialog's members exactly; a renamed
 * member fails here at run time, usually as a NullReferenceException, rather than at compile time.
 * Run owns the loop, and each test's Drive delegate runs on the UI thread inside the open dialog,
 * so an assertion failing there is caught, kept and rethrown once the loop ends. Several tests
 * share the Storage folder under Install.Dir and delete the case file they save.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using Library;
using Xunit;

namespace Tests
{
  /// <summary>
  /// Opens the dialog through ProdFormLoad.Invoke from an active splash form, as the host does, and
  /// drives it with a timer once it shows: fields are typed and the handlers the dialog wires to
  /// them are called.
  /// </summary>
  public class FormTests
  {
    internal static object Get(Form F, string Name)
    {
      // GetField returns null for a name the form does not have, and the GetValue call then
      // throws.
      return F.GetType().GetField(Name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(F);
    }

    internal static void Call(Form F, string Name)
    {
      // Handlers are called as events are, with a sender and EventArgs.Empty; DoEvents then lets
      // anything they post run before the next step.
      F.GetType().GetMethod(Name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(F, new object[] { null, EventArgs.Empty });
      Application.DoEvents();
    }

    internal static void Type(Form F, string Name, string Text, string Leave)
    {
      ((Control)Get(F, Name)).Text = Text;
      // Setting Text from code does not move focus, so no Leave event fires; the Leave handler is
      // called here so the dialog takes in the typed value.
      if (Leave != null) Call(F, Leave);
    }

    internal static void Page(Form F, string Name)
    {
      ((TabControl)Get(F, "TabBase")).SelectedTab = (TabPage)Get(F, Name);
      // Selecting the tab raises the tab control's change handlers; DoEvents lets them finish
      // before the test reads fields.
      Application.DoEvents();
    }

    /// <summary>
    /// Runs the dialog in the mode with the packets; drive gets the dialog once it is open, which is
    /// then closed. Any other form that opens meanwhile is handed to other, or (a question or a
    /// message) closed with its text kept.
    /// </summary>
    internal static DialogResult Run(ProdFormMode Mode, Packet[] Data, Canvas Pages, ArrayList Graphs, Action<Form> Drive, ArrayList Messages, Func<Form, bool> Other = null)
    {
      // The splash form only owns the message loop and is the active form when the dialog is
      // opened.
      Form Splash = new Form();
      Splash.Tag = "Splash";
      DialogResult Result = DialogResult.None;
      Exception Error = null;
      Timer T = new Timer();
      T.Interval = 300;
      // Driven makes Drive run once, although the timer keeps finding the dialog on later ticks.
      bool Driven = false;
      T.Tick += delegate
      {
        foreach (Form F in Application.OpenForms)
        {
          if ((F.GetType().FullName == "FormUL.FormUL") && F.Visible && !Driven)
          {
            Driven = true;
            // Drive is posted rather than run inside Tick, so it runs from the dialog's own modal
            // loop; Close is posted after it so any work Drive posted runs first.
            F.BeginInvoke(new MethodInvoker(delegate
            {
              try { Drive(F); } catch (Exception E) { Error = E; }
              F.BeginInvoke(new MethodInvoker(F.Close));
            }));
            // The scan stops after acting on one form, so it never continues over a form list that
            // a close may have changed.
            return;
          }
          // A form that Other declines, or any form when Other is absent, has its caption kept in
          // Messages and is closed, so a test can count the questions and messages it raised.
          if ((F != Splash) && (F.GetType().FullName != "FormUL.FormUL") && F.Visible && ((Other == null) || !Other(F)))
          {
            Messages.Add(F.Text);
            F.Close();
            return;
          }
        }
      };
      Splash.Shown += delegate
      {
        Splash.Activate();
        Application.DoEvents();
        // The timer starts before Invoke because Invoke does not return until the dialog has
        // closed; the ticks are what drive it meanwhile.
        T.Start();
        try
        {
          // The six packets go to the dialog in array order; the view-mode test below relies on
          // this order for product, description, person, input and ledger options.
          Result = ProdFormLoad.Invoke(Install.Dir, "FormUL", Mode, Data[0], Data[1], Data[2], Data[3], Data[4], Data[5], Pages, Graphs, ProxyMode.Local, new ProxySetup(), States());
        }
        catch (Exception E) { Error = E; }
        T.Stop();
        Splash.Close();
      };
      Application.Run(Splash);
      // Wrapping with ToString keeps the original stack trace, including one from a failed
      // assertion in Drive, in the message.
      if (Error != null) throw new Exception(Error.ToString());
      return Result;
    }

    /// <summary>
    /// CA is the default, and MT at index 1 is a state the product is not sold in, which one test
    /// selects to remove pages.
    /// </summary>
    internal static StateList States()
    {
      StateList S = new StateList();
      S.States.Add(new StateItem("CA", "California"));
      S.States.Add(new StateItem("MT", "Montana"));
      S.States.Add(new StateItem("NY", "New York"));
      S.Default = "CA";
      return S;
    }

    /// <summary>
    /// Enters the same case Install builds (age 45, face 100,000, 1500 a year), going through the
    /// tabs in order; age, amount and premium go through their Leave handlers so the dialog
    /// recalculates.
    /// </summary>
    internal static void EnterCase(Form F)
    {
      Page(F, "PageAgent");
      Type(F, "TextAgentNameFirst", "Ann", null);
      Type(F, "TextAgentNameLast", "Agent", null);
      Page(F, "PageClient");
      Type(F, "TextClientNameFirst", "John", null);
      Type(F, "TextClientNameLast", "Smith", null);
      Type(F, "TextClientAge", "45", "TextClientAge_Leave");
      Page(F, "PageProduct");
      Page(F, "PageCoverage");
      Type(F, "TextAmount", "100000", "TextAmount_Leave");
      Page(F, "PageOutlay");
      Type(F, "TextMP", "1500", "TextMP_Leave");
    }

    [Fact]
    public void DialogRunsACaseFromClientToPreview()
    {
      Packet[] Data = { new Packet(), new Packet(), new Packet(), new Packet(), new Packet(), new Packet() };
      ArrayList Messages = new ArrayList();
      Packet Guide = null, Out = null;
      int PageCount = 0;
      Run(ProdFormMode.Create, Data, new Canvas(), new ArrayList(), delegate(Form F)
      {
        EnterCase(F);
        // Only one product is offered for the entered client.
        Assert.Single(((ComboBox)Get(F, "DropProduct")).Items);
        Guide = (Packet)Get(F, "DataGuide");
        Assert.True(Guide.GetDecimal("MAP") > 0);
        Assert.NotEqual("$0.00", ((Control)Get(F, "LabelMAPValue")).Text);
        Page(F, "PageSummary");
        Page(F, "PageGraph");
        Page(F, "PagePreview");
        Out = (Packet)Get(F, "DataOut");
        PageCount = ((Canvas)Get(F, "TheCanvas")).PageTotal;
      }, Messages);
      Assert.Equal(1500m, Out.GetDecimal("AP", 45));
      Assert.True(Out.GetDecimal("IAV", 55) > 10000m);
      // The preview must have built at least four pages.
      Assert.True(PageCount >= 4, PageCount.ToString());
    }
    [Fact]
    public void EnterInAFieldLeavesTheDialogOpen()
    {
      Packet[] Data = { new Packet(), new Packet(), new Packet(), new Packet(), new Packet(), new Packet() };
      ArrayList Messages = new ArrayList();
      bool Open = false;
      Run(ProdFormMode.Create, Data, new Canvas(), new ArrayList(), delegate(Form F)
      {
        Page(F, "PageClient");
        Control Box = (Control)Get(F, "TextClientNameFirst");
        Box.Focus();
        // Enter pressed in the box, as the message loop hands it on before the box sees it
        Message Key = Message.Create(Box.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero);
        Box.PreProcessMessage(ref Key);
        Application.DoEvents();
        // Enter must neither close the dialog, set a result nor raise a message.
        Open = F.Visible && (F.DialogResult == DialogResult.None) && (Messages.Count == 0);
      }, Messages);
      Assert.True(Open);
    }

    [Fact]
    public void AMessageForARemovedPageLeavesTheDialogUsable()
    {
      Packet[] Data = { new Packet(), new Packet(), new Packet(), new Packet(), new Packet(), new Packet() };
      ArrayList Messages = new ArrayList();
      Packet Out = null;
      Run(ProdFormMode.Create, Data, new Canvas(), new ArrayList(), delegate(Form F)
      {
        EnterCase(F);
        Page(F, "PageCoverage");
        // A face of zero is entered first, so the case is invalid when the state change removes
        // the pages.
        Type(F, "TextAmount", "0", "TextAmount_Leave");
        Page(F, "PageClient");
        // Montana: the product is not sold there, so every page after Client is removed.
        ((ComboBox)Get(F, "DropClientState")).SelectedIndex = 1;
        int Before = Messages.Count;
        // Saving raises exactly one message, for a page no longer shown, and the dialog must stay
        // usable after it.
        Call(F, "MainFileSave_Click");
        Assert.Equal(Before + 1, Messages.Count);
        ((ComboBox)Get(F, "DropClientState")).SelectedIndex = 0;
        Type(F, "TextAmount", "100000", "TextAmount_Leave");
        Page(F, "PageSummary");
        Out = (Packet)Get(F, "DataOut");
      }, Messages);
      Assert.True(Out.GetDecimal("IAV", 55) > 10000m);
    }

    [Fact]
    public void DialogSavesTheCaseWithItsRiderAndKeepsTheModule()
    {
      string Saved = Install.Dir + "Storage" + System.IO.Path.DirectorySeparatorChar + "Smith,_John.XML";
      // Removing any earlier file makes the later load read only what this run saved.
      System.IO.File.Delete(Saved);
      Packet[] Data = { new Packet(), new Packet(), new Packet(), new Packet(), new Packet(), new Packet() };
      Packet In = null;
      DialogResult Module = DialogResult.Abort;
      Run(ProdFormMode.Create, Data, new Canvas(), new ArrayList(), delegate(Form F)
      {
        EnterCase(F);
        Page(F, "PageRider");
        ((CheckBox)Get(F, "CheckCR")).Checked = true;
        Type(F, "TextCRUnits", "2", null);
        Type(F, "TextCRAge", "5", null);
        Call(F, "MainFileSave_Click");
        In = (Packet)Get(F, "DataIn");
        // Invoking the module must leave DialogResult at None so the dialog stays open.
        Call(F, "MainDemoModuleInvoke_Click");
        Module = F.DialogResult;
      }, new ArrayList());
      Assert.Equal(5, In.GetInt32("CRAgeRider"));
      Assert.Equal(DialogResult.None, Module);
      ArrayList Case = FileStore.Load(Install.Dir + "Storage" + System.IO.Path.DirectorySeparatorChar, string.Empty, "Smith, John");
      // The third packet of the saved group holds the input, with the rider age typed in the
      // dialog.
      Assert.Equal(5, ((Packet)Case[2]).GetInt32("CRAgeRider"));
      System.IO.File.Delete(Saved);
    }

    [Fact]
    public void ViewModeShowsACaseAndHandsBackItsResults()
    {
      Packet[] Data = { new Packet(), new Packet(), Install.Person(), Install.In(), new Packet(), new Packet() };
      Data[0]["ProductIndex"] = "UL1";
      Data[2]["ClientSex"] = 1;
      Data[5]["PageLedger"] = 1;
      Canvas Pages = new Canvas();
      ArrayList Graphs = new ArrayList();
      ArrayList Messages = new ArrayList();
      DialogResult Result = Run(ProdFormMode.View, Data, Pages, Graphs, delegate(Form F)
      {
        // In view mode the client tab has no parent, so it is not shown.
        Assert.Null(Get(F, "PageClient").GetType().GetProperty("Parent").GetValue(Get(F, "PageClient")));
        Page(F, "PageSummary");
        Page(F, "PageDescription");
        Type(F, "TextDescription", "Competing case", null);
        ((Button)Get(F, "PushOK")).PerformClick();
      }, Messages);
      Assert.Equal(DialogResult.OK, Result);
      Assert.Empty(Messages);
      // The description typed in the dialog is written back into the second packet.
      Assert.Equal("Competing case", Data[1].GetString("Description"));
      Assert.True(Pages.PageTotal >= 2);
      Assert.Equal(3, Graphs.Count);
      // The client sex given in the person packet is kept.
      Assert.Equal(1, Data[2].GetInt32("ClientSex"));
    }

    [Fact]
    public void AdditionalInsuredsAreAddedEditedDeletedAndReachTheResults()
    {
      Packet[] Data = { new Packet(), new Packet(), new Packet(), new Packet(), new Packet(), new Packet() };
      // Each entry fills one insured dialog: two adds and then an edit whose null name and age
      // leave those fields as they were and change only the amount.
      Queue Insureds = new Queue(new string[][] { new string[] { "Jane", "40", "50000" }, new string[] { "Bob", "50", "30000" }, new string[] { null, null, "60000" } });
      Packet In = null, Out = null;
      string Listed = null, Reopened = null;
      ArrayList Seen = new ArrayList();
      int Pages = 0;
      Run(ProdFormMode.Create, Data, new Canvas(), new ArrayList(), delegate(Form F)
      {
        EnterCase(F);
        Page(F, "PageRider");
        Call(F, "PushAIRAdd_Click");
        Call(F, "PushAIRAdd_Click");
        ListBox List = (ListBox)Get(F, "ListAIR");
        List.SelectedIndex = 0;
        // Edits the first insured, taking the third queue entry, which sets the amount to 60,000.
        Call(F, "PushAIREdit_Click");
        List.SelectedIndex = 1;
        // Deleting the second insured leaves only the edited first one.
        Call(F, "PushAIRDelete_Click");
        Listed = string.Join(",", new ArrayList(List.Items).ToArray());
        Page(F, "PageSummary");
        Page(F, "PagePreview");
        In = (Packet)Get(F, "DataIn");
        Out = (Packet)Get(F, "DataOut");
        Pages = ((Canvas)Get(F, "TheCanvas")).PageTotal;
        Call(F, "MainFileSave_Click");
        F.GetType().GetMethod("StoreReset", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(F, null);
        // The saved case is loaded back into the reset dialog, so the list must show the same
        // insured.
        F.GetType().GetMethod("StoreArrayIn", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(F, new object[] { FileStore.Load(Install.Dir + "Storage" + System.IO.Path.DirectorySeparatorChar, string.Empty, "Smith, John") });
        Reopened = string.Join(",", new ArrayList(List.Items).ToArray());
      }, new ArrayList(), delegate(Form A)
      {
        if (A.GetType().Name != "FormAIR") return false;
        // Seen stops a later tick from filling a dialog that is still closing.
        if (Seen.Contains(A)) return true;
        Seen.Add(A);
        string[] Next = (string[])Insureds.Dequeue();
        if (Next[0] != null)
        {
          ((Control)Get(A, "TextAIRNameFirst")).Text = Next[0];
          ((Control)Get(A, "TextAIRNameLast")).Text = "Doe";
          ((Control)Get(A, "TextAIRAge")).Text = Next[1];
        }
        ((Control)Get(A, "TextAIRAmount")).Text = Next[2];
        // OK is posted, so it runs after the timer's tick returns.
        A.BeginInvoke(new MethodInvoker(((Button)Get(A, "PushOK")).PerformClick));
        return true;
      });
      System.IO.File.Delete(Install.Dir + "Storage" + System.IO.Path.DirectorySeparatorChar + "Smith,_John.XML");
      Assert.Equal("Jane Doe", Listed);
      Assert.Equal("Jane Doe", Reopened);
      Assert.Equal(1, In.SizeArray("AIR"));
      Packet Jane = (Packet)In["AIR", 0];
      Assert.Equal(60000m, Jane.GetDecimal("DBA", 40));
      // The edited amount applies from the insured's age of 40 to the last age of 99.
      Assert.Equal(60000m, Jane.GetDecimal("DBA", 99));
      Packet Alone = Install.Calc(Install.Profile(), Install.Person(), Install.In(), "Values");
      // The added insured lowers the account value against the same case run alone.
      Assert.True(Out.GetDecimal("IAV", 50) < Alone.GetDecimal("IAV", 50));
      Assert.True(Pages >= 4);
    }

    [Fact]
    public void FindSolvesPremiumsAndWithdrawalsThatReachTheTarget()
    {
      Packet[] Data = { new Packet(), new Packet(), new Packet(), new Packet(), new Packet(), new Packet() };
      // Find type, first and last age marked, end-of-year target age, target surrender value
      Queue Finds = new Queue(new object[][] { new object[] { 1, 45, 64, 65, 40000m }, new object[] { 2, 65, 74, 86, 5000m } });
      ArrayList Seen = new ArrayList(), Messages = new ArrayList();
      Form Blank = null;
      decimal[] MP = null, MW = null;
      Packet Premiums = null, Withdrawals = null;
      Run(ProdFormMode.Create, Data, new Canvas(), new ArrayList(), delegate(Form F)
      {
        EnterCase(F);
        Call(F, "PushOutlayFind_Click");
        Page(F, "PageSummary");
        Premiums = new Packet();
        // Copied because the second solve reuses the dialog, and the first result would otherwise
        // be read after it changes.
        Premiums.Import((Packet)Get(F, "DataOut"));
        MP = (decimal[])((decimal[])Get(F, "MP")).Clone();
        Page(F, "PageOutlay");
        Call(F, "PushOutlayFind_Click");
        Page(F, "PageSummary");
        Withdrawals = (Packet)Get(F, "DataOut");
        MW = (decimal[])Get(F, "MW");
      }, Messages, delegate(Form Find)
      {
        if (Find.GetType().Name != "FormFindOutlay") return false;
        Type T = Find.GetType();
        // OK with no target age leaves the first dialog open with a message; the age is picked then.
        if ((Find == Blank) && (Messages.Count == 1))
        {
          Blank = null;
          T.GetProperty("TargetAge").SetValue(Find, 65);
          Find.BeginInvoke(new MethodInvoker(((Button)Get(Find, "PushOK")).PerformClick));
        }
        if (Seen.Contains(Find)) return true;
        Seen.Add(Find);
        object[] Next = (object[])Finds.Dequeue();
        T.GetProperty("FindType").SetValue(Find, Next[0]);
        T.GetProperty("FindBasis").SetValue(Find, 1);
        // A target age of -1 on the first dialog is what raises the message checked at the end.
        T.GetProperty("TargetAge").SetValue(Find, (Seen.Count == 1) ? -1 : Next[3]);
        if (Seen.Count == 1) Blank = Find;
        T.GetProperty("TargetAmount").SetValue(Find, Next[4]);
        CtrlEditOutlay Grid = (CtrlEditOutlay)T.GetField("OutlayFind").GetValue(Find);
        // -1 marks each age in the range as one to be solved; ages outside it keep what was
        // entered.
        for (int Age = (int)Next[1]; Age <= (int)Next[2]; Age++) Grid[0, Age] = -1m;
        Find.BeginInvoke(new MethodInvoker(((Button)Get(Find, "PushOK")).PerformClick));
        return true;
      });
      // Premiums are level from 45 to 64, and 65 keeps the 1500 entered by EnterCase.
      Assert.True(MP[45] > 0 && MP[45] == MP[64] && MP[65] == 1500m, MP[45] + " " + MP[64] + " " + MP[65]);
      Assert.InRange(Premiums.GetDecimal("ISV", 64), 39990m, 40010m);
      Assert.True(MW[65] > 0 && MW[65] == MW[74] && MW[64] == 0, MW[65].ToString());
      // The target at age 86 is the value at the end of the year, read here at 85.
      Assert.InRange(Withdrawals.GetDecimal("ISV", 85), 4990m, 5010m);
      // The missing target age raises a message captioned "Error" first.
      Assert.Equal("Error", Messages[0]);
    }
  }
}
