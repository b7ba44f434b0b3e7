/*
 * Builds the list of UL products a client qualifies for and sets up the controls that depend on
 * the chosen product. It then runs the illustration as a chain of stages: auto amount, guidelines,
 * values, summary grid, graph, printed output and preview. Each Do method is guarded by its own
 * Valid flag and first calls the stage it depends on, so asking for a late stage runs every
 * earlier stage that is not yet valid. Profile.Root is shared cursor state: methods that move it
 * save it and put it back, and ProductSetup reads whichever product Root points at. Each
 * calculation goes either to a service or to a calc object invoked locally, chosen by p_mode, and
 * both get the same inputs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Library;

namespace FormUL
{
  public partial class FormUL : ProdForm
  {
    /// <summary>
    /// Rebuilds DropProduct from every top-level profile record whose Class is "UL" and that passes
    /// the date, state and age checks, then redraws the rate grid and reselects the earlier
    /// product. ResolveDOB calls it when the age changes, because the age check depends on the
    /// client's age.
    /// </summary>
    private void ShowProduct()
    {
      // An empty key tells FindProduct there was no earlier selection, so it takes the first
      // product.
      string curKey = string.Empty;
      if (DropProduct.SelectedIndex != -1)
      {
        // Remember current product being displayed
        curKey = ((ProductItem)DropProduct.SelectedItem).ProdIndex;
      }
      // Clearing the list drops the selection, which is why the key is captured before this line.
      DropProduct.Items.Clear();
      DateTime today = DateTime.Today;
      // Gather available products
      string root = Profile.Root;
      // An empty root makes ListRecord list the top-level records. The caller's root is saved here
      // and restored after the loop, so the loop's own changes to Root never leak out.
      Profile.Root = string.Empty;
      string[] list = Profile.ListRecord(string.Empty);
      for (int k = 0, n = list.Length; k < n; k++)
      {
        // Making each record the root lets the short keys such as "Class" and "DateOn" resolve
        // inside that record.
        Profile.Root = list[k];
        string prodClass = Profile.GetString("Class");
        if (prodClass == "UL")
        {
          bool save = true;
          // Validate the proposed effectivity interval
          object dateOn = Profile.GetData("DateOn");
          object dateOff = Profile.GetData("DateOff");
          // A product is kept only when DateOn is a DateTime on or before today and DateOff is
          // either not a DateTime (open-ended) or still after today. With DateOn yesterday and
          // DateOff tomorrow it stays; with DateOff equal to today the >= test drops it.
          if (dateOn is DateTime && today >= (DateTime)dateOn)
          {
            if (dateOff is DateTime && today >= (DateTime)dateOff)
            {
              save = false;
            }
          }
          else
          {
            save = false;
          }
          // Validate the proposed state value
          if (Profile.GetInt32("State()." + TheState.StateCode) == 0)
          {
            // The product needs a non-zero State() entry for the client's state code; zero drops
            // it.
            save = false;
          }
          // Validate the proposed age value
          int age;
          // Age().Mode 1 picks the nearest-age basis and any other value picks the last-age basis.
          // ProductSetup makes the same choice for AgeStart.
          if (Profile.GetInt32("Age().Mode") == 1)
          {
            age = TheAge.AgeNearest;
          }
          else
          {
            age = TheAge.AgeLast;
          }
          // The issue range is inclusive: with IssueMin 18 and IssueMax 80, age 80 is kept and age
          // 81 is dropped.
          if (age < Profile.GetInt32("Age().IssueMin") || age > Profile.GetInt32("Age().IssueMax"))
          {
            save = false;
          }
          // Record the result
          if (save)
          {
            // The item carries the display name and the Index key. FindProduct matches on that key
            // and DrawProduct uses it to address "Product(key)".
            DropProduct.Items.Add(new ProductItem(Profile.GetString("Name"), Profile.GetString("Index")));
          }
        }
      }
      Profile.Root = root;
      // Colorize
      DrawProduct();
      // Restore current product if available
      FindProduct(curKey);
    }

    /// <summary>
    /// Fills GridProduct with two heading rows and then one row per dropdown product, in dropdown
    /// order, showing its guaranteed and illustrated rates. Sizes scale with the font factor: a
    /// factor of 1.25 makes the product column 175 pixels wide. With an empty list the grid is only
    /// reset.
    /// </summary>
    private void DrawProduct()
    {
      GridProduct.Reset();
      int row;
      int cnt = DropProduct.Items.Count;
      if (cnt > 0)
      {
        // Rename the columns
        float factor = GetFontFactor(GetFontSize());
        GridProduct.XSize(1, (int)(140f * factor));
        GridProduct.XSize(2, (int)(78f * factor));
        GridProduct.XSize(3, (int)(78f * factor));
        GridProduct.YSize(1, (int)(18f * factor));
        GridProduct.YSize(2, (int)(18f * factor));
        GridProduct.HeadingSize = 2;
        // The headings are written in their own Suspend/Resume batch at 1.2 times the font size,
        // and the body uses a second batch at the base size. The int cast truncates, so a font
        // size of 8.25 gives 9 rather than 10.
        GridProduct.Suspend();
        GridProduct.FontName = GridProduct.Font.Name;
        GridProduct.FontSize = (int)(GridProduct.Font.Size * 1.2f);
        GridProduct.FontBold = false;
        GridProduct.CellAlignX = GridContent.AlignLeft;
        GridProduct[GridProduct.Col1,GridProduct.Row2] = "Product";
        GridProduct.CellAlignX = GridContent.AlignCenter;
        GridProduct[GridProduct.Col2,GridProduct.Row1] = "Guaranteed";
        GridProduct[GridProduct.Col2,GridProduct.Row2] = "Rate";
        GridProduct[GridProduct.Col3,GridProduct.Row1] = "Illustrated";
        GridProduct[GridProduct.Col3,GridProduct.Row2] = "Rate";
        GridProduct.Resume();
        GridProduct.Suspend();
        GridProduct.FontName = GridProduct.Font.Name;
        GridProduct.FontSize = (int)GridProduct.Font.Size;
        GridProduct.FontBold = false;
        // Add a row for each product
        string root = Profile.Root;
        for (int pass = 0; pass < cnt; pass++)
        {
          // Get directly
          Profile.Root = "Product(" + ((ProductItem)DropProduct.Items[pass]).ProdIndex + ")";
          // Offset by the number of region rows
          row = pass + GridProduct.Row3;
          GridProduct.YSize(row, (int)(14f * factor));
          GridProduct.CellAlignX = GridContent.AlignLeft;
          GridProduct[GridProduct.Col1,row] = Profile.GetString("Name");
          GridProduct.CellAlignX = GridContent.AlignRight;
          // Both rates are shown as percentages with two decimals.
          GridProduct[GridProduct.Col2,row] = TextForm.SetPercent(Profile.GetDecimal("InterestRate(Guaranteed).Rate"), 2);
          GridProduct[GridProduct.Col3,row] = TextForm.SetPercent(Profile.GetDecimal("InterestRate(Illustrated).Rate"), 2);
        }
        GridProduct.Resume();
        // Root is restored only inside this branch, because this is the only place it was changed.
        Profile.Root = root;
      }
    }

    /// <summary>
    /// Selects the provided product if available, the first product if not, none if neither is available
    /// </summary>
    /// <param name="p_index">An undeterminate index to the product or no index at all</param>
    private void FindProduct(string p_index)
    {
      // Having no product is important but technically okay
      if (DropProduct.Items.Count == 0)
      {
        // Only PageProduct is tested, so the eight product pages are kept in or out of TabBase as
        // one group.
        if (TabBase.TabPages.Contains(PageProduct))
        {
          TabBase.TabPages.Remove(PageProduct);
          TabBase.TabPages.Remove(PageClass);
          TabBase.TabPages.Remove(PageCoverage);
          TabBase.TabPages.Remove(PageRider);
          TabBase.TabPages.Remove(PageOutlay);
          TabBase.TabPages.Remove(PageSummary);
          TabBase.TabPages.Remove(PageGraph);
          TabBase.TabPages.Remove(PagePreview);
        }
        MessageBox.Show("There are not products available for this client.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        // ShowProduct has already restored Root before calling here, so an empty product list
        // leaves Profile.Root empty afterwards.
        Profile.Root = string.Empty;
        return;
      }
      // Restore the tabs if necessary
      if (!TabBase.TabPages.Contains(PageProduct))
      {
        // The pages are re-added at the end of TabBase in this fixed order, and then TheSizer is
        // updated.
        TabBase.TabPages.Add(PageProduct);
        TabBase.TabPages.Add(PageClass);
        TabBase.TabPages.Add(PageCoverage);
        TabBase.TabPages.Add(PageRider);
        TabBase.TabPages.Add(PageOutlay);
        TabBase.TabPages.Add(PageSummary);
        TabBase.TabPages.Add(PageGraph);
        TabBase.TabPages.Add(PagePreview);
        TheSizer.Update(TheSizer.GrowRate);
      }
      // Select the product
      if (p_index.Length == 0)
      {
        // The default selection is the first product
        DropProduct.SelectedIndex = 0;
        // An empty key means nothing was selected before, so no search is needed.
        return;
      }
      // Look for the product key
      int sel = -1;
      int cnt = DropProduct.Items.Count;
      // This is a linear search on the product key using ProductItem.IsEqual, and it stops at the
      // first match.
      for (int k = 0; k < cnt; k++)
      {
        if (((ProductItem)DropProduct.Items[k]).IsEqual(p_index))
        {
          sel = k;
          break;
        }
      }
      // Use the found product or pick the first one
      if (sel == -1)
      {
        // The earlier product no longer passes ShowProduct's filters, for example after an age
        // change. The user is warned and the first product is selected instead.
        MessageBox.Show("The product is no longer available.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        sel = 0;
      }
      DropProduct.SelectedIndex = sel;
    }

    /// <summary>
    /// Reads the product's identity and constants from wherever Profile.Root currently points, so
    /// Root must be on the selected product's record first. It refreshes the class, table and mode
    /// dropdowns and keeps their selections where it can. It then enables or disables each rider
    /// according to the state flags and the issue-age ranges.
    /// </summary>
    private void ProductSetup()
    {
      // Performed for every product index either at login or due to selection
      ProdIndex = Profile.GetString("Index");
      ProdName = Profile.GetString("Name");
      ProdApp = Profile.GetString("FileApp");
      // Extract constants
      if (Profile.GetInt32("Age().Mode") == 1)
      {
        // AgeStart and AgeStop bound the years DoAuto and DoSummary loop over: AgeStart is
        // included and AgeStop is excluded.
        AgeStart = TheAge.AgeNearest;
      }
      else
      {
        AgeStart = TheAge.AgeLast;
      }
      AgeStop = Profile.GetInt32("Age().Expire");
      // Refresh classes
      DropFillClass(DropClass, "Class()");
      // Refresh tables
      DropFillTable(DropTable, "TableRating()");
      // Add MAB
      if (Profile.GetInt32("MAB().State()." + TheState.StateCode) == 0)
      {
        // An option that is unavailable in the state is also unchecked, so a selection the user
        // can no longer change does not carry into the calculation.
        CheckMAB.Checked = false;
        CheckMAB.Enabled = false;
      }
      else
      {
        CheckMAB.Enabled = true;
      }
      // Add GH
      if (Profile.GetInt32("GH().State()." + TheState.StateCode) == 0)
      {
        CheckGH.Checked = false;
        CheckGH.Enabled = false;
      }
      else
      {
        CheckGH.Enabled = true;
      }
      // Add WP
      DropFillExtra(DropWPExtra);
      // The rider is offered only if its Root entry exists and AgeStart lies in its inclusive
      // issue range. Otherwise it is unchecked, so ResolvePanel below disables its panel and
      // clears the panel's fields. The extra-level list is refilled first, so enabling the panel
      // can select that list's first item.
      if (!Profile.Exists("WP().Root") || AgeStart < Profile.GetInt32("WP().IssueMin") || AgeStart > Profile.GetInt32("WP().IssueMax"))
      {
        CheckWP.Checked = false;
        CheckWP.Enabled = false;
      }
      else
      {
        CheckWP.Enabled = true;
      }
      ResolvePanel(CheckWP.Checked, PanelWP);
      // Add ADB
      DropFillExtra(DropADBExtra);
      if (!Profile.Exists("ADB().Root") || AgeStart < Profile.GetInt32("ADB().IssueMin") || AgeStart > Profile.GetInt32("ADB().IssueMax"))
      {
        CheckADB.Checked = false;
        CheckADB.Enabled = false;
      }
      else
      {
        CheckADB.Enabled = true;
      }
      ResolvePanel(CheckADB.Checked, PanelADB);
      // Add TR
      if (!Profile.Exists("TR().Root") || AgeStart < Profile.GetInt32("TR().IssueMin") || AgeStart > Profile.GetInt32("TR().IssueMax"))
      {
        CheckTR.Checked = false;
        CheckTR.Enabled = false;
      }
      else
      {
        CheckTR.Enabled = true;
      }
      ResolvePanel(CheckTR.Checked, PanelTR);
      // Add CR
      if (!Profile.Exists("CR().Root") || AgeStart < Profile.GetInt32("CR().IssueMin") || AgeStart > Profile.GetInt32("CR().IssueMax"))
      {
        CheckCR.Checked = false;
        CheckCR.Enabled = false;
      }
      else
      {
        CheckCR.Enabled = true;
      }
      ResolvePanel(CheckCR.Checked, PanelCR);
      // Add AIR
      if (!Profile.Exists("AIR().Root") || AgeStart < Profile.GetInt32("AIR().IssueMin") || AgeStart > Profile.GetInt32("AIR().IssueMax"))
      {
        // AIR has no checkbox. When it is unavailable its buttons and list are disabled and the
        // displayed list is emptied; otherwise ResolveAIR rebuilds the list and sets the buttons.
        PushAIRAdd.Enabled = false;
        PushAIREdit.Enabled = false;
        PushAIRDelete.Enabled = false;
        ListAIR.Items.Clear();
        ListAIR.Enabled = false;
        LabelAIR.Enabled = false;
      }
      else
      {
        LabelAIR.Enabled = true;
        ListAIR.Enabled = true;
        ResolveAIR();
      }
      // Set modes
      DropFillMode(DropModePremium, "Mode(Premium)");
      DropFillMode(DropModeWithdrawal, "Mode(Withdrawal)");
      DropFillMode(DropModeLoan, "Mode(Loan)");
    }

    /// <summary>
    /// Switches between entering a birth date and entering an age, and does nothing unless the mode
    /// actually changes. Leaving date entry blanks the date with a format of spaces and passes the
    /// typed age to TheAge. Entering date mode passes the date and copies the resulting last age
    /// into the age box. In both cases the product list is rebuilt only when TheAge reports that
    /// the age changed.
    /// </summary>
    private void ResolveDOB(bool enabled)
    {
      if (DateClientDOB.Enabled != enabled)
      {
        DateClientDOB.Enabled = enabled;
        TextClientAge.Enabled = !enabled;
        if (!enabled)
        {
          DateClientDOB.CustomFormat = "          ";
          // Query the core
          if (TheAge.Changed(TextForm.GetInt32(TextClientAge.Text)))
          {
            ShowProduct();
          }
        }
        else
        {
          DateClientDOB.CustomFormat = "MM/dd/yyyy";
          // Query the core
          if (TheAge.Changed(DateClientDOB.Value))
          {
            TextClientAge.Text = TextForm.SetInteger(TheAge.AgeLast);
            ShowProduct();
          }
        }
      }
    }

    /// <summary>
    /// Does nothing if the panel is already in the requested state, so repeated calls do not reset
    /// what the user entered. Only the panel's direct child controls are visited.
    /// </summary>
    private void ResolvePanel(bool enabled, Panel p)
    {
      if (p.Enabled != enabled)
      {
        for (int k = 0, n = p.Controls.Count; k < n; k++)
        {
          Control c = p.Controls[k];
          if (c is ComboBox)
          {
            ComboBox d = (ComboBox)c;
            if (!enabled)
            {
              // Disabling the panel automatically de-selects items and clears the data
              d.SelectedIndex = -1;
            }
            else if (d.Items.Count > 0)
            {
              // Enabling the panel automatically selects the first item in the list
              d.SelectedIndex = 0;
            }
          }
          if (c is TextBox)
          {
            TextBox t = (TextBox)c;
            if (!enabled)
            {
              // Disabling the panel automatically erases the text
              t.Text = string.Empty;
            }
          }
          // Each child is switched along with the panel, so no control stays usable inside a
          // disabled panel.
          c.Enabled = enabled;
        }
        p.Enabled = enabled;
      }
    }

    /// <summary>
    /// Rebuilds ListAIR from the AIRName of each AIR packet. Add stays enabled while the count is
    /// below AIR().Maximum: with a maximum of 3, three riders disable Add. Edit and Delete need at
    /// least one rider.
    /// </summary>
    private void ResolveAIR()
    {
      ListAIR.Items.Clear();
      int cnt = AIR.Count;
      foreach (Packet air in AIR)
      {
        ListAIR.Items.Add(air.GetString("AIRName"));
      }
      PushAIRAdd.Enabled = cnt < Profile.GetInt32("AIR().Maximum");
      if (cnt == 0)
      {
        PushAIREdit.Enabled = false;
        PushAIRDelete.Enabled = false;
        return;
      }
      PushAIREdit.Enabled = true;
      PushAIRDelete.Enabled = true;
    }

    /// <summary>
    /// A null value means nothing was selected before, so the list is left with no selection.
    /// Otherwise the first item whose ItemData equals the value is selected, and if none matches
    /// the first item is selected. For example, a cached class code 2 missing from the new
    /// product's list falls back to index 0.
    /// </summary>
    private void DropFind(System.Windows.Forms.ComboBox drop, object i_data)
    {
      // Search and select the object
      if (i_data != null)
      {
        int cnt = drop.Items.Count;
        if (cnt > 0)
        {
          int ndx = 0;
          for (int k = 0; k < cnt; k++)
          {
            if (((ProfileItem)drop.Items[k]).ItemData.Equals(i_data))
            {
              ndx = k;
              break;
            }
          }
          drop.SelectedIndex = ndx;
        }
      }
    }

    /// <summary>
    /// Each class is listed only when its flag is exactly 1. The item codes 0, 1 and 2 are fixed
    /// whatever the item's position, so DropFind keeps a class selected across products by its
    /// code.
    /// </summary>
    private void DropFillClass(System.Windows.Forms.ComboBox drop, string prefix)
    {
      // Cache
      object sel = null;
      if (drop.SelectedIndex != -1)
      {
        sel = ((ProfileItem)drop.SelectedItem).ItemData;
      }
      drop.Items.Clear();
      // List the options
      if (Profile.GetInt32(prefix + ".Standard") == 1)
      {
        drop.Items.Add(new ProfileItem("Standard", 0));
      }
      if (Profile.GetInt32(prefix + ".Nonsmoker") == 1)
      {
        drop.Items.Add(new ProfileItem("Non-Smoker", 1));
      }
      if (Profile.GetInt32(prefix + ".Healthy") == 1)
      {
        drop.Items.Add(new ProfileItem("Healthy", 2));
      }
      // Select item
      DropFind(drop, sel);
    }

    /// <summary>
    /// Lists the entry names under the prefix, skipping Root and Index, and keeps those flagged 1.
    /// The entry name is also the item data, so the earlier table is reselected by name.
    /// </summary>
    private void DropFillTable(ComboBox drop, string prefix)
    {
      // Cache
      object sel = null;
      if (drop.SelectedIndex != -1)
      {
        sel = ((ProfileItem)drop.SelectedItem).ItemData;
      }
      drop.Items.Clear();
      // List the options
      string[] list = Profile.ListEntry(prefix);
      for (int pass = 0, cnt = list.Length; pass < cnt; pass++)
      {
        if (list[pass] != "Root" && list[pass] !="Index" && Profile.GetInt32(prefix + "." + list[pass]) == 1)
        {
          drop.Items.Add(new ProfileItem(list[pass], list[pass]));
        }
      }
      // Select item
      DropFind(drop, sel);
    }

    /// <summary>
    /// The list is always the same three levels, coded 0 to 2. It still goes through the cache so
    /// the user's earlier level is kept.
    /// </summary>
    private void DropFillExtra(ComboBox drop)
    {
      // Cache
      object sel = null;
      if (drop.SelectedIndex != -1)
      {
        sel = ((ProfileItem)drop.SelectedItem).ItemData;
      }
      drop.Items.Clear();
      // Always allow all levels of COI for now
      drop.Items.Add(new ProfileItem("100%", 0));
      drop.Items.Add(new ProfileItem("200%", 1));
      drop.Items.Add(new ProfileItem("300%", 2));
      // Select item
      DropFind(drop, sel);
    }

    /// <summary>
    /// The mode codes 0 to 6 are fixed, and DoValue's modeMult array holds one multiplier per code.
    /// </summary>
    private void DropFillMode(ComboBox drop, string prefix)
    {
      // Cache
      object sel = null;
      if (drop.SelectedIndex != -1)
      {
        sel = ((ProfileItem)drop.SelectedItem).ItemData;
      }
      drop.Items.Clear();
      // List the options
      if (Profile.GetInt32(prefix + ".Annually") == 1)
      {
        drop.Items.Add(new ProfileItem("Annual", 0));
      }
      if (Profile.GetInt32(prefix + ".Semiannually") == 1)
      {
        drop.Items.Add(new ProfileItem("Semi-Annual", 1));
      }
      if (Profile.GetInt32(prefix + ".Quarterly") == 1)
      {
        drop.Items.Add(new ProfileItem("Quarterly", 2));
      }
      if (Profile.GetInt32(prefix + ".Monthly") == 1)
      {
        drop.Items.Add(new ProfileItem("Monthly", 3));
      }
      if (Profile.GetInt32(prefix + ".PAM") == 1)
      {
        drop.Items.Add(new ProfileItem("PAM", 4));
      }
      if (Profile.GetInt32(prefix + ".PD") == 1)
      {
        drop.Items.Add(new ProfileItem("PD", 5));
      }
      if (Profile.GetInt32(prefix + ".GA") == 1)
      {
        drop.Items.Add(new ProfileItem("GA", 6));
      }
      // Select item
      DropFind(drop, sel);
      // Disable if the only option automatically selected, enable again when there are more
      if (drop.Items.Count == 1)
      {
        drop.Enabled = false;
      }
      else
      {
        drop.Enabled = true;
      }
    }

    /// <summary>
    /// The default minimum is 100,000. For ULP it is 50,000 below age 55 and 25,000 from 55 on: age
    /// 54 gives 50,000 and age 55 gives 25,000.
    /// </summary>
    private decimal MinimumAmount(int age)
    {
      decimal min = 100000;
      switch (ProdIndex)
      {
        case "ULP":
          if (age < 55)
          {
            min = 50000;
          }
          else
          {
            min = 25000;
          }
          break;
      }
      return min;
    }

    /// <summary>
    /// First stage. It gathers the inputs; a Validation error moves the user to the bad field and
    /// leaves ValidAuto false. With auto amount checked it solves for the amount and writes it to
    /// every policy year. A calculation error is shown and also leaves the flag false, so the next
    /// call tries again. With auto amount unchecked the stage is valid without any calculation.
    /// </summary>
    private bool DoAuto()
    {
      if (!ValidAuto)
      {
        // Make sure the window redraws
        Application.DoEvents();
        try
        {
          PullDataProduct();
          PullDataDescribe();
          PullDataPerson();
          PullDataIn();
          if (CheckAutoAmount.Checked)
          {
            this.Cursor = Cursors.WaitCursor;
            try
            {
              DataIn["FindType"] = 0;
              if (p_mode == ProxyMode.Service)
              {
                // Both paths take the same person and input data and write the solved result into
                // DataFind.
                ProdCalcLoad.Service(this, p_setup, "SSL", "SSL", ProdIndex, DataPerson, DataIn, DataFind, "FindAmount");
              }
              else
              {
                ProdCalcLoad.Invoke(RPath, Profile.GetString("ObjCalc"), Profile, DataPerson, DataIn, DataFind, "FindAmount");
              }
              decimal ans = DataFind.GetDecimal("DBA");
              decimal limit = MinimumAmount(AgeStart);
              // The solved amount is clamped between the product minimum and 10,000,000. For
              // example, for a ULP client aged 60, 30,000 stays as it is while 20,000 is raised to
              // 25,000.
              decimal maximum = 10000000;
              if (ans < limit)
              {
                ans = limit;
              }
              if (ans > maximum)
              {
                ans = maximum;
              }
              // The amount is written to the years AgeStart through AgeStop - 1: AgeStart 45 and
              // AgeStop 100 fill DBA[45] to DBA[99].
              for (int k = AgeStart; k < AgeStop; k++)
              {
                DBA[k] = ans;
              }
              ShowArrayDB();
              ValidAuto = true;
            }
            catch (Exception ex)
            {
              MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            this.Cursor = Cursors.Default;
          }
          else
          {
            ValidAuto = true;
          }
        }
        catch (Validation ex)
        {
          // The tab is selected only if it is currently shown, because FindProduct can remove
          // pages. The control is focused either way.
          if (TabBase.TabPages.Contains(ex.TheTab))
          {
            TabBase.SelectedTab = ex.TheTab;
          }
          ex.TheControl.Focus();
          MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      return ValidAuto;
    }

    /// <summary>
    /// Runs only after DoAuto succeeds. It reads the coverage and outlay tabs, runs the Guidelines
    /// calculation and shows seven amounts as dollars with two decimals. GSP, GLP and PAY are read
    /// at the AgeStart index and the others as single values.
    /// </summary>
    private bool DoGuideline()
    {
      if (!ValidGuideline && DoAuto())
      {
        // Make sure the window redraws
        Application.DoEvents();
        try
        {
          ReadTabCoverage();
          ReadTabOutlay();
          this.Cursor = Cursors.WaitCursor;
          try
          {
            if (p_mode == ProxyMode.Service)
            {
              ProdCalcLoad.Service(this, p_setup, "SSL", "SSL", ProdIndex, DataPerson, DataIn, DataGuide, "Guidelines");
            }
            else
            {
              ProdCalcLoad.Invoke(RPath, Profile.GetString("ObjCalc"), Profile, DataPerson, DataIn, DataGuide, "Guidelines");
            }
            LabelMAPValue.Text = TextForm.SetDollar(DataGuide.GetDecimal("MAP"), 2);
            LabelMMPValue.Text = TextForm.SetDollar(DataGuide.GetDecimal("MMP"), 2);
            LabelGSPValue.Text = TextForm.SetDollar(DataGuide.GetDecimal("GSP", AgeStart), 2);
            LabelGLPValue.Text = TextForm.SetDollar(DataGuide.GetDecimal("GLP", AgeStart), 2);
            LabelPayValue.Text = TextForm.SetDollar(DataGuide.GetDecimal("PAY", AgeStart), 2);
            LabelTAPValue.Text = TextForm.SetDollar(DataGuide.GetDecimal("TAP"), 2);
            LabelTMPValue.Text = TextForm.SetDollar(DataGuide.GetDecimal("TMP"), 2);
            ValidGuideline = true;
          }
          catch (Exception ex)
          {
            MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
          this.Cursor = Cursors.Default;
        }
        catch (Validation ex)
        {
          if (TabBase.TabPages.Contains(ex.TheTab))
          {
            TabBase.SelectedTab = ex.TheTab;
          }
          ex.TheControl.Focus();
          MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      return ValidGuideline;
    }

    /// <summary>
    /// Runs only after the guidelines are valid, because the premium check needs MAP. The
    /// first-year premium is the base premium plus MP[AgeStart] times the mode multiplier. For
    /// example, 1,000 plus 50 times 12 for mode code 3 gives 1,600. A premium below MAP stops the
    /// stage with a Validation error.
    /// </summary>
    private bool DoValue()
    {
      if (!ValidValue && DoGuideline())
      {
        // Make sure the window redraws
        Application.DoEvents();
        try
        {
          ReadTabOutlay();
          int[] modeMult = new int[]{1, 2, 4, 12, 12, 12, 12};
          decimal premium = DataIn.GetDecimal("Premium") + MP[AgeStart] * modeMult[DataIn.GetInt32("ModePrem")];
          decimal min = DataGuide.GetDecimal("MAP");
          if (premium < min)
          {
            throw new Validation("Enter a premium the meets or exceeds the minimum of " + TextForm.SetDollar(min, 2), PushOutlayView);
          }
          this.Cursor = Cursors.WaitCursor;
          try
          {
            if (p_mode == ProxyMode.Service)
            {
              ProdCalcLoad.Service(this, p_setup, "SSL", "SSL", ProdIndex, DataPerson, DataIn, DataOut, "Values");
            }
            else
            {
              ProdCalcLoad.Invoke(RPath, Profile.GetString("ObjCalc"), Profile, DataPerson, DataIn, DataOut, "Values");
            }
            // Splitting an empty string would give one empty name, so an empty GraphList becomes
            // an empty array instead.
            string graphs = DataOut.GetString("GraphList");
            string[] list = new string[0];
            if (graphs.Length > 0)
            {
              list = graphs.Split(new char[]{','});
            }
            GraphNameList(list);
            ValidValue = true;
          }
          catch (Exception ex)
          {
            MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
          this.Cursor = Cursors.Default;
        }
        catch (Validation ex)
        {
          if (TabBase.TabPages.Contains(ex.TheTab))
          {
            TabBase.SelectedTab = ex.TheTab;
          }
          ex.TheControl.Focus();
          MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      return ValidValue;
    }

    /// <summary>
    /// Builds the ledger grid after the values are valid. There are three heading rows and then one
    /// row per year from AgeStart, and every tenth row is taller. This stage has no error handling
    /// and sets ValidSummary once the grid is filled.
    /// </summary>
    private bool DoSummary()
    {
      if (!ValidSummary && DoValue())
      {
        // Make sure the window redraws
        Application.DoEvents();
        // Show the product caption
        LabelSummary.Text = ProdName + " Values";
        GridSummary.Reset();
        GridSummary.HotTracking = true;
        GridSummary.TipActive = true;
        // Rename the columns
        float factor = GetFontFactor(GetFontSize());
        GridSummary.XSize(1, (int)(30f * factor));
        GridSummary.XSize(2, (int)(30f * factor));
        GridSummary.XSize(3, (int)(76f * factor));
        GridSummary.XSize(4, (int)(38f * factor));
        GridSummary.XSize(5, (int)(68f * factor));
        GridSummary.XSize(6, (int)(68f * factor));
        GridSummary.XSize(7, (int)(68f * factor));
        GridSummary.XSize(8, (int)(68f * factor));
        GridSummary.XSize(9, (int)(68f * factor));
        GridSummary.XSize(10, (int)(68f * factor));
        GridSummary.YSize(1, (int)(20f * factor));
        GridSummary.YSize(2, (int)(18f * factor));
        GridSummary.YSize(3, (int)(18f * factor));
        GridSummary.HeadingSize = 3;
        GridSummary.Suspend();
        GridSummary.CellAlignX = GridContent.AlignCenter;
        GridSummary.FontName = GridSummary.Font.Name;
        GridSummary.FontSize = (int)(GridSummary.Font.Size * 1.2f);
        GridSummary.FontBold = false;
        // Each group title is written in the middle column of its three columns, 5 to 7 and 8 to
        // 10.
        GridSummary[6,1] = "------- Illustrated -------";
        GridSummary[9,1] = "------- Guaranteed -------";
        GridSummary[1,3] = "Age";
        GridSummary[2,3] = "Year";
        GridSummary[3,2] = "Annual";
        GridSummary[3,3] = "Amount";
        GridSummary[4,3] = "Type";
        GridSummary[5,2] = "Account";
        GridSummary[5,3] = "Value";
        GridSummary[6,2] = "Surrender";
        GridSummary[6,3] = "Value";
        GridSummary[7,2] = "Death";
        GridSummary[7,3] = "Benefit";
        GridSummary[8,2] = "Account";
        GridSummary[8,3] = "Value";
        GridSummary[9,2] = "Surrender";
        GridSummary[9,3] = "Value";
        GridSummary[10,2] = "Death";
        GridSummary[10,3] = "Benefit";
        GridSummary.Resume();
        GridSummary.Suspend();
        GridSummary.CellAlignX = GridContent.AlignRight;
        GridSummary.FontName = GridSummary.Font.Name;
        GridSummary.FontSize = (int)GridSummary.Font.Size;
        GridSummary.FontBold = false;
        // Fill the values in
        int glapse = DataOut.GetInt32("GLapse");
        int ilapse = DataOut.GetInt32("ILapse");
        for (int k = AgeStart; k < AgeStop; k++)
        {
          int pass = k - AgeStart;
          int row  = pass + GridSummary.Row4;
          if ((pass + 1) % 10 == 0)
          {
            GridSummary.YSize(row, (int)(20f * factor));
          }
          else
          {
            GridSummary.YSize(row, (int)(14f * factor));
          }
          // The first column shows k + 1 and the second shows the policy year from 1: with
          // AgeStart 45, the first row shows 46 and 1.
          GridSummary[GridSummary.Col1,row] = (k + 1).ToString();
          GridSummary[GridSummary.Col2,row] = (pass + 1).ToString();
          decimal prem = DataOut.GetDecimal("AP", k);
          decimal wthr = DataOut.GetDecimal("AW", k);
          decimal loan = DataOut.GetDecimal("AL", k);
          string note = string.Empty;
          if (prem > 0)
          {
            note += "P";
          }
          if (wthr > 0)
          {
            note += "W";
          }
          if (loan > 0)
          {
            note += "L";
          }
          // The amount column is premium minus withdrawal minus loan, and the type column flags
          // each non-zero part. A premium of 1,200 with a loan of 300 shows 900 and "PL".
          GridSummary[GridSummary.Col3,row] = TextForm.SetReal(prem - wthr - loan, 2);
          GridSummary.CellAlignX = GridContent.AlignCenter;
          GridSummary[GridSummary.Col4,row] = note;
          GridSummary.CellAlignX = GridContent.AlignRight;
          GridSummary[GridSummary.Col5,row]  = TextForm.SetReal(DataOut.GetDecimal("IAV", k), 0);
          GridSummary[GridSummary.Col6,row]  = TextForm.SetReal(DataOut.GetDecimal("ISV", k), 0);
          GridSummary[GridSummary.Col7,row]  = TextForm.SetReal(DataOut.GetDecimal("IDB", k), 0);
          // Guaranteed values are filled only up to and including year GLapse; later rows leave
          // those columns blank.
          if (k <= glapse)
          {
            GridSummary[GridSummary.Col8 ,row] = TextForm.SetReal(DataOut.GetDecimal("GAV", k), 0);
            GridSummary[GridSummary.Col9 ,row] = TextForm.SetReal(DataOut.GetDecimal("GSV", k), 0);
            GridSummary[GridSummary.Col10,row] = TextForm.SetReal(DataOut.GetDecimal("GDB", k), 0);
          }
          // The loop stops after the row for year ILapse, so no rows follow the illustrated lapse.
          if (k == ilapse)
          {
            break;
          }
        }
        GridSummary.Resume();
        ValidSummary = true;
      }
      return ValidSummary;
    }

    /// <summary>
    /// Depends on DoValue, not DoSummary. If GraphNameGet returns an empty name the stage stays
    /// invalid and returns false.
    /// </summary>
    private bool DoGraphMake()
    {
      if (!ValidGraphMake && DoValue())
      {
        // Make sure the window redraws
        Application.DoEvents();
        string graph = GraphNameGet(GraphControl());
        if (graph.Length > 0)
        {
          GraphInvoke(graph, TheGraph);
          LabelGraphText.Text = TheGraph.Description;
          ValidGraphMake = true;
        }
      }
      return ValidGraphMake;
    }

    /// <summary>
    /// Displays the graph built by DoGraphMake and runs only after that stage succeeds.
    /// </summary>
    private bool DoGraphShow()
    {
      if (!ValidGraphShow && DoGraphMake())
      {
        // Make sure the window redraws
        Application.DoEvents();
        GraphDisplay();
        ValidGraphShow = true;
      }
      return ValidGraphShow;
    }

    /// <summary>
    /// Needs valid values plus an agent name and a client name, and a missing name focuses the
    /// matching field. The canvas is reset for the chosen printer, and the print engine runs only
    /// if the cover, ledger or graph page is set to TriTest.True. Otherwise the stage is marked
    /// valid with the canvas left as reset.
    /// </summary>
    private bool DoOutput()
    {
      if (!ValidOutput && DoValue())
      {
        // Make sure the window redraws
        Application.DoEvents();
        try
        {
          // Verify required entries
          if (DataPerson.GetString("AgentName").Length == 0)
          {
            throw new Validation("Enter the agent name", TextAgentNameFirst);
          }
          if (DataPerson.GetString("ClientName").Length == 0)
          {
            throw new Validation("Enter the client name", TextClientNameFirst);
          }
          // Gather data from the tabs
          PullDataOptPrint();
          this.Cursor = Cursors.WaitCursor;
          try
          {
            string printer = DataOptPrint.GetString("Printer");
            TheCanvas.Reset(printer);
            if (DataOptPrint.GetInt32("PageCover") == TriTest.True || DataOptPrint.GetInt32("PageLedger") == TriTest.True || DataOptPrint.GetInt32("PageGraph") == TriTest.True)
            {
              if (p_mode == ProxyMode.Service)
              {
                // The service path also passes "TIFF", which the local invoke does not.
                ProdPrintLoad.Service(this, p_setup, "SSL", "SSL", ProdIndex, "TIFF", DataPerson, DataIn, DataOut, DataOptPrint, TheCanvas);
              }
              else
              {
                ProdPrintLoad.Invoke(RPath, Profile.GetString("ObjPrint"), Profile, DataPerson, DataIn, DataOut, DataOptPrint, TheCanvas);
              }
            }
            ValidOutput = true;
          }
          catch (Exception ex)
          {
            MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
          this.Cursor = Cursors.Default;
        }
        catch (Validation ex)
        {
          if (TabBase.TabPages.Contains(ex.TheTab))
          {
            TabBase.SelectedTab = ex.TheTab;
          }
          ex.TheControl.Focus();
          MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      return ValidOutput;
    }

    /// <summary>
    /// Needs a valid output. It sets the canvas draw resolution from
    /// PreviewPrint.PixelPerInch(8.5m) before rendering into the preview, so the preview uses the
    /// control's resolution.
    /// </summary>
    private bool DoPreview()
    {
      if (!ValidPreview && DoOutput())
      {
        // Make sure the window redraws
        Application.DoEvents();
        int dpi = PreviewPrint.PixelPerInch(8.5m);
        TheCanvas.DrawResolution = dpi;
        TheCanvas.ToPreview(PreviewPrint);
        ValidPreview = true;
      }
      return ValidPreview;
    }
  }
}
