/*
 * Moves values between the form's controls and the packet stores DataPerson, DataIn, DataOptPrint
 * and DataOptGraph, and draws graphs. Each Push method copies stored values into controls. The
 * Pull methods (PullDataIn through its ReadTab helpers, PullDataOptPrint, and PullDataPerson in
 * Create or Edit mode) reset the store and rebuild it from the controls. The ReadTab helpers check
 * ranges and throw Validation on the first bad field. Per-age values live in the DBA, DBO, MP, MW
 * and ML arrays for ages AgeStart to AgeStop-1. The ShowArray methods pad those arrays over 0..99
 * and choose between one editable summary value and "(see view)".
 */
namespace FormUL {
	using Library;

	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;

	public partial class FormUL : ProdForm {

		// show person tab
		private void PushDataPerson() {
			// person
			if (DataPerson.TestValue("ClientDOB")) {
				// If a date of birth is stored, the age comes from it; otherwise the stored age is
				// used.
				TheAge.Changed(DataPerson.GetDateTime("ClientDOB"));
			} else {
				TheAge.Changed(DataPerson.GetInt32("ClientAge"));
			}
			// TheAge and TheState are set here, before ShowProduct runs and before the print
			// labels below read TheAge.AgeLast and TheState.StateCode.
			TheState.Changed(TheState.GetStateItem(
			DropClientState, DataPerson.GetString("ClientStateCode")
			));
			ShowProduct();
			// print area
			LabelBaseNameValue.Text = DataPerson.GetString("ClientName");
			LabelBaseAgeValue.Text = TextForm.SetInteger(TheAge.AgeLast);
			// Any value other than SexType.Male shows as Female.
			if (DataPerson.GetInt32("ClientSex") == SexType.Male) {
				LabelBaseSexValue.Text = "Male";
			} else {
				LabelBaseSexValue.Text = "Female";
			}
			LabelBaseStateValue.Text = TheState.StateCode;
			// var area
			TextAgentNameFirst.Text = DataPerson.GetString("AgentNameFirst");
			TextAgentNameMiddle.Text = DataPerson.GetString("AgentNameMiddle");
			TextAgentNameLast.Text = DataPerson.GetString("AgentNameLast");
			TextAgentAgency.Text = DataPerson.GetString("AgentAgency");
			TextAgentAddress.Text = DataPerson.GetString("AgentAddress");
			TextAgentCity.Text = DataPerson.GetString("AgentCity");
			DropAgentState.SelectedItem = TheState.GetStateItem(
			DropAgentState, DataPerson.GetString("AgentStateCode")
			);
			TextAgentZip.Text = DataPerson.GetString("AgentZip");
			TextAgentPhone.Text = DataPerson.GetString("AgentPhone");
			TextAgentLicense.Text = DataPerson.GetString("AgentLicense");
			TextClientNameFirst.Text = DataPerson.GetString("ClientNameFirst");
			TextClientNameMiddle.Text = DataPerson.GetString("ClientNameMiddle");
			TextClientNameLast.Text = DataPerson.GetString("ClientNameLast");
			TextClientAddress.Text = DataPerson.GetString("ClientAddress");
			TextClientCity.Text = DataPerson.GetString("ClientCity");
			DropClientState.SelectedItem = TheState.GetStateItem(
			DropClientState, DataPerson.GetString("ClientStateCode")
			);
			TextClientZip.Text = DataPerson.GetString("ClientZip");
			// With a stored date of birth, the date picker is set from TheAge.DOB; without one,
			// only the age text is filled and the picker keeps its value.
			if (DataPerson.TestValue("ClientDOB")) {
				DateClientDOB.Value = TheAge.DOB;
				TextClientAge.Text = TextForm.SetInteger(TheAge.AgeLast);
				CheckClientDOB.Checked = true;
			} else {
				TextClientAge.Text = TextForm.SetInteger(TheAge.AgeLast);
				CheckClientDOB.Checked = false;
			}
			// Runs after both branches have set the checkbox, so ResolveDOB gets the final state.
			this.ResolveDOB(CheckClientDOB.Checked);
			if (DataPerson.GetInt32("ClientSex") == SexType.Male) {
				RadioClientSexMale.Checked = true;
			} else {
				RadioClientSexFemale.Checked = true;
			}
		}

