/*
 * Runs a modal product dialog built on ProdForm and moves its data in and out as tagged Packet
 * objects. DoForm does the setup: state lists, date limits, a layout for the chosen mode, and the
 * product profile, read from a service or from a local resource. It fills the form from stored or
 * caller-supplied packets and shows the dialog, showing it again with the other proxy mode each
 * time it returns Retry. On OK it copies the form's packets, canvas and graphs into the caller's
 * objects, and it always writes the proxy mode back to the init file. The Store methods save and
 * reload the product, person, input and print-option packets as one list through FileStore, naming
 * each file after the client's reversed name.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using Library;


namespace FormUL
{
	/// <summary>
	/// Universal Life Form
	/// </summary>
	public partial class FormUL : ProdForm
	{


		#region "Variables"
// Tabs/Pages
private System.Windows.Forms.TabPage PageAgent;
private System.Windows.Forms.TabPage PageClient;
private System.Windows.Forms.TabPage PageDescription;
private System.Windows.Forms.TabPage PageProduct;
private System.Windows.Forms.TabPage PageClass;
private System.Windows.Forms.TabPage PageCoverage;
private System.Windows.Forms.TabPage PageRider;
private System.Windows.Forms.TabPage PageOutlay;
private System.Windows.Forms.TabPage PageSummary;
private System.Windows.Forms.TabPage PageGraph;
private System.Windows.Forms.TabPage PagePreview;

// Menu/Tool Bar
private System.Windows.Forms.MainMenu MenuMain;
private System.Windows.Forms.MenuItem MainFile;
private System.Windows.Forms.MenuItem MainFileExit;

// Controls
private System.Windows.Forms.TextBox TextDescription;
private System.Windows.Forms.Label LabelDescription;
private System.Windows.Forms.ComboBox DropProduct;
private System.Windows.Forms.Label LabelProduct;
private CtrlLedger GridProduct;
private System.Windows.Forms.RadioButton RadioOptionDeluxe;
private System.Windows.Forms.RadioButton RadioOptionBasic;
private System.Windows.Forms.CheckBox CheckWP;
private System.Windows.Forms.CheckBox CheckCR;
private System.Windows.Forms.CheckBox CheckTR;
private System.Windows.Forms.Label LabelAIR;
private System.Windows.Forms.ListBox ListAIR;
private System.Windows.Forms.Button PushAIRAdd;
private System.Windows.Forms.Button PushAIREdit;
private System.Windows.Forms.Button PushAIRDelete;
private System.Windows.Forms.Label LabelMAP;
private System.Windows.Forms.Label LabelGuidelines;
private System.Windows.Forms.Label LabelMMP;
private System.Windows.Forms.Label LabelGSP;
private System.Windows.Forms.Label LabelGLP;
private System.Windows.Forms.Label LabelPay;
private System.Windows.Forms.Label LabelTMP;
private System.Windows.Forms.Label LabelTAP;
private System.Windows.Forms.TextBox Text1035;
private System.Windows.Forms.Label Label1035;
private System.Windows.Forms.TextBox TextLump;
private System.Windows.Forms.Label LabelLump;
private System.Windows.Forms.TextBox TextMP;
private System.Windows.Forms.Label LabelMP;
private System.Windows.Forms.TextBox TextMW;
private System.Windows.Forms.TextBox TextML;
private System.Windows.Forms.CheckBox CheckMAB;
private System.Windows.Forms.CheckBox CheckGH;
private System.Windows.Forms.CheckBox CheckMEC;
private System.Windows.Forms.Label LabelSummary;
private CtrlLedger GridSummary;
private System.Windows.Forms.GroupBox GroupGraph;
private System.Windows.Forms.RadioButton RadioGraphAccountValue;
private System.Windows.Forms.RadioButton RadioGraphDeathBenefit;
private System.Windows.Forms.RadioButton RadioGraphTotalPaid;
private System.Windows.Forms.RadioButton RadioGraphTotalIncome;
private System.Windows.Forms.Label LabelGraphText;
private System.Windows.Forms.Label LabelGraphHint;
private System.Windows.Forms.PictureBox PictureGraph;
private System.Windows.Forms.GroupBox GroupPrint;
private System.Windows.Forms.CheckBox CheckPrintCover;
private System.Windows.Forms.ComboBox DropPrinter;
private System.Windows.Forms.Label LabelPrinter;
private System.Windows.Forms.Button PushPrint;
private System.Windows.Forms.Label LabelProductSummary;
private System.Windows.Forms.TextBox TextAgentLicense;
private System.Windows.Forms.Label LabelAgentLicense;
private System.Windows.Forms.TextBox TextAgentPhone;
private System.Windows.Forms.Label LabelAgentPhone;
private System.Windows.Forms.Label LabelAgentState;
private System.Windows.Forms.TextBox TextAgentZip;
private System.Windows.Forms.Label LabelAgentZip;
private System.Windows.Forms.ComboBox DropAgentState;
private System.Windows.Forms.TextBox TextAgentCity;
private System.Windows.Forms.Label LabelAgentCity;
private System.Windows.Forms.TextBox TextAgentAddress;
private System.Windows.Forms.Label LabelAgentAddress;
private System.Windows.Forms.TextBox TextAgentAgency;
private System.Windows.Forms.Label LabelAgentAgency;
private System.Windows.Forms.TextBox TextAgentNameLast;
private System.Windows.Forms.TextBox TextAgentNameMiddle;
private System.Windows.Forms.TextBox TextAgentNameFirst;
private System.Windows.Forms.Label LabelAgentName;
private System.Windows.Forms.Label LabelAgentNameLast;
private System.Windows.Forms.Label LabelAgentNameMiddle;
private System.Windows.Forms.Label LabelAgentNameFirst;
private System.Windows.Forms.RadioButton RadioClientSexFemale;
private System.Windows.Forms.RadioButton RadioClientSexMale;
private System.Windows.Forms.Label LabelClientSex;
private System.Windows.Forms.TextBox TextClientAge;
private System.Windows.Forms.Label LabelClientAge;
private System.Windows.Forms.DateTimePicker DateClientDOB;
private System.Windows.Forms.Label LabelClientDOB;
private System.Windows.Forms.TextBox TextClientZip;
private System.Windows.Forms.Label LabelClientZip;
private System.Windows.Forms.ComboBox DropClientState;
private System.Windows.Forms.Label LabelClientState;
private System.Windows.Forms.TextBox TextClientCity;
private System.Windows.Forms.Label LabelClientCity;
private System.Windows.Forms.TextBox TextClientAddress;
private System.Windows.Forms.Label LabelClientAddress;
private System.Windows.Forms.TextBox TextClientNameLast;
private System.Windows.Forms.TextBox TextClientNameMiddle;
private System.Windows.Forms.TextBox TextClientNameFirst;
private System.Windows.Forms.Label LabelClientName;
private System.Windows.Forms.Label LabelClientNameLast;
private System.Windows.Forms.Label LabelClientNameMiddle;
private System.Windows.Forms.Label LabelClientNameFirst;
private System.Windows.Forms.Label LabelMAPValue;
private System.Windows.Forms.Label LabelMMPValue;
private System.Windows.Forms.Label LabelTMPValue;
private System.Windows.Forms.Label LabelTAPValue;
private System.Windows.Forms.Label LabelGSPValue;
private System.Windows.Forms.Label LabelGLPValue;
private System.Windows.Forms.Label LabelPayValue;
private System.Windows.Forms.Button PushCancel;
private System.Windows.Forms.Button PushOK;
private System.Windows.Forms.Label LabelBaseName;
private System.Windows.Forms.Label LabelBaseNameValue;
private System.Windows.Forms.Label LabelBaseAgeValue;
private System.Windows.Forms.Label LabelBaseAge;
private System.Windows.Forms.Label LabelBaseSexValue;
private System.Windows.Forms.Label LabelBaseSex;
private System.Windows.Forms.Label LabelBaseStateValue;
private System.Windows.Forms.Label LabelBaseState;
private System.Windows.Forms.CheckBox CheckClientDOB;
private System.Windows.Forms.TabControl TabBase;
private System.Windows.Forms.Label LabelBase;
private System.Windows.Forms.Label LabelML;
private System.Windows.Forms.Label LabelMW;
private CtrlPreview PreviewPrint;
private System.Windows.Forms.CheckBox CheckFlat;
private System.Windows.Forms.ComboBox DropTable;
private System.Windows.Forms.Label LabelTable;
private System.Windows.Forms.ComboBox DropClass;
private System.Windows.Forms.Label LabelClass;
private System.Windows.Forms.Button PushAmountView;
private System.Windows.Forms.TextBox TextAmount;
private System.Windows.Forms.Label LabelAmount;
private System.Windows.Forms.CheckBox CheckADB;
private System.Windows.Forms.Panel PanelFlat;
private System.Windows.Forms.Label LabelFlatAmount;
private System.Windows.Forms.TextBox TextFlatYears;
private System.Windows.Forms.Label LabelFlatYears;
private System.Windows.Forms.TextBox TextFlatAmount;
private System.Windows.Forms.Panel PanelWP;
private System.Windows.Forms.Panel PanelTR;
private System.Windows.Forms.Panel PanelADB;
private System.Windows.Forms.ComboBox DropWPExtra;
private System.Windows.Forms.Label LabelWPExtra;
private System.Windows.Forms.Panel PanelCR;
private System.Windows.Forms.TextBox TextTRYears;
private System.Windows.Forms.Label LabelTRYears;
private System.Windows.Forms.TextBox TextTRAmount;
private System.Windows.Forms.Label LabelTRAmount;
private System.Windows.Forms.TextBox TextCRAge;
private System.Windows.Forms.Label LabelCRAge;
private System.Windows.Forms.TextBox TextCRUnits;
private System.Windows.Forms.Label LabelCRUnits;
private System.Windows.Forms.ComboBox DropADBExtra;
private System.Windows.Forms.Label LabelADBExtra;
private System.Windows.Forms.TextBox TextADBAmount;
private System.Windows.Forms.Label LabelADBAmount;
private System.Windows.Forms.ComboBox DropModeLoan;
private System.Windows.Forms.ComboBox DropModeWithdrawal;
private System.Windows.Forms.ComboBox DropModePremium;
private System.Windows.Forms.Button PushOutlayFind;
private System.Windows.Forms.Button PushOutlayView;
private System.Windows.Forms.CheckBox CheckPrintLedger;
private System.Windows.Forms.CheckBox CheckPrintGraph;
private System.Windows.Forms.MenuItem MainView;
private System.Windows.Forms.MenuItem MainViewSize;
private System.Windows.Forms.MenuItem MainViewSizeSmallest;
private System.Windows.Forms.MenuItem MainViewSizeSmall;
private System.Windows.Forms.MenuItem MainViewSizeMedium;
private System.Windows.Forms.MenuItem MainViewSizeLarge;
private System.Windows.Forms.MenuItem MainViewSizeLargest;
private System.Windows.Forms.MenuItem MainFileNew;
private System.Windows.Forms.MenuItem MainFileLine0;
private System.Windows.Forms.MenuItem MainFileOpen;
private System.Windows.Forms.MenuItem MainFileLine1;
private System.Windows.Forms.MenuItem MainFileLine2;
private System.Windows.Forms.MenuItem MainFileSave;
private System.Windows.Forms.MenuItem MainFileSaveDefault;
private System.Windows.Forms.CheckBox CheckAutoAmount;
private System.Windows.Forms.MenuItem MainDemo;
private System.Windows.Forms.MenuItem MainDemoModule;
private System.Windows.Forms.MenuItem MainDemoModuleService;
private System.Windows.Forms.MenuItem MainDemoModuleInvoke;
private System.Windows.Forms.Button PushPDF;
private System.Windows.Forms.MenuItem MainFileUpdate;
private System.Windows.Forms.MenuItem MainFileLine3;
private System.Windows.Forms.MenuItem MainHelp;
private System.Windows.Forms.MenuItem MainHelpContents;
private System.Windows.Forms.MenuItem MainHelpAbout;
private System.Windows.Forms.MenuItem MainHelpLine0;

		// Platform
		private Sizer TheSizer;
		private decimal[] MP = new decimal[100];
		private decimal[] MW = new decimal[100];
		private decimal[] ML = new decimal[100];
		private decimal[] DBA = new decimal[100];
		private int[] DBO = new int[100];
		/// <summary>
		/// Full path of the init file, set by DoForm to RPath plus "FormUL.Init". DoForm loads it
		/// before reading any token and saves it back before returning.
		/// </summary>
		private string IName;
		/// <summary>
		/// Token store read from and written to IName; its ModuleMode token decides which proxy
		/// mode DoForm starts in.
		/// </summary>
		private InitFile Init;
		private ProdProfile Profile;
		private ProdFormMode Mode;

		// Data
		private Packet DataProduct;
		private Packet DataDescribe;
		private Packet DataPerson;
		private Packet DataIn;
		private Packet DataOut;
		private Packet DataGuide;
		private Packet DataFind;
		private Packet DataOptPrint;
		private Packet DataOptGraph;

		/// <summary>
		/// Emptied together with all the data packets in StoreReset.
		/// </summary>
		private ArrayList AIR;
		private Graph TheGraph;
		private Canvas TheCanvas;
		private MyAge TheAge;
		private MyState TheState;
		private MyStore TheStore;
		/// <summary>
		/// PullDataProduct copies these three values into the ProductIndex, ProductName and
		/// ProductApp keys of DataProduct.
		/// </summary>
		private string ProdIndex;
		private string ProdName;
		private string ProdApp;
		private int AgeStart;
		private int AgeStop;
		/// <summary>
		/// Starts as Local. DoForm overwrites it from the ModuleMode init token and flips it on
		/// every Retry result.
		/// </summary>
		private ProxyMode p_mode;
		private ProxySetup p_setup;
		private string OnlineHelp;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private bool ValidAuto;
		private bool ValidGuideline;
		private bool ValidValue;
		private bool ValidOutput;
		private bool ValidSummary;
		private bool ValidGraphMake;
		private bool ValidGraphShow;
		private bool ValidPreview;
		#endregion

		#region "Construction"
		/// <summary>
		/// Constructor
		/// </summary>
		public FormUL()
		{
			//
			// Required for Win Form Designer support
			//
			InitializeComponent();

			// Data Generic
			System.Diagnostics.FileVersionInfo FileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
			// FileVersion and Comments come from the version resource of the executing assembly's
			// file; VNum is replaced with "1" a few lines below.
			VNum = FileInfo.FileVersion;
			Comment = FileInfo.Comments;
			// CodeBase is a URI, and LocalPath turns it into a file path. The substring keeps
			// everything up to and including the last backslash, so a path such as
			// C:\App\FormUL.dll becomes C:\App\, and every later path is built by appending to it.
			RPath = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;
			RPath = RPath.Substring(0,RPath.LastIndexOf('\\')+1);
			VNum = "1";



			TheSizer = new Sizer(this);

			// Object
			Init = new InitFile();
			Profile = new ProdProfile();

			// Each packet gets a Tag. StoreArrayIn matches these tags, trimmed and upper-cased, to
			// route loaded packets back to the right field.
			DataProduct = new Packet();
			DataProduct.Tag = "Product";
			DataDescribe = new Packet();
			DataDescribe.Tag = "Describe";
			DataPerson = new Packet();
			DataPerson.Tag = "Person";
			DataIn = new Packet();
			DataIn.Tag = "In";
			DataOut = new Packet();
			DataOut.Tag = "Out";
			DataGuide = new Packet();
			DataGuide.Tag = "Guide";
			DataFind = new Packet();
			DataFind.Tag = "Find";
			DataOptPrint = new Packet();
			DataOptPrint.Tag = "OptPrint";
			DataOptGraph = new Packet();
			DataOptGraph.Tag = "OptGraph";

			AIR = new ArrayList();
			TheGraph = new Graph();
			TheCanvas = new Library.Canvas();
			// A null printer list disables the printer choice and both the print and PDF buttons.
			// Otherwise each printer name is added to DropPrinter in the order returned.
			string[] PrinterNames = TheCanvas.Printers;
			if (PrinterNames == null)
			{
				DropPrinter.Enabled = false;
				PushPrint.Enabled = false;
				PushPDF.Enabled = false;
			}
			else
			{
				for (int j=0; j<PrinterNames.Length; j++) DropPrinter.Items.Add(PrinterNames[j]);
			}
			TheAge = new MyAge();
			TheState = new MyState();
			TheStore = new MyStore();

			// Call
			p_mode = ProxyMode.Local;
			p_setup = null;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not when called from the
			// finalizer; the base class always gets the call.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region "Interface"
		/// <summary>
		/// Do Form.
		/// </summary>
		public override System.Windows.Forms.DialogResult DoForm(ProdFormMode the_mode, Packet data_product, Packet data_describe, Packet data_person, Packet data_in, Packet data_out, Packet data_optprint, Canvas my_canvas, ArrayList my_graphs, ProxyMode proxy_mode, ProxySetup proxy_setup, StateList the_states)
		{
			// Init ------------
			IName = RPath+"FormUL.Init";
			// The init file must be loaded before the ModuleMode token is read further down.
			Init.FileLoad(IName);

			// States ------------
			TheState.Default = the_states.Default;
			// The default state is kept in TheState, and both state drop-downs get the same list
			// from the caller.
			the_states.DropFill(DropAgentState);
			the_states.DropFill(DropClientState);

			// Date ------------
			DateClientDOB.MinDate = new System.DateTime(1900,1,1);
			// Date of birth is limited to 1900-01-01 through today and starts at today.
			DateClientDOB.MaxDate = System.DateTime.Today;
			DateClientDOB.Value = System.DateTime.Today;

			// Mode ------------
			Mode = the_mode;
			switch (Mode)
			{
				case ProdFormMode.Create:
				case ProdFormMode.Edit:
					// Create and Edit take the icon of the currently active form, drop the
					// description page and the OK/Cancel buttons, and stretch the tabs to the
					// client area less 4 pixels on every side.
					Icon = System.Windows.Forms.Form.ActiveForm.Icon;
					TabBase.TabPages.Remove(PageDescription);
					Controls.Remove(PushOK);
					Controls.Remove(PushCancel);
					AcceptButton = null;
					CancelButton = null;
					Rectangle FormRect = ClientRectangle;
					FormRect.Inflate(-4,-4);
					TabBase.Bounds = FormRect;
					break;
				// View mode hides the window buttons and taskbar entry, removes the File and Demo
				// menus, and removes the agent and client pages.
				case ProdFormMode.View:
					ShowInTaskbar = false;
					MinimizeBox = false;
					MaximizeBox = false;
					ControlBox = false;
					Menu.MenuItems.Remove(MainFile);
					Menu.MenuItems.Remove(MainDemo);
					TabBase.TabPages.Remove(PageAgent);
					TabBase.TabPages.Remove(PageClient);
					break;
			}

			// Sizer ------------
			TheSizer.Reset();

			// Store ------------
			TheStore.FileDir = RPath+"Storage"+Path.DirectorySeparatorChar;
			TheStore.FilePrefix = string.Empty;
			TheStore.FileName = string.Empty;

			// Proxy ------------
			p_mode = proxy_mode;
			p_setup = proxy_setup;
			// The ModuleMode token decides the starting mode: a value equal to Local picks Local,
			// and any other value picks Service. This replaces the proxy_mode argument just
			// assigned, and the two menu checks are set to match.
			if (Init.GetInt32("ModuleMode") == (int)ProxyMode.Local)
			{
				p_mode = ProxyMode.Local;
				MainDemoModuleInvoke.Checked = true;
				MainDemoModuleService.Checked = false;
			}
			else
			{
				p_mode = ProxyMode.Service;
				MainDemoModuleInvoke.Checked = false;
				MainDemoModuleService.Checked = true;
			}

			// Internet ------------
			OnlineHelp = Path.Combine(Path.Combine(RPath,"Help"),"Help_UL.html");

			// Dialog ------------
			Form SplashForm = System.Windows.Forms.Form.ActiveForm;
			if (SplashForm.Tag is string && string.Compare(((string)SplashForm.Tag),"Splash",true) == 0) SplashForm.Visible = false;

			DialogResult DesignResult;
			// Each pass reloads the profile, refills the form for the current mode and shows the
			// dialog; only a non-Retry result leaves the loop.
			while (true)
			{
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				try
				{
					// Service mode fetches the profile through the proxy setup. Local mode parses
					// profile markup, with root element "Profile", from a resource file under
					// RPath.
					if (p_mode == ProxyMode.Service)
					{
						Profile.LoadService(SplashForm,p_setup,"SSL","SSL");
					}
					else
					{
						ResLoad MyFile = new ResLoad();
						Profile.MarkupIn(MyFile.LoadString(RPath+"DRASALOR.NETRes|_DRASALOR.xml"),"Profile");
					}
				}
				catch (System.Exception e)
				{
					// Any load failure ends DoForm with a new exception carrying the inner
					// message, before the dialog is shown.
					throw new System.Exception("Cannot load products {"+e.Message+"}");
				}
				this.Cursor = Cursors.Default;

				switch (Mode)
				{
					case ProdFormMode.Create:
						StoreNew();
						break;
					// Edit prepares the store first and then starts from the default template, the
					// same as Create.
					case ProdFormMode.Edit:
						TheStore.Create();
						StoreNew();
						break;
					// View copies the caller's packets into the form's own, resetting each first
					// so no keys are left over. It then fills the controls in this order:
					// description, person, product lookup, inputs, print options.
					case ProdFormMode.View:
						DataProduct.Reset();
						DataProduct.Import(data_product);
						DataDescribe.Reset();
						DataDescribe.Import(data_describe);
						DataPerson.Reset();
						DataPerson.Import(data_person);
						DataIn.Reset();
						DataIn.Import(data_in);
						DataOptPrint.Reset();
						DataOptPrint.Import(data_optprint);
						TabBase.SelectedTab = PageDescription;
						NoAuto();
						TextDescription.Text = DataDescribe.GetString("Description");
						PushDataPerson();
						FindProduct(DataProduct.GetString("ProductIndex"));
						PushDataIn();
						PushDataOptPrint();
						break;
				}

				// Shown modally with the active form as owner; the result drives the rest of
				// DoForm.
				DesignResult = base.ShowDialog(SplashForm);

				// On Retry the proxy mode flips, and the next pass reloads the profile in the
				// other mode and shows the dialog again.
				if (DesignResult != DialogResult.Retry)
				{
					break;
				}
				if (p_mode == ProxyMode.Service)
				{
					p_mode = ProxyMode.Local;
					MainDemoModuleInvoke.Checked = true;
					MainDemoModuleService.Checked = false;
				}
				else
				{
					p_mode = ProxyMode.Service;
					MainDemoModuleInvoke.Checked = false;
					MainDemoModuleService.Checked = true;
				}

			}

			// Ignore runs the application updater and is then reported to the caller as Cancel, so
			// none of the caller's data is touched.
			if (DesignResult == DialogResult.Ignore)
			{
				Library.AppUpdate.Invoke(SplashForm,proxy_setup,"SSL","SSL","SSL_Demo_UL",RPath);
				DesignResult = DialogResult.Cancel;
			}

			// Only OK copies results out. Each caller packet is reset and then imported from the
			// form's copy, so keys the form dropped are removed there as well.
			if (DesignResult == DialogResult.OK)
			{
				data_product.Reset();
				data_product.Import(DataProduct);
				data_describe.Reset();
				data_describe.Import(DataDescribe);
				data_person.Reset();
				data_person.Import(DataPerson);
				data_in.Reset();
				data_in.Import(DataIn);
				data_out.Reset();
				data_out.Import(DataOut);
				data_optprint.Reset();
				data_optprint.Import(DataOptPrint);
				// The caller's canvas is reset to an empty name and then takes the contents of
				// this form's canvas.
				my_canvas.Reset(string.Empty);
				my_canvas.Import(TheCanvas);
				my_graphs.Clear();
				string[] GraphArray = new string[0];
				// GraphList is a comma-separated list. An empty string gives no graphs, and "A,B"
				// gives two new Graph objects, each filled by GraphInvoke with its name.
				if (DataOut.GetString("GraphList").Length > 0) GraphArray = DataOut.GetString("GraphList").Split(new char[] {','});
				for (int g=0; g<GraphArray.Length; g++)
				{
					Graph GraphObject = new Graph();
					GraphInvoke(GraphArray[g],GraphObject);
					my_graphs.Add(GraphObject);
				}
			}

			// The mode in force when the dialog closed, including after any Retry flips, is saved
			// for the next DoForm.
			if (p_mode == ProxyMode.Service)
			{
				Init.TokenSet("ModuleMode",(int)ProxyMode.Service);
			}
			else
			{
				Init.TokenSet("ModuleMode",(int)ProxyMode.Local);
			}

			Init.FileSave(IName);
			return DesignResult;
		}
		#endregion

		#region "Store"
		/// <summary>
		/// Store (Save Changes)
		/// </summary>
		private bool StoreResolve()
		{
			// Returns true if the user declines to save or the save succeeds. It returns false if
			// DoValue fails or StoreSave rejects an empty client name, so a caller can cancel the
			// pending action.
			bool Result = true;
			if (System.Windows.Forms.MessageBox.Show("Save changes?",this.Text,MessageBoxButtons.YesNo,MessageBoxIcon.Question) == DialogResult.Yes)
			{
				if (DoValue())
				{
					Result = StoreSave();
				}
				else
				{
					Result = false;
				}
			}
			return Result;
		}

		/// <summary>
		/// Store (Reset)
		/// </summary>
		private void StoreReset()
		{
			// Every data packet and the AIR list are cleared, so nothing from the previous case
			// survives a load.
			DataProduct.Reset();
			DataDescribe.Reset();
			DataPerson.Reset();
			DataIn.Reset();
			DataOut.Reset();
			DataGuide.Reset();
			DataOptPrint.Reset();
			DataOptGraph.Reset();
			AIR.Clear();
		}


		/// <summary>
		/// Store (New)
		/// </summary>
		private void StoreNew()
		{
			// Starts from the default template that StoreSaveDefault writes to RPath\Storage. Any
			// load error is ignored and leaves an empty list, so the form is then filled from
			// reset packets.
			StoreReset();
			ArrayList ArrayVar = new ArrayList();
			try
			{
				ArrayVar = FileStore.Load(RPath,string.Empty,"Storage");
			}
			catch
			{
			}
			// The client page is selected before the controls are filled.
			TabBase.SelectedTab = PageClient;
			StoreArrayIn(ArrayVar);
		}

		/// <summary>
		/// Store (Load)
		/// </summary>
		private void StoreLoad()
		{
			// An empty selection means nothing was picked, and the current case is left as it is.
			string Selection = FileStore.Select(this,TheStore.FileDir,TheStore.FilePrefix);
			if (Selection.Length > 0)
			{
				StoreReset();
				ArrayList ArrayVar = new ArrayList();
				try
				{
					TheStore.FileName = Selection;
					ArrayVar = FileStore.Load(TheStore.FileDir,TheStore.FilePrefix,TheStore.FileName);
				}
				catch (System.Exception StoreError)
				{
					// A failed load shows a warning but still goes on, so the form is refilled
					// from the packets reset above, plus anything loaded before the failure.
					MessageBox.Show(StoreError.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				}
				TabBase.SelectedTab = PageClient;
				StoreArrayIn(ArrayVar);
			}
		}

		/// <summary>
		/// Store (Save)
		/// </summary>
		private bool StoreSave()
		{
			// The file name is built from ClientNameReverse by dropping a fixed set of punctuation
			// characters. Commas, hyphens and digits are kept, and so is any other character not
			// listed, including letters and spaces.
			bool Result = true;
			TheStore.FileName = string.Empty;

			string Buffer = DataPerson.GetString("ClientNameReverse");
			for (int i=0; i<Buffer.Length; i++)
			{
				char Letter = Buffer[i];
				// Example: "O'Brien, Pat" loses the apostrophe and becomes "OBrien, Pat".
				switch (Letter)
				{
					case ('!'):
						break;
					case ('"'):
						break;
					case ('#'):
						break;
					case ('$'):
						break;
					case ('%'):
						break;
					case ('&'):
						break;
					case ('\''):
						break;
					case ('('):
						break;
					case (')'):
						break;
					case ('*'):
						break;
					case ('+'):
						break;
					case (','):
						TheStore.FileName = TheStore.FileName+Letter;
						break;
					case ('-'):
						TheStore.FileName = TheStore.FileName+Letter;
						break;
					case ('.'):
						break;
					case ('/'):
						break;
					case ('0'):
						TheStore.FileName = TheStore.FileName+Letter;
						break;
					case ('1'):
						TheStore.FileName = TheStore.FileName+Letter;
						break;
					case ('2'):
						TheStore.FileName = TheStore.FileName+Letter;
						break;
					case ('3'):
						TheStore.FileName = TheStore.FileName+Letter;
						break;
					case ('4'):
						TheStore.FileName = TheStore.FileName+Letter;
						break;
					case ('5'):
						TheStore.FileName = TheStore.FileName+Letter;
						break;
					case ('6'):
						TheStore.FileName = TheStore.FileName+Letter;
						break;
					case ('7'):
						TheStore.FileName = TheStore.FileName+Letter;
						break;
					case ('8'):
						TheStore.FileName = TheStore.FileName+Letter;
						break;
					case ('9'):
						TheStore.FileName = TheStore.FileName+Letter;
						break;
					case (':'):
						break;
					case (';'):
						break;
					case ('<'):
						break;
					case ('='):
						break;
					case ('>'):
						break;
					case ('?'):
						break;
					case ('@'):
						break;
					case ('['):
						break;
					case ('\\'):
						break;
					case (']'):
						break;
					case ('^'):
						break;
					case ('_'):
						break;
					case ('{'):
						break;
					case ('|'):
						break;
					case ('}'):
						break;
					case ('~'):
						break;
					// Letters, spaces and every character not listed above reach this branch and
					// are kept.
					default:
						TheStore.FileName = TheStore.FileName+Letter;
						break;
				}
			}
			// Leading and trailing spaces are trimmed, so a name made only of dropped characters
			// and spaces ends up empty.
			TheStore.FileName = TheStore.FileName.Trim();

			// An empty name blocks the save: focus goes to the first-name box and the method
			// returns false.
			if (TheStore.FileName.Length == 0)
			{
				TabBase.SelectedTab = PageClient;
				TextClientNameFirst.Focus();
				MessageBox.Show("Enter the client name","Error",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				Result = false;
			}
			else
			{
				// Writes the four packets from StoreArrayOut into the store folder under the
				// derived name.
				FileStore.Save(TheStore.FileDir,TheStore.FilePrefix,TheStore.FileName,StoreArrayOut());
			}
			return Result;
		}

		/// <summary>
		/// Store (Save Default)
		/// </summary>
		private void StoreSaveDefault()
		{
			// The person packet is copied aside so that the client's name keys can be blanked for
			// the template. The template then holds everything except who the client is.
			Packet ClientSave = new Packet();
			ClientSave.Import(DataPerson);
			DataPerson["ClientNameFirst"] = string.Empty;
			DataPerson["ClientNameMiddle"] = string.Empty;
			DataPerson["ClientNameLast"] = string.Empty;
			DataPerson["ClientName"] = string.Empty;
			DataPerson["ClientNameReverse"] = string.Empty;
			// This is the default file that StoreNew reads, at RPath with the name "Storage".
			FileStore.Save(RPath,string.Empty,"Storage",StoreArrayOut());
			// The saved copy is put back so the open case keeps its client name.
			DataPerson.Reset();
			DataPerson.Import(ClientSave);
		}

		/// <summary>
		/// Store (ArrayIn).
		/// </summary>
		/// <param name="data">Array.</param>
		private void StoreArrayIn(ArrayList data)
		{
			// Each item must be a Packet with a Tag, or an exception names its index. Tags are
			// matched trimmed and without case, and unknown tags are skipped.
			for (int i=0; i<data.Count; i++)
			{
				if (data[i] is Packet)
				{
					Packet PacketVar = (Packet)data[i];
					if (PacketVar.Tag == null) throw new System.Exception("Item "+i.ToString()+" does not have a name");
					switch (PacketVar.Tag.ToString().Trim().ToUpper())
					{
						case ("PRODUCT"):
							// The stored packet is rewritten as markup wrapped in a Packet root,
							// then parsed into the form's own packet, so the form keeps its own
							// Packet object.
							DataProduct.MarkupIn("<Packet>\r\n"+PacketVar.MarkupOut(false)+"</Packet>\r\n","Packet");
							break;
						case ("PERSON"):
							DataPerson.MarkupIn("<Packet>\r\n"+PacketVar.MarkupOut(false)+"</Packet>\r\n","Packet");
							break;
						case ("IN"):
							DataIn.MarkupIn("<Packet>\r\n"+PacketVar.MarkupOut(false)+"</Packet>\r\n","Packet");
							break;
						case ("OPTPRINT"):
							DataOptPrint.MarkupIn("<Packet>\r\n"+PacketVar.MarkupOut(false)+"</Packet>\r\n","Packet");
							break;
					}
				}
				else
				{
					throw new System.Exception("Item "+i.ToString()+" is not a Library.Packet");
				}
			}
			// After loading, the controls are filled in the same order View mode uses in DoForm.
			NoAuto();
			PushDataPerson();
			FindProduct(DataProduct.GetString("ProductIndex"));
			PushDataIn();
			PushDataOptPrint();
		}

		/// <summary>
		/// Store (ArrayOut).
		/// </summary>
		/// <returns>Array.</returns>
		private ArrayList StoreArrayOut()
		{
			// Only product, person, input and print-option packets are saved, in that order, and
			// the list holds the form's own packet objects. Describe, Out, Guide and OptGraph are
			// never written.
			ArrayList ReturnValue = new ArrayList();
			ReturnValue.Add(DataProduct);
			ReturnValue.Add(DataPerson);
			ReturnValue.Add(DataIn);
			ReturnValue.Add(DataOptPrint);
			return ReturnValue;
		}

		/// <summary>
		/// Store Pull (Data Product).
		/// </summary>
		private void PullDataProduct()
		{
			// Rebuilds DataProduct from the three product fields; the reset drops any other keys.
			DataProduct.Reset();
			DataProduct["ProductIndex"] = ProdIndex;
			DataProduct["ProductName"] = ProdName;
			DataProduct["ProductApp"] = ProdApp;
		}

		/// <summary>
		/// Store Pull (Data Describe).
		/// </summary>
		private void PullDataDescribe()
		{
			// The description packet is rebuilt with only the trimmed description text.
			DataDescribe.Reset();
			DataDescribe["Description"] = TextDescription.Text.Trim();
		}
		#endregion
	}
}
