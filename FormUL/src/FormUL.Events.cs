/*
 * Event handlers for the FormUL form. The window's size and position are restored on load and
 * saved on close through Init settings, and closing is refused until the checks for the current
 * Mode pass. Tab changes run the work for the page being opened. The table, find and insured
 * dialogs copy the per-age arrays DBA, DBO, MP, MW and ML (indexed AgeStart to AgeStop-1) into a
 * dialog and copy them back only on OK. Most input changes call NoAuto, NoValue or NoGuideline.
 * Leave handlers reformat the text and, for the amount and payment boxes, spread one value over
 * every age.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Library;

namespace FormUL
	{
	public partial class FormUL : ProdForm
		{
		/* Events
		 -------------------------------------------------*/
		
		private void FormUL_Load(object sender,System.EventArgs args)
			{
			// The screen size is used only to centre the window when the stored position is
			// unusable.
			Size screen = Screen.PrimaryScreen.Bounds.Size;
			
			// The stored size is raised to MinimumSize in each dimension, so a stored size of 0 by
			// 0 opens at the minimum.
			Size winsize = Init.GetSize("WinSize");
			if (winsize.Width < MinimumSize.Width)
				winsize.Width = MinimumSize.Width;
			if (winsize.Height < MinimumSize.Height)
				winsize.Height = MinimumSize.Height;
			
			// An X or Y of 0, or one past the screen edge, is recentred: on a 1920-wide screen
			// with an 800-wide window, X becomes (1920-800)/2 = 560. A window that was really at 0
			// is also recentred, and negative values pass unchanged.
			Point winpos = Init.GetPoint("WinPos");
			if (winpos.X == 0 || winpos.X > screen.Width)
				winpos.X = (screen.Width - winsize.Width) / 2;
			if (winpos.Y == 0 || winpos.Y > screen.Height)
				winpos.Y = (screen.Height - winsize.Height) / 2;
			// Position and size are applied in one call, after both have been corrected.
			SetBounds(winpos.X,winpos.Y,winsize.Width,winsize.Height);
			
			ResolveSizer();
			}
		
		private void FormUL_Closing(object sender,System.ComponentModel.CancelEventArgs args)
			{
			// Create and Edit modes close only once the store step succeeds; View mode, when
			// closing with OK, must first produce output and then have a description.
			switch (Mode)
				{
				// The empty Create label falls through, so Create and Edit share the StoreResolve
				// check.
				case ProdFormMode.Create    :
				case ProdFormMode.Edit      :
					if (!StoreResolve())
						args.Cancel = true;
					break;
				
				case ProdFormMode.View      :
					// Any other DialogResult in View mode, such as Cancel or Ignore from the File
					// menu, closes without output or description checks.
					if (DialogResult == System.Windows.Forms.DialogResult.OK)
						{
						// DataDescribe is pulled before output is made, and its Description is
						// read only once DoOutput has succeeded.
						PullDataDescribe();
						if (DoOutput())
							{
							// An empty description moves the user to the description page, focuses
							// its box and cancels the close.
							if (DataDescribe.GetString("Description").Length == 0)
								{
								TabBase.SelectedTab = PageDescription;
								TextDescription.Focus();
								MessageBox.Show("Enter a description","Error",MessageBoxButtons.OK,MessageBoxIcon.Warning);
								args.Cancel = true;
								}
							}
						else
							args.Cancel = true;
						}
					break;
				}
			
			// Geometry is saved only for a close that goes ahead, under the same WinSize and
			// WinPos keys that FormUL_Load reads.
			if (!args.Cancel)
				{
				Init.TokenSet("WinSize",Size);
				Init.TokenSet("WinPos",Location);
				}
			}
		
		/* Actions
		 -----------------------------------------------*/
		
		private void MainFileUpdate_Click(object sender, System.EventArgs e)
			{
			// When the form is shown with ShowDialog, setting DialogResult closes it and raises
			// FormUL_Closing. Ignore is not OK, so in View mode no output is made, but Create and
			// Edit still need StoreResolve to succeed.
			DialogResult = System.Windows.Forms.DialogResult.Ignore;
			}

		private void MainFileExit_Click(object sender, System.EventArgs e)
			{
			// Cancel closes through the same FormUL_Closing checks as Ignore.
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			}

		private void TabBase_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			// No page is selected, so there is nothing to run.
			if (TabBase.SelectedTab == null)
				return;
			// Pending window messages are processed before the page's work starts, so the newly
			// selected page can paint first.
			Application.DoEvents();
			// Pages are matched by their Name strings, so a renamed page silently stops triggering
			// its action.
			switch (TabBase.SelectedTab.Name)
				{
				case "PageCoverage":
					// The coverage page recomputes only while automatic amounts are on.
					if (CheckAutoAmount.Checked)
						DoAuto();
					break;
				case "PageOutlay"  : DoGuideline() ; break;
				case "PageSummary" : DoSummary()   ; break;
				case "PageGraph"   : DoGraphShow() ; break;
				case "PagePreview" : DoPreview()   ; break;
				}
			}

		/* Actions : Form
		 -----------------------------------------------*/

		private void PushAmountView_Click(object sender, System.EventArgs e)
			{
			// The second argument equals the number of columns added below: 2 here, 3 in
			// PushOutlayView_Click.
			FormViewOutlay coverage = new FormViewOutlay(GetFontFactor(GetFontSize()),2);
			coverage.Size = Init.GetSize("ViewWinSize");
			// The last row is AgeStop-1, matching the loops that run while ii < AgeStop. With
			// AgeStart 35 and AgeStop 100, the rows are ages 35 to 99.
			coverage.OutlayView.Reset(AgeStart,AgeStop-1);
			
			// The first column is added with an empty list, so amounts have no fixed choices.
			SortedList list = new SortedList();
			coverage.OutlayView.Add(new string[]  {"Death"   , "Benefit", "Amount"}, 1, 0, list);
			
			// The list is shared between the columns, so it is cleared before the second one.
			list.Clear();
			// These entries are the codes written into DBO, matching the option radio buttons.
			list["Basic"  ] = new Decimal(OptionType.Basic);
			list["Deluxe" ] = new Decimal(OptionType.Deluxe);
			coverage.OutlayView.Add(new string[]  {"Death"  , "Benefit", "Option"}, 0, 0, list);
			
			// Each age's amount and option are copied into columns 0 and 1.
			for (int ii = AgeStart; ii < AgeStop; ii++)
				{
				coverage.OutlayView[0,ii] = DBA[ii];
				coverage.OutlayView[1,ii] = DBO[ii];
				}
			
			// Cancel discards both the table edits and the window size.
			if (coverage.ShowDialog(Form.ActiveForm) == System.Windows.Forms.DialogResult.OK)
				{
				Init.TokenSet("ViewWinSize",coverage.Size);
				for (int ii = AgeStart; ii < AgeStop; ii++)
					{
					DBA[ii] =               coverage.OutlayView[0,ii];
					// The option column comes back as a decimal and is cast to int for DBO, which
					// drops any fraction.
					DBO[ii] =         (int)(coverage.OutlayView[1,ii]);
					}
				ShowArrayDB();
				NoAuto();
				}
			}
		
		private void PushOutlayView_Click(object sender, System.EventArgs e)
			{
			FormViewOutlay outlay = new FormViewOutlay(GetFontFactor(GetFontSize()),3);
			outlay.Size = Init.GetSize("ViewWinSize");
			outlay.OutlayView.Reset(AgeStart,AgeStop-1);
			
			// All three columns share this empty list, so none of them offers fixed choices.
			SortedList list = new SortedList();
			outlay.OutlayView.Add(new string[]  {"Premium"   }, 1, 2, list);
			outlay.OutlayView.Add(new string[]  {"Withdrawal"}, 1, 2, list);
			outlay.OutlayView.Add(new string[]  {"Loan"      }, 1, 2, list);
			for (int ii = AgeStart; ii < AgeStop; ii++)
				{
				outlay.OutlayView[0,ii] = MP[ii];
				outlay.OutlayView[1,ii] = MW[ii];
				outlay.OutlayView[2,ii] = ML[ii];
				}
			
			if (outlay.ShowDialog(Form.ActiveForm) == System.Windows.Forms.DialogResult.OK)
				{
				Init.TokenSet("ViewWinSize",outlay.Size);
				for (int ii = AgeStart; ii < AgeStop; ii++)
					{
					MP[ii] = outlay.OutlayView[0,ii];
					MW[ii] = outlay.OutlayView[1,ii];
					ML[ii] = outlay.OutlayView[2,ii];
					}
				ShowArrayMP();
				ShowArrayMW();
				ShowArrayML();
				
				// With automatic amounts on, changed payments call NoAuto and refresh the
				// guidelines if they are shown; otherwise only NoValue runs.
				if (CheckAutoAmount.Checked)
					{
					NoAuto();
					if (LabelGuidelines.Visible)
						DoGuideline();
					}
				else
					NoValue();
				}
			}
		
		private void PushOutlayFind_Click(object sender, System.EventArgs e)
			{
			// The dialog gets its own copies of MP, MW and ML over the age range and the last-used
			// find settings from Init.
			FormFindOutlay find = new FormFindOutlay(GetFontFactor(GetFontSize()),AgeStart,AgeStop);
			find.Size = Init.GetSize("FindWinSize");
			for (int ii = AgeStart; ii < AgeStop; ii++)
				{
				find.MP[ii] = MP[ii];
				find.MW[ii] = MW[ii];
				find.ML[ii] = ML[ii];
				}
			find.FindType         = Init.GetInt32  ("FindType");
			find.FindBasis        = Init.GetInt32  ("FindBasis");
			find.TargetAge        = Init.GetInt32  ("TargAge");
			find.TargetAmount     = Init.GetDecimal("TargAmount");
			
			// On OK the dialog's arrays replace the form's arrays before the calculation runs, so
			// they stay even if the calculation fails.
			if (find.ShowDialog(Form.ActiveForm) == System.Windows.Forms.DialogResult.OK)
				{
				Init.TokenSet("FindWinSize",find.Size);
				for (int ii = AgeStart; ii < AgeStop; ii++)
					{
					MP[ii] = find.MP[ii];
					MW[ii] = find.MW[ii];
					ML[ii] = find.ML[ii];
					}
				// The dialog's settings are read once and used both for Init and for DataIn.
				int    intr = find.FindType;
				int    inbs = find.FindBasis;
				int    inag = find.TargetAge;
				Decimal amnt= find.TargetAmount;
				Init.TokenSet("FindType",intr);
				Init.TokenSet("FindBasis",inbs);
				Init.TokenSet("TargAge",inag);
				Init.TokenSet("TargAmount",amnt);
				// The calculation's Find action solves the lump sum or the years marked -1. The
				// dialog lists end-of-year ages; the calculation takes the age the year starts at.
				try
					{
					PullDataPerson();
					PullDataIn();
					DataIn["FindType"] = intr;
					DataIn["FindBasis"] = inbs;
					// A target age of 65 in the dialog is sent as 64.
					DataIn["TargAge"] = inag - 1;
					DataIn["TargAmount"] = amnt;
					// Service mode sends the request through ProdCalcLoad.Service; any other mode
					// calls ProdCalcLoad.Invoke with the calculation object named in the profile.
					if (p_mode == ProxyMode.Service)
						ProdCalcLoad.Service(this,p_setup,"SSL","SSL",ProdIndex,DataPerson,DataIn,DataFind,"Find");
					else
						ProdCalcLoad.Invoke(RPath,Profile.GetString("ObjCalc"),Profile,DataPerson,DataIn,DataFind,"Find");
					// FindType 0 takes its result as a lump sum from the Premium value, formatted
					// to 2 decimals.
					if (intr == 0)
						TextLump.Text = TextForm.SetDollar(DataFind.GetDecimal("Premium"),2);
					for (int ii = AgeStart; ii < AgeStop; ii++)
						{
						// Only negative entries are replaced. With FindType 1, MP[40] = -1 takes
						// DataFind's MP value at 40, while MP[41] = 100 is kept.
						if (intr == 1 && MP[ii] < 0) MP[ii] = DataFind.GetDecimal("MP",ii);
						if (intr == 2 && MW[ii] < 0) MW[ii] = DataFind.GetDecimal("MW",ii);
						}
					}
				catch (Exception ex)
					{
					// A failed calculation only shows its message; the arrays from the dialog are
					// still shown and NoAuto still runs below.
					MessageBox.Show(ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					}
				ShowArrayMP();
				ShowArrayMW();
				ShowArrayML();
				NoAuto();
				}
			}
		
		private void PushAIRAdd_Click(object sender, System.EventArgs e)
			{
			// Passing null opens the dialog for a new insured; null comes back on Cancel, and then
			// nothing changes.
			Packet added = EditAIR(null);
			if (added != null)
				{
				AIR.Add(added);
				ResolveAIR();
				NoAuto();
				}
			}
		
		private void PushAIREdit_Click(object sender, System.EventArgs e)
			{
			int ii = ListAIR.SelectedIndex;
			// With no selection, ii is -1 and no dialog opens.
			Packet edited = (ii < 0) ? null : EditAIR((Packet)AIR[ii]);
			if (edited != null)
				{
				// The edited insured replaces the entry at the same index, which keeps the list
				// order.
				AIR[ii] = edited;
				ResolveAIR();
				NoAuto();
				}
			}
		
		private void PushAIRDelete_Click(object sender, System.EventArgs e)
			{
			if (ListAIR.SelectedIndex >= 0)
				{
				// ResolveAIR runs after every add, edit or delete of AIR.
				AIR.RemoveAt(ListAIR.SelectedIndex);
				ResolveAIR();
				NoAuto();
				}
			}

		/// <summary>
		/// Shows FormAIR with the product's choices for an insured (null for a new one); returns the
		/// insured on OK, else null.
		/// </summary>
		private Packet EditAIR(Packet old)
			{
			// The drop-downs are filled before DropFind selects the old insured's values, since
			// the items must exist before one can be chosen.
			FormAIR air = new FormAIR(GetFontFactor(GetFontSize()),Profile);
			DropFillClass(air.DropAIRClass,"AIR().Class()");
			DropFillTable(air.DropAIRTable,"AIR().TableRating()");
			DropFillExtra(air.DropAIRADBExtra);
			if (old != null)
				{
				air.TheAIR = old;
				DropFind(air.DropAIRClass,old.GetInt32("Class"));
				DropFind(air.DropAIRTable,old.GetString("Table"));
				DropFind(air.DropAIRADBExtra,old.GetInt32("ADBExtra"));
				}
			// On OK the dialog's TheAIR is returned; for an edit it was set from old.
			return (air.ShowDialog(Form.ActiveForm) == System.Windows.Forms.DialogResult.OK) ? air.TheAIR : null;
			}
		
		/// <summary>
		/// Each agent field handler from here to the license field only calls NoAuto.
		/// </summary>
		private void TextAgentNameFirst_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextAgentNameMiddle_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextAgentNameLast_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextAgentAgency_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextAgentAddress_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextAgentCity_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void DropAgentState_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextAgentZip_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextAgentPhone_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextAgentLicense_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextClientNameFirst_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextClientNameMiddle_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextClientNameLast_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextClientAddress_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextClientCity_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void DropClientState_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			// The product is shown again only when TheState reports a changed state.
			if (TheState.Changed((StateItem)DropClientState.SelectedItem))
				ShowProduct();
			}

		private void TextClientZip_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void CheckClientDOB_CheckedChanged(object sender, System.EventArgs e)
			{
			ResolveDOB(CheckClientDOB.Checked);
			}

		private void DateClientDOB_Leave(object sender, System.EventArgs e)
			{
			// The date is checked on Leave, not on each change, so the age box and product update
			// once focus leaves the picker.
			if (TheAge.Changed(DateClientDOB.Value))
				{
				TextClientAge.Text = TextForm.SetInteger(TheAge.AgeLast);
				ShowProduct();
				}
			}

		private void TextClientAge_Leave(object sender, System.EventArgs e)
			{
			// The typed age is parsed and rewritten in the standard integer form, and that value
			// is then passed to TheAge.Changed.
			TextClientAge.Text = TextForm.SetInteger(TextForm.GetInt32(TextClientAge.Text));
			if (TheAge.Changed(TextForm.GetInt32(TextClientAge.Text)))
				ShowProduct();
			}

		private void RadioClientSexMale_CheckedChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void RadioClientSexFemale_CheckedChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void DropProduct_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			string indx = ((ProductItem)DropProduct.SelectedItem).ProdIndex;
		
			// Profile records are scanned, and the first whose Index matches the product's
			// ProdIndex, ignoring case, becomes Profile.Root. If none matches, Root stays at the
			// last record listed.
			Profile.Root = string.Empty;
			string[] list = Profile.ListRecord(string.Empty);
			int      numb = list.Length;
			for (int jj = 0; jj < numb; jj++)
				{
				Profile.Root = list[jj];
				if (string.Compare(Profile.GetString("Index"),indx,true) == 0)
					break;
				}
			
			// ProductSetup runs only after Profile.Root has been chosen.
			ProductSetup();
			NoAuto();
			}

		private void PictureGraph_SizeChanged(object sender, System.EventArgs e)
			{
			// The else pairs with the PictureGraph.Visible test, so NoGraphShow runs only when the
			// graph is valid but hidden.
			if (ValidGraphShow)
				if (PictureGraph.Visible)
					GraphDisplay();
				else
					NoGraphShow();
			}

		private void PictureGraph_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
			{
			// Clicks count only inside the image, which can be smaller than the picture box.
			if (PictureGraph.Image != null)
				if (e.X < PictureGraph.Image.Size.Width)
					if (e.Y < PictureGraph.Image.Size.Height)
						try
							{
							FormGraphView graphview = new FormGraphView();
							graphview.TheGraph = TheGraph;
							if (graphview.ShowDialog(Form.ActiveForm) == System.Windows.Forms.DialogResult.OK)
								{
								// The chosen layout is kept both in DataOptPrint and in Init,
								// under "Layout" followed by the graph's name.
								string  graphname = GraphNameGet(GraphControl());
								DataOptPrint["Layout" + graphname] = TheGraph.Layout;
								GraphDisplay();
								NoOutput();
								Init.TokenSet("Layout" + graphname, TheGraph.Layout);
								}
							}
						catch (Exception exception)
							{
							MessageBox.Show(exception.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Warning);
							}
			}

		private void RadioGraphAccountValue_CheckedChanged(object sender, System.EventArgs e)
			{
			// CheckedChanged fires for the radio being cleared as well as the one being set, and
			// this test lets only the newly checked one act.
			if (RadioGraphAccountValue.Checked)
				if (ValidGraphMake)
					{
					NoGraphMake();
					if (PictureGraph.Visible)
						DoGraphShow();
					}
			}

		private void RadioGraphDeathBenefit_CheckedChanged(object sender, System.EventArgs e)
			{
			if (RadioGraphDeathBenefit.Checked)
				if (ValidGraphMake)
					{
					NoGraphMake();
					if (PictureGraph.Visible)
						DoGraphShow();
					}
			}

		private void RadioGraphTotalPaid_CheckedChanged(object sender, System.EventArgs e)
			{
			if (RadioGraphTotalPaid.Checked)
				if (ValidGraphMake)
					{
					NoGraphMake();
					if (PictureGraph.Visible)
						DoGraphShow();
					}
			}

		private void RadioGraphTotalIncome_CheckedChanged(object sender, System.EventArgs e)
			{
			if (RadioGraphTotalIncome.Checked)
				if (ValidGraphMake)
					{
					NoGraphMake();
					if (PictureGraph.Visible)
						DoGraphShow();
					}
			}

		private void PreviewPrint_SizeChanged(object sender, System.EventArgs e)
			{
			if (ValidPreview)
				if (PreviewPrint.Visible)
					{
					// PixelPerInch turns the 8.5 inch page width into the resolution the pages are
					// drawn at.
					int draw = PreviewPrint.PixelPerInch(8.5m);
					// Pages are redrawn only when the resolution actually changes. Draw takes
					// 1-based page numbers, so preview slot 0 gets page 1.
					if (TheCanvas.DrawResolution != draw)
						{
						TheCanvas.DrawResolution = draw;
						int numb = TheCanvas.PageTotal;
						for (int ii = 0; ii < numb; ii++)
							PreviewPrint[ii] = TheCanvas.Draw(ii + 1);
						}
					}
				else
					NoPreview();
			}

		private void DropClass_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void DropTable_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void CheckFlat_CheckedChanged(object sender, System.EventArgs e)
			{
			// The rider's panel follows its check box before NoAuto runs; the WP, ADB, TR and CR
			// riders follow the same pattern.
			ResolvePanel(CheckFlat.Checked, PanelFlat);
			NoAuto();
			}
			
		private void TextFlatAmount_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextFlatAmount_Leave(object sender, System.EventArgs e)
			{
			// Leave rewrites the flat amount in dollar form with 2 decimals; the ADB and TR
			// amounts use 0.
			TextFlatAmount.Text = TextForm.SetDollar(TextForm.GetDecimal(TextFlatAmount.Text),2);
			}

		private void TextFlatYears_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextFlatYears_Leave(object sender, System.EventArgs e)
			{
			TextFlatYears.Text = TextForm.SetInteger(TextForm.GetInt32(TextFlatYears.Text));
			}

		private void TextAmount_Leave(object sender, System.EventArgs e)
			{
			// One amount is written to every age from AgeStart to AgeStop-1, which overwrites
			// per-age amounts set in the table dialog.
			decimal amount = TextForm.GetDecimal(TextAmount.Text);
			for (int ii = AgeStart; ii < AgeStop; ii++)
				DBA[ii] = amount;
			ShowArrayDB();
			NoAuto();
			}
			
		private void RadioOptionBasic_CheckedChanged(object sender, System.EventArgs e)
			{
			// NoAuto sits outside the Checked test, so one switch between options calls it from
			// both radios.
			if (RadioOptionBasic.Checked)
				{
				for (int ii = AgeStart; ii < AgeStop; ii++)
					DBO[ii] = OptionType.Basic;
				}
			NoAuto();
			}

		private void RadioOptionDeluxe_CheckedChanged(object sender, System.EventArgs e)
			{
			if (RadioOptionDeluxe.Checked)
				{
				for (int ii = AgeStart; ii < AgeStop; ii++)
					DBO[ii] = OptionType.Deluxe;
				}
			NoAuto();
			}

		private void CheckAutoAmount_CheckedChanged(object sender, System.EventArgs e)
			{
			if (CheckAutoAmount.Checked)
				{
				NoAuto();
				// While the box is visible, every amount is set to 0 and the option at AgeStart is
				// copied to all ages before DoAuto. If DBO[AgeStart] is Deluxe, every age becomes
				// Deluxe.
				if (CheckAutoAmount.Visible)
					{
					Decimal amnt = 0;
					int     opti = DBO[AgeStart];
					for (int ii = AgeStart; ii < AgeStop; ii++)
						{
						DBA[ii] = amnt;
						DBO[ii] = opti;
						}
					ShowArrayDB();
					DoAuto();
					}
				}
			else
				{
				// Unchecking only redisplays the arrays and keeps the computed amounts.
				ShowArrayDB();
				}
			}

		private void CheckMAB_CheckedChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			// Unlike the other riders, MAB and GH recompute at once when automatic amounts are on
			// and visible.
			if (CheckAutoAmount.Checked)
				if (CheckAutoAmount.Visible)
					DoAuto();
			}

		private void CheckGH_CheckedChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			if (CheckAutoAmount.Checked)
				if (CheckAutoAmount.Visible)
					DoAuto();
			}

		private void CheckWP_CheckedChanged(object sender, System.EventArgs e)
			{
			ResolvePanel(CheckWP.Checked, PanelWP);
			NoAuto();
			}
			
		private void DropWPExtra_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void CheckADB_CheckedChanged(object sender, System.EventArgs e)
			{
			ResolvePanel(CheckADB.Checked,PanelADB);
			NoAuto();
			}

		private void DropADBExtra_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}
			
		private void TextADBAmount_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}

		private void TextADBAmount_Leave(object sender, System.EventArgs e)
			{
			TextADBAmount.Text = TextForm.SetDollar(TextForm.GetDecimal(TextADBAmount.Text),0);
			}

		private void CheckTR_CheckedChanged(object sender, System.EventArgs e)
			{
			ResolvePanel(CheckTR.Checked, PanelTR);
			NoAuto();
			}
			
		private void TextTRAmount_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}
		
		private void TextTRAmount_Leave(object sender, System.EventArgs e)
			{
			TextTRAmount.Text = TextForm.SetDollar(TextForm.GetDecimal(TextTRAmount.Text),0);
			}

		private void TextTRYears_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}
			
		private void TextTRYears_Leave(object sender, System.EventArgs e)
			{
			TextTRYears.Text = TextForm.SetInteger(TextForm.GetInt32(TextTRYears.Text));
			}


		private void CheckCR_CheckedChanged(object sender, System.EventArgs e)
			{
			ResolvePanel(CheckCR.Checked, PanelCR);
			NoAuto();
			}

		private void TextCRUnits_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}
			
		private void TextCRUnits_Leave(object sender, System.EventArgs e)
			{
			TextCRUnits.Text = TextForm.SetInteger(TextForm.GetInt32(TextCRUnits.Text));
			}

		private void TextCRAge_TextChanged(object sender, System.EventArgs e)
			{
			NoAuto();
			}
			
		private void TextCRAge_Leave(object sender, System.EventArgs e)
			{
			TextCRAge.Text = TextForm.SetInteger(TextForm.GetInt32(TextCRAge.Text));
			}
		
		private void Text1035_TextChanged(object sender, System.EventArgs e)
			{
			// With automatic amounts on, a change calls NoAuto; otherwise only NoGuideline runs.
			if (CheckAutoAmount.Checked)
				NoAuto();
			else
				NoGuideline();
			}
			
		private void Text1035_Leave(object sender, System.EventArgs e)
			{
			Text1035.Text = TextForm.SetDollar(TextForm.GetDecimal(Text1035.Text),2);
			// Guidelines are recomputed after the reformat, and only while their label is shown.
			if (LabelGuidelines.Visible)
				DoGuideline();
			}

		private void TextLump_TextChanged(object sender, System.EventArgs e)
			{
			// The lump sum and the payment box call NoAuto or NoValue depending on automatic
			// amounts, while withdrawals and loans below always call NoValue.
			if (CheckAutoAmount.Checked)
				NoAuto();
			else
				NoValue();
			}
			
		private void TextLump_Leave(object sender, System.EventArgs e)
			{
			TextLump.Text = TextForm.SetDollar(TextForm.GetDecimal(TextLump.Text),2);
			if (LabelGuidelines.Visible)
				DoGuideline();
			}
			
		private void TextMP_TextChanged(object sender, System.EventArgs e)
			{
			if (CheckAutoAmount.Checked)
				NoAuto();
			else
				NoValue();
			}
			
		private void TextMP_Leave(object sender, System.EventArgs e)
			{
			decimal payment = TextForm.GetDecimal(TextMP.Text);
			// As with the amount box, one payment is written to every age and overwrites per-age
			// values.
			for (int ii = AgeStart; ii < AgeStop; ii++)
				MP[ii] = payment;
			ShowArrayMP();
			if (LabelGuidelines.Visible)
				DoGuideline();
			}

		private void TextMW_TextChanged(object sender, System.EventArgs e)
			{
			NoValue();
			}
				
		private void TextMW_Leave(object sender, System.EventArgs e)
			{
			decimal withdrawal = TextForm.GetDecimal(TextMW.Text);
			for (int ii = AgeStart; ii < AgeStop; ii++)
				MW[ii] = withdrawal;
			ShowArrayMW();
			}

		private void TextML_TextChanged(object sender, System.EventArgs e)
			{
			NoValue();
			}
			
		private void TextML_Leave(object sender, System.EventArgs e)
			{
			decimal loan = TextForm.GetDecimal(TextML.Text);
			for (int ii = AgeStart; ii < AgeStop; ii++)
				ML[ii] = loan;
			ShowArrayML();
			}

		private void DropModePremium_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			if (CheckAutoAmount.Checked)
				NoAuto();
			else
				NoGuideline();
			// Unlike the text boxes, which wait for Leave, a new premium mode refreshes the shown
			// guidelines right away.
			if (LabelGuidelines.Visible)
				DoGuideline();
			}

		private void DropModeWithdrawal_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			NoValue();
			}
			
		private void DropModeLoan_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			NoValue();
			}
			
		private void CheckMEC_CheckedChanged(object sender, System.EventArgs e)
			{
			NoValue();
			}

		private void CheckPrintCover_CheckedChanged(object sender, System.EventArgs e)
			{
			// Nothing is done until output has been made; after NoOutput, the preview is rebuilt
			// only if it is on screen.
			if (ValidOutput)
				{
				NoOutput();
				if (PreviewPrint.Visible)
					DoPreview();
				}
			}

		private void CheckPrintLedger_CheckedChanged(object sender, System.EventArgs e)
			{
			if (ValidOutput)
				{
				NoOutput();
				if (PreviewPrint.Visible)
					DoPreview();
				}
			}

		private void CheckPrintGraph_CheckedChanged(object sender, System.EventArgs e)
			{
			if (ValidOutput)
				{
				NoOutput();
				if (PreviewPrint.Visible)
					DoPreview();
				}
			}

		private void DropPrinter_SelectedIndexChanged(object sender, System.EventArgs e)
			{
			if (ValidOutput)
				{
				NoOutput();
				if (PreviewPrint.Visible)
					DoPreview();
				}
			}

		private void PushPrint_Click(object sender, System.EventArgs e)
			{
			// A canvas with no pages is reported instead of printed.
			if (TheCanvas.PageTotal == 0)
				MessageBox.Show("The output is empty.","Error",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			else
				{
				Cursor = Cursors.WaitCursor;
				TheCanvas.Print("Universal Life");
				Cursor = Cursors.Default;
				}
			}
			
		private void PushPDF_Click(object sender, System.EventArgs e)
			{
			if (TheCanvas.PageTotal == 0)
				{
				MessageBox.Show("The output is empty.","Error",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				}
			else
				{
				SaveFileDialog dialog = new SaveFileDialog();
				// The last file name used is kept in PDFFile, and RestoreDirectory puts the
				// working directory back after the dialog.
				dialog.Filter           = "Adobe PDF Files (*.PDF)|*.PDF";
				dialog.FileName         = Init.GetString("PDFFile");
				dialog.RestoreDirectory = true;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					{
					Init.TokenSet("PDFFile",dialog.FileName);
					// Pending messages are processed so the closed dialog is repainted away before
					// the export starts.
					Application.DoEvents();
					Cursor = Cursors.WaitCursor;
					TheCanvas.ExportToPDF(dialog.FileName);
					Cursor = Cursors.Default;
					}
				}
			}

		private void MainViewSizeSmallest_Click(object sender, System.EventArgs e)
			{
			// The five size items store levels 0 to 4 under FontSize before ResolveSizer runs.
			Init.TokenSet("FontSize",0);
			ResolveSizer();
			}

		private void MainViewSizeSmall_Click(object sender, System.EventArgs e)
			{
			Init.TokenSet("FontSize",1);
			ResolveSizer();
			}

		private void MainViewSizeMedium_Click(object sender, System.EventArgs e)
			{
			Init.TokenSet("FontSize",2);
			ResolveSizer();
			}

		private void MainViewSizeLarge_Click(object sender, System.EventArgs e)
			{
			Init.TokenSet("FontSize",3);
			ResolveSizer();
			}

		private void MainViewSizeLargest_Click(object sender, System.EventArgs e)
			{
			Init.TokenSet("FontSize",4);
			ResolveSizer();
			}

		private void GridProduct_FontChanged(object sender, System.EventArgs e)
			{
			DrawProduct();
			}
			
		private void GridSummary_FontChanged(object sender, System.EventArgs args)
			{
			// The summary is marked invalid and rebuilt only if it was valid, and rebuilt at once
			// only if its grid is visible.
			if (ValidSummary)
				{
				NoSummary();
				if (GridSummary.Visible)
					DoSummary();
				}
			}

		private void MainFileNew_Click(object sender, System.EventArgs e)
			{
			// New and Open run only after StoreResolve succeeds; Save and Save Default need
			// DoValue to succeed first.
			if (StoreResolve())
				StoreNew();
			}
		
		private void MainFileOpen_Click(object sender, System.EventArgs e)
			{
			if (StoreResolve())
				StoreLoad();
			}
		
		private void MainFileSave_Click(object sender, System.EventArgs e)
			{
			if (DoValue())
				StoreSave();
			}
		
		private void MainFileSaveDefault_Click(object sender, System.EventArgs e)
			{
			if (DoValue())
				StoreSaveDefault();
			}
		
		private void MainDemoModuleInvoke_Click(object sender, System.EventArgs args)
			{
			// Each demo item closes the form with Retry when it chooses the other mode.
			if (p_mode != ProxyMode.Local)
				DialogResult = System.Windows.Forms.DialogResult.Retry;
			}
		
		private void MainDemoModuleService_Click(object sender, System.EventArgs e)
			{
			// Choosing the mode already in use does nothing.
			if (p_mode != ProxyMode.Service)
				DialogResult = System.Windows.Forms.DialogResult.Retry;
			}

		private void MainHelpContents_Click(object sender, System.EventArgs e)
			{
			// Mono runs a document as a program, so there the desktop's browser is asked through
			// xdg-open.
			if (Type.GetType("Mono.Runtime") != null)
				Process.Start("xdg-open", "\"" + OnlineHelp + "\"");
			else
				Process.Start(OnlineHelp);
			}

		private void MainHelpAbout_Click(object sender, System.EventArgs e)
			{
			FormAbout about = new FormAbout();
			// The dialog's title is built from this form's own caption.
			about.Text = "About " + Text;
			about.ShowDialog(Form.ActiveForm);
			}
		}
	}