		private void PullDataPerson() {
			// In any mode other than Create or Edit the stored person data is left untouched.
			switch (this.Mode) {
				case ProdFormMode.Create:
				case ProdFormMode.Edit:
					// person
					DataPerson.Reset();
					string agent_first, agent_middle, agent_last;
					string agent_name, client_first, client_middle;
					string client_last, client_name, client_name_reverse;
					agent_first = TextAgentNameFirst.Text.Trim();
					agent_middle = TextAgentNameMiddle.Text.Trim();
					agent_last = TextAgentNameLast.Text.Trim();
					// The joined name is stored beside its parts, e.g. "John", "Q", "Public" gives
					// "John Q. Public".
					agent_name = NameFull(agent_first, agent_middle, agent_last);
					DataPerson["AgentNameFirst"] = agent_first;
					DataPerson["AgentNameMiddle"] = agent_middle;
					DataPerson["AgentNameLast"] = agent_last;
					DataPerson["AgentName"] = agent_name;
					DataPerson["AgentAgency"] = TextAgentAgency.Text.Trim();
					DataPerson["AgentAddress"] = TextAgentAddress.Text.Trim();
					DataPerson["AgentCity"] = TextAgentCity.Text.Trim();
					// Each state drop list must have a selected item of type StateItem; both its
					// code and its name are stored.
					StateItem agent_state_item = (StateItem)DropAgentState.SelectedItem;
					DataPerson["AgentStateCode"] = agent_state_item.StateCode;
					DataPerson["AgentStateName"] = agent_state_item.StateName;
					DataPerson["AgentZip"] = TextAgentZip.Text.Trim();
					DataPerson["AgentPhone"] = TextAgentPhone.Text.Trim();
					DataPerson["AgentLicense"] = TextAgentLicense.Text.Trim();
					client_first = TextClientNameFirst.Text.Trim();
					client_middle = TextClientNameMiddle.Text.Trim();
					client_last = TextClientNameLast.Text.Trim();
					client_name = NameFull(client_first, client_middle, client_last);
					// Same parts in last-first order, e.g. "Public, John Q.".
					client_name_reverse = NameReverse(client_first, client_middle, client_last);
					DataPerson["ClientNameFirst"] = client_first;
					DataPerson["ClientNameMiddle"] = client_middle;
					DataPerson["ClientNameLast"] = client_last;
					DataPerson["ClientName"] = client_name;
					DataPerson["ClientNameReverse"] = client_name_reverse;
					DataPerson["ClientAddress"] = TextClientAddress.Text.Trim();
					DataPerson["ClientCity"] = TextClientCity.Text.Trim();
					StateItem client_state_item = (StateItem)DropClientState.SelectedItem;
					DataPerson["ClientStateCode"] = client_state_item.StateCode;
					DataPerson["ClientStateName"] = client_state_item.StateName;
					DataPerson["ClientZip"] = TextClientZip.Text.Trim();
					// The date is stored only when the box is checked, while the age is always
					// stored from the age text.
					if (CheckClientDOB.Checked) {
						DataPerson["ClientDOB"] = DateClientDOB.Value;
					}
					DataPerson["ClientAge"] = TextForm.GetInt32(TextClientAge.Text);
					if (RadioClientSexMale.Checked) {
						DataPerson["ClientSex"] = SexType.Male;
					} else {
						DataPerson["ClientSex"] = SexType.Female;
					}
					break;
			}
		}

		// show input tab
		private void PushDataIn() {
			// product
			this.DropFind(DropClass, DataIn.GetInt32("Class"));
			// DropFind selects the class and table entries that match the stored values.
			this.DropFind(DropTable, DataIn.GetString("Table"));
			// flat extra
			CheckFlat.Checked = DataIn.GetBoolean("Flat");
			// The panel follows the checkbox; amount and years are filled only when a flat extra
			// is set.
			ResolvePanel(CheckFlat.Checked, PanelFlat);
			if (CheckFlat.Checked) {
				TextFlatAmount.Text = TextForm.SetDollar(DataIn.GetDecimal("FlatAmount"), 2);
				TextFlatYears.Text = TextForm.SetInteger(DataIn.GetInt32("FlatYears"));
			}
			// coverage view
			int y;
			// Loads one amount and option per age; any option other than Basic or Deluxe is stored
			// as Basic.
			for (y = AgeStart; y < AgeStop; ++y) {
				DBA[y] = DataIn.GetDecimal("DBA", y);
				int option = DataIn.GetInt32("DBO", y);
				if (option == OptionType.Basic || option == OptionType.Deluxe) {
					DBO[y] = option;
				} else {
					DBO[y] = OptionType.Basic;
				}
			}
			// Tri-state flag: True checks the box, Unknown leaves it as it is, and any other value
			// clears it.
			switch (DataIn.GetInt32("AutoAmount")) {
				case TriTest.True:
					CheckAutoAmount.Checked = true;
					break;
				case TriTest.Unknown:
					break;
				default:
					CheckAutoAmount.Checked = false;
					break;
			}
			// Called after both the arrays and the auto flag are set, since ShowArrayDB reads
			// both.
			ShowArrayDB();
			// base
			if (CheckMAB.Enabled) {
				CheckMAB.Checked = DataIn.GetBoolean("MAB");
			}
			if (CheckGH.Enabled) {
				CheckGH.Checked = DataIn.GetBoolean("GH");
			}
			// riders
			if (CheckWP.Enabled) {
				CheckWP.Checked = DataIn.GetBoolean("WP");
				ResolvePanel(CheckWP.Checked, PanelWP);
				if (CheckWP.Checked) {
					DropFind(DropWPExtra, DataIn.GetInt32("WPExtra"));
				}
			}
			if (CheckADB.Enabled) {
				CheckADB.Checked = DataIn.GetBoolean("ADB");
				ResolvePanel(CheckADB.Checked, PanelADB);
				if (CheckADB.Checked) {
					TextADBAmount.Text = TextForm.SetDollar(DataIn.GetDecimal("ADBAmount"), 0);
					DropFind(DropADBExtra, DataIn.GetInt32("ADBExtra"));
				}
			}
			if (CheckTR.Enabled) {
				CheckTR.Checked = DataIn.GetBoolean("TR");
				ResolvePanel(CheckTR.Checked, PanelTR);
				if (CheckTR.Checked) {
					TextTRAmount.Text = TextForm.SetDollar(DataIn.GetDecimal("TRAmount"), 0);
					TextTRYears.Text = TextForm.SetInteger(DataIn.GetInt32("TRYears"));
				}
			}
			// additional insureds
			AIR.Clear();
			for (y = 0; DataIn.TestArray("AIR") && y < DataIn.SizeArray("AIR"); ++y) {
				if (DataIn["AIR", y] is Packet) AIR.Add(DataIn["AIR", y]);
			}
			// ResolveAIR runs only while the list is enabled.
			if (ListAIR.Enabled) ResolveAIR();
			if (CheckCR.Enabled) {
				CheckCR.Checked = DataIn.GetBoolean("CR");
				ResolvePanel(CheckCR.Checked, PanelCR);
				if (CheckCR.Checked) {
					TextCRUnits.Text = TextForm.SetInteger(DataIn.GetInt32("CRUnits"));
					TextCRAge.Text = TextForm.SetInteger(DataIn.GetInt32("CRAgeRider"));
				}
			}
			// outlay
			Text1035.Text = TextForm.SetDollar(DataIn.GetDecimal("Exchange"), 2);
			TextLump.Text = TextForm.SetDollar(DataIn.GetDecimal("Premium"), 2);
			for (y = AgeStart; y < AgeStop; ++y) {
				MP[y] = DataIn.GetDecimal("MP", y);
				MW[y] = DataIn.GetDecimal("MW", y);
				ML[y] = DataIn.GetDecimal("ML", y);
			}
			// The ShowArray calls come after loading because they pad ages outside the loaded
			// range.
			ShowArrayMP();
			ShowArrayMW();
			ShowArrayML();
			DropFind(DropModePremium, DataIn.GetInt32("ModePrem"));
			DropFind(DropModeWithdrawal, DataIn.GetInt32("ModeWith"));
			DropFind(DropModeLoan, DataIn.GetInt32("ModeLoan"));
			// CheckMEC holds the inverse of Comply7Pay.
			CheckMEC.Checked = ! DataIn.GetBoolean("Comply7Pay");
		}

		/// <summary>
		/// Resets DataIn, stamps the version and today's date, then reads the tabs in a fixed
		/// order. A Validation thrown by any reader stops the rest, so DataIn then holds only the
		/// fields written before the failure.
		/// </summary>
		private void PullDataIn() {
			DataIn.Reset();
			DataIn["Version"] = VNum;
			DataIn["DateOfProposal"] = DateTime.Today;
			ReadTabClass();
			ReadTabCoverage();
			ReadTabRider();
			ReadTabOutlay();
		}

		private void ReadTabClass() {
			// product
			DataIn["Class"] = ((ProfileItem)DropClass.SelectedItem).ItemData;
			DataIn["Table"] = ((ProfileItem)DropTable.SelectedItem).ItemData;
			// flat extra
			if (CheckFlat.Checked) {
				DataIn["Flat"] = true;
				// Allowed range is 0.01 to 99.99 inclusive.
				decimal amount_low = new decimal(0.01);
				decimal amount_high = new decimal(99.99);
				decimal amount = TextForm.GetDecimal(TextFlatAmount.Text);
				if (amount < amount_low || amount > amount_high) {
					throw new Validation(
					"Enter the flat extra amount from " + TextForm.SetDollar(amount_low, 2) + " to " + TextForm.SetDollar(amount_high, 2),
					TextFlatAmount
					);
				}
				DataIn["FlatAmount"] = amount;
				int years_low = 1;
				// The years limit is the span of modelled ages, e.g. AgeStart 35 and AgeStop 100
				// allow 1 to 65 years.
				int years_high = AgeStop - AgeStart;
				int years = TextForm.GetInt32(TextFlatYears.Text);
				if (years < years_low || years > years_high) {
					throw new Validation(
					"Enter the flat extra years from " + TextForm.SetInteger(years_low) + " to " + TextForm.SetInteger(years_high),
					TextFlatYears
					);
				}
				DataIn["FlatYears"] = years;
			}
		}

		private void ReadTabCoverage() {
			// coverage
			for (int y = AgeStart; y < AgeStop; ++y) {
				// The range check runs only when ValidAuto is true. Each age must be from
				// MinimumAmount(y) to 10,000,000, and the error names PushAmountView.
				if (ValidAuto) {
					decimal d_low = MinimumAmount(y);
					decimal d_high = new decimal(10000000);
					if (DBA[y] < d_low || DBA[y] > d_high) {
						throw new Validation(
						"The death benefit amount at age " + y.ToString() + " must be from " + TextForm.SetDollar(d_low, 0) + " to " + TextForm.SetDollar(d_high, 0),
						PushAmountView
						);
					}
				}
				// The amount and option are stored for every age, whether or not the check ran.
				DataIn["DBA", y] = DBA[y];
				DataIn["DBO", y] = DBO[y];
			}
			// Only True or False is written here, never Unknown.
			if (CheckAutoAmount.Checked) {
				DataIn["AutoAmount"] = TriTest.True;
			} else {
				DataIn["AutoAmount"] = TriTest.False;
			}
			// approach
			if (CheckMAB.Enabled) {
				DataIn["MAB"] = CheckMAB.Checked;
			}
			if (CheckGH.Enabled) {
				DataIn["GH"] = CheckGH.Checked;
			}
		}

		private void ReadTabRider() {
			// additional insureds
			if (ListAIR.Enabled) {
				// Entries are written by index 0..Count-1. After the reset, DataIn has no AIR
				// array when the list is disabled.
				for (int i = 0; i < AIR.Count; i++) DataIn["AIR", i] = AIR[i];
			}
			// riders
			if (CheckWP.Enabled) {
				DataIn["WP"] = CheckWP.Checked;
				if (CheckWP.Checked) {
					DataIn["WPExtra"] = ((ProfileItem)DropWPExtra.SelectedItem).ItemData;
				}
			}
			if (CheckADB.Enabled) {
				DataIn["ADB"] = CheckADB.Checked;
				if (CheckADB.Checked) {
					// The upper limit is the smaller of the profile maximum and the amount at the
					// first age, e.g. a maximum of 250,000 with DBA 100,000 gives 100,000.
					decimal d_low = Profile.GetDecimal("ADB().MinAmount");
					decimal d_high = Math.Min(
					Profile.GetDecimal("ADB().MaxAmount"),
					DBA[AgeStart]
					);
					decimal d = TextForm.GetDecimal(TextADBAmount.Text);
					if (d < d_low || d > d_high) {
						throw new Validation(
						"Enter the accidental death benefit amount from " + TextForm.SetDollar(d_low, 0) + " to " + TextForm.SetDollar(d_high, 0),
						TextADBAmount
						);
					}
					DataIn["ADBAmount"] = d;
					DataIn["ADBExtra"] = ((ProfileItem)DropADBExtra.SelectedItem).ItemData;
				}
			}
			if (CheckTR.Enabled) {
				DataIn["TR"] = CheckTR.Checked;
				if (CheckTR.Checked) {
					decimal d_low = Profile.GetDecimal("TR().MinAmount");
					// The upper limit is three times the first-age amount, e.g. 100,000 allows up
					// to 300,000.
					decimal d_high = DBA[AgeStart] * 3;
					decimal d = TextForm.GetDecimal(TextTRAmount.Text);
					if (d < d_low || d > d_high) {
						throw new Validation(
						"Enter the personal term amount from " + TextForm.SetDollar(d_low, 0) + " to " + TextForm.SetDollar(d_high, 0),
						TextTRAmount
						);
					}
					DataIn["TRAmount"] = d;
					int n_low = Profile.GetInt32("TR().MinYears");
					int n_high = Profile.GetInt32("TR().MaxYears");
					// The profile's maximum years are capped by the span of modelled ages.
					n_high = Math.Min(n_high, AgeStop - AgeStart);
					int n = TextForm.GetInt32(TextTRYears.Text);
					if (n < n_low || n > n_high) {
						throw new Validation(
						"Enter the personal term years from " + TextForm.SetInteger(n_low) + " to " + TextForm.SetInteger(n_high),
						TextTRYears
						);
					}
					DataIn["TRYears"] = n;
				}
			}
			if (CheckCR.Enabled) {
				DataIn["CR"] = CheckCR.Checked;
				if (CheckCR.Checked) {
					// The unit and age limits both come from the profile, and each is checked
					// inclusively.
					int u_low = Profile.GetInt32("CR().MinUnits");
					int u_high = Profile.GetInt32("CR().MaxUnits");
					int u = TextForm.GetInt32(TextCRUnits.Text);
					if (u < u_low || u > u_high) {
						throw new Validation(
						"Enter the children's term units from " + TextForm.SetInteger(u_low) + " to " + TextForm.SetInteger(u_high),
						TextCRUnits
						);
					}
					DataIn["CRUnits"] = u;
					int a_low = Profile.GetInt32("CR().AgeRider().IssueMin");
					int a_high = Profile.GetInt32("CR().AgeRider().IssueMax");
					int a = TextForm.GetInt32(TextCRAge.Text);
					if (a < a_low || a > a_high) {
						throw new Validation(
						"Enter the children's term age from " + TextForm.SetInteger(a_low) + " to " + TextForm.SetInteger(a_high),
						TextCRAge
						);
					}
					// The age is read back from "CRAgeRider" in PushDataIn.
					DataIn["CRAgeRider"] = a;
				}
			}
		}

		private void ReadTabOutlay() {
			// dollars
			DataIn["Exchange"] = TextForm.GetDecimal(Text1035.Text);
			DataIn["Premium"] = TextForm.GetDecimal(TextLump.Text);
			// Copies the per-age arrays over the modelled ages only.
			for (int y = AgeStart; y < AgeStop; ++y) {
				DataIn["MP", y] = MP[y];
				DataIn["MW", y] = MW[y];
				DataIn["ML", y] = ML[y];
			}
			// mode
			DataIn["ModePrem"] = ((ProfileItem)DropModePremium.SelectedItem).ItemData;
			DataIn["ModeWith"] = ((ProfileItem)DropModeWithdrawal.SelectedItem).ItemData;
			DataIn["ModeLoan"] = ((ProfileItem)DropModeLoan.SelectedItem).ItemData;
			// tax
			if (CheckMEC.Checked) {
				DataIn["Comply7Pay"] = false;
			} else {
				DataIn["Comply7Pay"] = true;
			}
		}

		// option print
		private void PushDataOptPrint() {
			// Only an explicit False unchecks a page; any other value checks it.
			if (DataOptPrint.GetInt32("PageCover") == TriTest.False) {
				CheckPrintCover.Checked = false;
			} else {
				CheckPrintCover.Checked = true;
			}
			if (DataOptPrint.GetInt32("PageLedger") == TriTest.False) {
				CheckPrintLedger.Checked = false;
			} else {
				CheckPrintLedger.Checked = true;
			}
			if (DataOptPrint.GetInt32("PageGraph") == TriTest.False) {
				CheckPrintGraph.Checked = false;
			} else {
				CheckPrintGraph.Checked = true;
			}
			// The stored printer name is matched case-insensitively, and the first entry is used
			// when nothing matches.
			if (DropPrinter.Enabled) {
				string optprn_printer = DataOptPrint.GetString("Printer");
				int id_printer = 0;
				int k_low = 0;
				int k_high = DropPrinter.Items.Count;
				for (int k = k_low; k < k_high; ++k) {
					if (String.Compare((string)DropPrinter.Items[k], optprn_printer, true) == 0) {
						id_printer = k;
						break;
					}
				}
				DropPrinter.SelectedIndex = id_printer;
			}
		}

		private void PullDataOptPrint() {
			// The reset means the Layout keys and Printer are present only when their branches
			// run.
			DataOptPrint.Reset();
			if (CheckPrintCover.Checked) {
				DataOptPrint["PageCover"] = TriTest.True;
			} else {
				DataOptPrint["PageCover"] = TriTest.False;
			}
			if (CheckPrintLedger.Checked) {
				DataOptPrint["PageLedger"] = TriTest.True;
			} else {
				DataOptPrint["PageLedger"] = TriTest.False;
			}
			if (CheckPrintGraph.Checked) {
				DataOptPrint["PageGraph"] = TriTest.True;
				// GraphList is a comma-separated list of names from DataOut. Each name n copies
				// the Init value "Layout"+n under the same key, e.g. "A,B" writes LayoutA and
				// LayoutB. Parts are not trimmed, so spaces stay in the key.
				string graph_list = DataOut.GetString("GraphList");
				if (graph_list.Length > 0) {
					string[] arr = graph_list.Split(',');
					foreach (string str in arr) {
						DataOptPrint["Layout" + str] = Init.GetString("Layout" + str);
					}
				}
			} else {
				DataOptPrint["PageGraph"] = TriTest.False;
			}
			if (DropPrinter.Enabled) {
				DataOptPrint["Printer"] = (string)DropPrinter.SelectedItem;
			}
		}

		// graph
		private ArrayList GraphControl() {
			// The order here decides which radio GraphNameSet falls back to.
			ArrayList result = new ArrayList();
			result.Add(RadioGraphAccountValue);
			result.Add(RadioGraphDeathBenefit);
			result.Add(RadioGraphTotalPaid);
			result.Add(RadioGraphTotalIncome);
			return result;
		}

		/// <summary>
		/// Returns the Tag of the first checked radio button, or an empty string if none is
		/// checked.
		/// </summary>
		private string GraphNameGet(ArrayList control) {
			int k, k_high = control.Count;
			string gname = String.Empty;
			for (k = 0; k < k_high; ++k) {
				RadioButton r = (RadioButton)control[k];
				if (r.Checked) {
					gname = (string)r.Tag;
					break;
				}
			}
			return gname;
		}

		/// <summary>
		/// Checks the radio whose Tag matches gname case-insensitively. If the name is empty,
		/// absent or belongs to a disabled radio, it checks the first enabled one instead. If no
		/// radio is enabled, none is checked.
		/// </summary>
		private void GraphNameSet(ArrayList control, string gname) {
			int k, k_high = control.Count;
			bool not_found = true;
			if (gname.Length > 0) {
				for (k = 0; k < k_high; ++k) {
					RadioButton r = (RadioButton)control[k];
					if (String.Compare((string)r.Tag, gname, true) == 0) {
						if (r.Enabled) {
							r.Checked = true;
							not_found = false;
						}
						break;
					}
				}
			}
			if (not_found) {
				for (k = 0; k < k_high; ++k) {
					RadioButton r = (RadioButton)control[k];
					if (r.Enabled) {
						r.Checked = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// The current selection is captured first because the loop unchecks every radio. Only
		/// radios whose Tag appears in gname are enabled, and the saved name is then restored if
		/// still enabled.
		/// </summary>
		private void GraphNameList(string[] gname) {
			int j, j_high;
			int k, k_high;
			ArrayList control = GraphControl();
			string gname_this = GraphNameGet(control);
			k_high = control.Count;
			for (k = 0; k < k_high; ++k) {
				RadioButton r = (RadioButton)control[k];
				r.Checked = false;
				bool disabled = true;
				j_high = gname.Length;
				for (j = 0; j < j_high; ++j) {
					if (String.Compare((string)r.Tag, gname[j], true) == 0) {
						disabled = false;
						break;
					}
				}
				if (disabled) {
					r.Enabled = false;
				} else {
					r.Enabled = true;
				}
			}
			GraphNameSet(control, gname_this);
		}

		// graph
		private void GraphInvoke(string g, Library.Graph the_graph) {
			// DataOptGraph is rebuilt on each call, with the layout taken from Init for graph g
			// and theme 0.
			DataOptGraph.Reset();
			DataOptGraph["Graph"] = g;
			DataOptGraph["Layout"] = Init.GetString("Layout" + g);
			DataOptGraph["Theme"] = 0;
			this.Cursor = Cursors.WaitCursor;
			try {
				// p_mode chooses between the remote service and the local ProdGraphLoad.Invoke.
				// Any exception is shown as a warning and not rethrown, so the cursor reset below
				// always runs.
				if (p_mode == ProxyMode.Service) {
					ProdGraphLoad.Service(
					this, p_setup,
					"SSL", "SSL", ProdIndex,
					DataPerson, DataIn, DataOut, DataOptGraph, the_graph);
				} else {
					ProdGraphLoad.Invoke(RPath, Profile.GetString("ObjGraph"), Profile, DataPerson, DataIn, DataOut, DataOptGraph, the_graph);
				}
			} catch (Exception e) {
				MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			this.Cursor = Cursors.Default;
		}

		private void GraphDisplay() {
			// Fits a 4:3 area inside the picture box. For example, 800x450 gives width 600 and
			// height 450, and 400x600 gives width 400 and height 300.
			int pic_width = PictureGraph.Size.Width;
			int pic_height = PictureGraph.Size.Height;
			if (pic_width > pic_height * 4 / 3) {
				pic_width = pic_height * 4 / 3;
			} else {
				pic_height = pic_width * 3 / 4;
			}
			this.Cursor = Cursors.WaitCursor;
			PictureGraph.Image = TheGraph.Draw(pic_width, pic_height);
			this.Cursor = Cursors.Default;
		}

		// name functions
		private string NameFull(string n_first, string n_middle, string n_last) {
			// A single-letter first or middle name gets a period, and spaces go only between
			// non-empty parts, e.g. "J", "", "Doe" gives "J. Doe".
			string name_full = String.Empty;
			name_full += n_first;
			if (n_first.Length == 1) {
				name_full += ".";
			}
			if (n_middle.Length > 0) {
				if (name_full.Length > 0) {
					name_full += " ";
				}
				name_full += n_middle;
				if (n_middle.Length == 1) {
					name_full += ".";
				}
			}
			if (n_last.Length > 0) {
				if (name_full.Length > 0) {
					name_full += " ";
				}
				name_full += n_last;
			}
			return name_full;
		}

		/// <summary>
		/// Builds the first and middle part the same way as NameFull, then puts the last name in
		/// front with ", ". For example, "", "", "Doe" gives "Doe" and "Ann", "", "" gives "Ann".
		/// </summary>
		private string NameReverse(string n_first, string n_middle, string n_last) {
			string name_first_middle = String.Empty;
			name_first_middle += n_first;
			if (n_first.Length == 1) {
				name_first_middle += ".";
			}
			if (n_middle.Length > 0) {
				if (name_first_middle.Length > 0) {
					name_first_middle += " ";
				}
				name_first_middle += n_middle;
				if (n_middle.Length == 1) {
					name_first_middle += ".";
				}
			}
			string name_reverse = String.Empty;
			name_reverse += n_last;
			if (name_first_middle.Length > 0) {
				if (name_reverse.Length > 0) {
					name_reverse += ", ";
				}
				name_reverse += name_first_middle;
			}
			return name_reverse;
		}

		// screen functions
		private void ShowArrayDB() {
			// Ages below AgeStart copy the first modelled age, and ages from AgeStop to 99 copy
			// the last. This way the 0..99 comparison below sees only the values actually entered.
			int y;
			for (y = 0; y < AgeStart; ++y) {
				DBA[y] = DBA[AgeStart];
				DBO[y] = DBO[AgeStart];
			}
			for (y = AgeStop; y < 100; ++y) {
				DBA[y] = DBA[AgeStop - 1];
				DBO[y] = DBO[AgeStop - 1];
			}
			// In auto mode the first-age amount is shown read-only (blank when zero), with options
			// and the view button disabled.
			if (CheckAutoAmount.Checked) {
				decimal amount = DBA[AgeStart];
				if (amount == 0) {
					TextAmount.Text = String.Empty;
				} else {
					TextAmount.Text = TextForm.SetDollar(amount, 0);
				}
				TextAmount.Enabled = false;
				int option = DBO[AgeStart];
				if (option == OptionType.Basic) {
					RadioOptionBasic.Checked = true;
				} else {
					RadioOptionDeluxe.Checked = true;
				}
				RadioOptionBasic.Enabled = false;
				RadioOptionDeluxe.Enabled = false;
				PushAmountView.Enabled = false;
			} else {
				// In manual mode, any age that differs from age 0 in amount or option shows "(see
				// view)" and locks the summary fields; otherwise the single value is editable.
				bool change_flag = false;
				decimal first_amount = DBA[0];
				int first_option = DBO[0];
				for (y = 0; y < 100; ++y) {
					if (first_amount != DBA[y] || first_option != DBO[y]) {
						change_flag = true;
						break;
					}
				}
				if (change_flag) {
					TextAmount.Text = "(see view)";
					TextAmount.Enabled = false;
					RadioOptionBasic.Checked = false;
					RadioOptionDeluxe.Checked = false;
					RadioOptionBasic.Enabled = false;
					RadioOptionDeluxe.Enabled = false;
					PushAmountView.Enabled = true;
				} else {
					TextAmount.Text = TextForm.SetDollar(first_amount, 0);
					TextAmount.Enabled = true;
					if (first_option == OptionType.Basic) {
						RadioOptionBasic.Checked = true;
					} else {
						RadioOptionDeluxe.Checked = true;
					}
					RadioOptionBasic.Enabled = true;
					RadioOptionDeluxe.Enabled = true;
					PushAmountView.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Same padding and comparison as ShowArrayDB, for one array with two-decimal display.
		/// </summary>
		private void ShowArrayMP() {
			for (int y = 0; y < AgeStart; ++y) {
				MP[y] = MP[AgeStart];
			}
			for (int y = AgeStop; y < 100; ++y) {
				MP[y] = MP[AgeStop - 1];
			}
			bool change_flag = false;
			decimal first_amount = MP[0];
			for (int y = 0; y < 100; ++y) {
				if (first_amount != MP[y]) {
					change_flag = true;
					break;
				}
			}
			if (change_flag) {
				TextMP.Text = "(see view)";
				TextMP.Enabled = false;
			} else {
				TextMP.Text = TextForm.SetDollar(first_amount, 2);
				TextMP.Enabled = true;
			}
		}

		/// <summary>
		/// Same padding and summary logic, applied to MW.
		/// </summary>
		private void ShowArrayMW() {
			for (int y = 0; y < AgeStart; ++y) {
				MW[y] = MW[AgeStart];
			}
			for (int y = AgeStop; y < 100; ++y) {
				MW[y] = MW[AgeStop - 1];
			}
			bool change_flag = false;
			decimal first_amount = MW[0];
			for (int y = 0; y < 100; ++y) {
				if (first_amount != MW[y]) {
					change_flag = true;
					break;
				}
			}
			if (change_flag) {
				TextMW.Text = "(see view)";
				TextMW.Enabled = false;
			} else {
				TextMW.Text = TextForm.SetDollar(first_amount, 2);
				TextMW.Enabled = true;
			}
		}

		/// <summary>
		/// Same padding and summary logic, applied to ML.
		/// </summary>
		private void ShowArrayML() {
			for (int y = 0; y < AgeStart; ++y) {
				ML[y] = ML[AgeStart];
			}
			for (int y = AgeStop; y < 100; ++y) {
				ML[y] = ML[AgeStop - 1];
			}
			bool change_flag = false;
			decimal first_amount = ML[0];
			for (int y = 0; y < 100; ++y) {
				if (first_amount != ML[y]) {
					change_flag = true;
					break;
				}
			}
			if (change_flag) {
				TextML.Text = "(see view)";
				TextML.Enabled = false;
			} else {
				TextML.Text = TextForm.SetDollar(first_amount, 2);
				TextML.Enabled = true;
			}
		}
	}
}
