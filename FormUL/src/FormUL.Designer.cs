using System;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Forms;
using Library;

namespace FormUL {
public partial class FormUL : ProdForm  {

	/// <summary>
	/// Builds every tab, panel and menu; layout suspended until all children are added.
	/// </summary>
	private void InitializeComponent() {
		TabBase = new System.Windows.Forms.TabControl();
		this.PageAgent = new System.Windows.Forms.TabPage();
		this.TextAgentLicense = new System.Windows.Forms.TextBox();
		this.LabelAgentLicense = new System.Windows.Forms.Label();
		this.TextAgentPhone = new System.Windows.Forms.TextBox();
		this.LabelAgentPhone = new System.Windows.Forms.Label();
		this.LabelAgentState = new System.Windows.Forms.Label();
		this.TextAgentZip = new System.Windows.Forms.TextBox();
		this.LabelAgentZip = new System.Windows.Forms.Label();
		this.DropAgentState = new System.Windows.Forms.ComboBox();
		this.TextAgentCity = new System.Windows.Forms.TextBox();
		this.LabelAgentCity = new System.Windows.Forms.Label();
		this.TextAgentAddress = new System.Windows.Forms.TextBox();
		this.LabelAgentAddress = new System.Windows.Forms.Label();
		this.TextAgentAgency = new System.Windows.Forms.TextBox();
		this.LabelAgentAgency = new System.Windows.Forms.Label();
		this.TextAgentNameLast = new System.Windows.Forms.TextBox();
		this.TextAgentNameMiddle = new System.Windows.Forms.TextBox();
		this.TextAgentNameFirst = new System.Windows.Forms.TextBox();
		this.LabelAgentName = new System.Windows.Forms.Label();
		this.LabelAgentNameLast = new System.Windows.Forms.Label();
		this.LabelAgentNameMiddle = new System.Windows.Forms.Label();
		this.LabelAgentNameFirst = new System.Windows.Forms.Label();
		this.PageClient = new System.Windows.Forms.TabPage();
		this.RadioClientSexFemale = new System.Windows.Forms.RadioButton();
		this.RadioClientSexMale = new System.Windows.Forms.RadioButton();
		this.LabelClientSex = new System.Windows.Forms.Label();
		this.TextClientAge = new System.Windows.Forms.TextBox();
		this.LabelClientAge = new System.Windows.Forms.Label();
		this.CheckClientDOB = new System.Windows.Forms.CheckBox();
		this.DateClientDOB = new System.Windows.Forms.DateTimePicker();
		this.LabelClientDOB = new System.Windows.Forms.Label();
		this.TextClientZip = new System.Windows.Forms.TextBox();
		this.LabelClientZip = new System.Windows.Forms.Label();
		this.DropClientState = new System.Windows.Forms.ComboBox();
		this.LabelClientState = new System.Windows.Forms.Label();
		this.TextClientCity = new System.Windows.Forms.TextBox();
		this.LabelClientCity = new System.Windows.Forms.Label();
		this.TextClientAddress = new System.Windows.Forms.TextBox();
		this.LabelClientAddress = new System.Windows.Forms.Label();
		this.TextClientNameLast = new System.Windows.Forms.TextBox();
		this.TextClientNameMiddle = new System.Windows.Forms.TextBox();
		this.TextClientNameFirst = new System.Windows.Forms.TextBox();
		this.LabelClientName = new System.Windows.Forms.Label();
		this.LabelClientNameLast = new System.Windows.Forms.Label();
		this.LabelClientNameMiddle = new System.Windows.Forms.Label();
		this.LabelClientNameFirst = new System.Windows.Forms.Label();
		this.PageDescription = new System.Windows.Forms.TabPage();
		this.LabelBase = new System.Windows.Forms.Label();
		this.LabelBaseStateValue = new System.Windows.Forms.Label();
		this.LabelBaseState = new System.Windows.Forms.Label();
		this.LabelBaseSexValue = new System.Windows.Forms.Label();
		this.LabelBaseSex = new System.Windows.Forms.Label();
		this.LabelBaseAgeValue = new System.Windows.Forms.Label();
		this.LabelBaseAge = new System.Windows.Forms.Label();
		this.LabelBaseNameValue = new System.Windows.Forms.Label();
		this.LabelBaseName = new System.Windows.Forms.Label();
		this.TextDescription = new System.Windows.Forms.TextBox();
		this.LabelDescription = new System.Windows.Forms.Label();
		this.PageProduct = new System.Windows.Forms.TabPage();
		this.LabelProductSummary = new System.Windows.Forms.Label();
		this.GridProduct = new Library.CtrlLedger();
		this.DropProduct = new System.Windows.Forms.ComboBox();
		this.LabelProduct = new System.Windows.Forms.Label();
		this.PageClass = new System.Windows.Forms.TabPage();
		this.PanelFlat = new System.Windows.Forms.Panel();
		this.LabelFlatAmount = new System.Windows.Forms.Label();
		this.TextFlatYears = new System.Windows.Forms.TextBox();
		this.LabelFlatYears = new System.Windows.Forms.Label();
		this.TextFlatAmount = new System.Windows.Forms.TextBox();
		this.CheckFlat = new System.Windows.Forms.CheckBox();
		this.DropTable = new System.Windows.Forms.ComboBox();
		this.LabelTable = new System.Windows.Forms.Label();
		this.DropClass = new System.Windows.Forms.ComboBox();
		this.LabelClass = new System.Windows.Forms.Label();
		this.PageCoverage = new System.Windows.Forms.TabPage();
		this.CheckAutoAmount = new System.Windows.Forms.CheckBox();
		this.CheckGH = new System.Windows.Forms.CheckBox();
		this.CheckMAB = new System.Windows.Forms.CheckBox();
		this.PushAmountView = new System.Windows.Forms.Button();
		this.RadioOptionDeluxe = new System.Windows.Forms.RadioButton();
		this.RadioOptionBasic = new System.Windows.Forms.RadioButton();
		this.TextAmount = new System.Windows.Forms.TextBox();
		this.LabelAmount = new System.Windows.Forms.Label();
		this.PageRider = new System.Windows.Forms.TabPage();
		this.PanelCR = new System.Windows.Forms.Panel();
		this.TextCRAge = new System.Windows.Forms.TextBox();
		this.LabelCRAge = new System.Windows.Forms.Label();
		this.TextCRUnits = new System.Windows.Forms.TextBox();
		this.LabelCRUnits = new System.Windows.Forms.Label();
		this.PanelADB = new System.Windows.Forms.Panel();
		this.DropADBExtra = new System.Windows.Forms.ComboBox();
		this.LabelADBExtra = new System.Windows.Forms.Label();
		this.TextADBAmount = new System.Windows.Forms.TextBox();
		this.LabelADBAmount = new System.Windows.Forms.Label();
		this.PanelWP = new System.Windows.Forms.Panel();
		this.DropWPExtra = new System.Windows.Forms.ComboBox();
		this.LabelWPExtra = new System.Windows.Forms.Label();
		this.PushAIRDelete = new System.Windows.Forms.Button();
		this.PushAIREdit = new System.Windows.Forms.Button();
		this.PushAIRAdd = new System.Windows.Forms.Button();
		this.ListAIR = new System.Windows.Forms.ListBox();
		this.LabelAIR = new System.Windows.Forms.Label();
		this.CheckTR = new System.Windows.Forms.CheckBox();
		this.CheckCR = new System.Windows.Forms.CheckBox();
		this.CheckADB = new System.Windows.Forms.CheckBox();
		this.CheckWP = new System.Windows.Forms.CheckBox();
		this.PanelTR = new System.Windows.Forms.Panel();
		this.TextTRYears = new System.Windows.Forms.TextBox();
		this.LabelTRYears = new System.Windows.Forms.Label();
		this.TextTRAmount = new System.Windows.Forms.TextBox();
		this.LabelTRAmount = new System.Windows.Forms.Label();
		this.PageOutlay = new System.Windows.Forms.TabPage();
		this.LabelPayValue = new System.Windows.Forms.Label();
		this.LabelGLPValue = new System.Windows.Forms.Label();
		this.LabelGSPValue = new System.Windows.Forms.Label();
		this.LabelTMPValue = new System.Windows.Forms.Label();
		this.LabelTAPValue = new System.Windows.Forms.Label();
		this.LabelMMPValue = new System.Windows.Forms.Label();
		this.LabelMAPValue = new System.Windows.Forms.Label();
		this.CheckMEC = new System.Windows.Forms.CheckBox();
		this.DropModeLoan = new System.Windows.Forms.ComboBox();
		this.DropModeWithdrawal = new System.Windows.Forms.ComboBox();
		this.DropModePremium = new System.Windows.Forms.ComboBox();
		this.TextML = new System.Windows.Forms.TextBox();
		this.LabelML = new System.Windows.Forms.Label();
		this.TextMW = new System.Windows.Forms.TextBox();
		this.LabelMW = new System.Windows.Forms.Label();
		this.PushOutlayFind = new System.Windows.Forms.Button();
		this.TextMP = new System.Windows.Forms.TextBox();
		this.LabelMP = new System.Windows.Forms.Label();
		this.TextLump = new System.Windows.Forms.TextBox();
		this.LabelLump = new System.Windows.Forms.Label();
		this.PushOutlayView = new System.Windows.Forms.Button();
		this.Text1035 = new System.Windows.Forms.TextBox();
		this.Label1035 = new System.Windows.Forms.Label();
		this.LabelTMP = new System.Windows.Forms.Label();
		this.LabelTAP = new System.Windows.Forms.Label();
		this.LabelPay = new System.Windows.Forms.Label();
		this.LabelGLP = new System.Windows.Forms.Label();
		this.LabelGSP = new System.Windows.Forms.Label();
		this.LabelMMP = new System.Windows.Forms.Label();
		this.LabelGuidelines = new System.Windows.Forms.Label();
		this.LabelMAP = new System.Windows.Forms.Label();
		this.PageSummary = new System.Windows.Forms.TabPage();
		this.GridSummary = new Library.CtrlLedger();
		this.LabelSummary = new System.Windows.Forms.Label();
		this.PageGraph = new System.Windows.Forms.TabPage();
		this.PictureGraph = new System.Windows.Forms.PictureBox();
		this.LabelGraphHint = new System.Windows.Forms.Label();
		this.LabelGraphText = new System.Windows.Forms.Label();
		this.GroupGraph = new System.Windows.Forms.GroupBox();
		this.RadioGraphTotalIncome = new System.Windows.Forms.RadioButton();
		this.RadioGraphTotalPaid = new System.Windows.Forms.RadioButton();
		this.RadioGraphDeathBenefit = new System.Windows.Forms.RadioButton();
		this.RadioGraphAccountValue = new System.Windows.Forms.RadioButton();
		this.PagePreview = new System.Windows.Forms.TabPage();
		this.PushPDF = new System.Windows.Forms.Button();
		this.PreviewPrint = new Library.CtrlPreview();
		this.PushPrint = new System.Windows.Forms.Button();
		this.LabelPrinter = new System.Windows.Forms.Label();
		this.DropPrinter = new System.Windows.Forms.ComboBox();
		this.GroupPrint = new System.Windows.Forms.GroupBox();
		this.CheckPrintGraph = new System.Windows.Forms.CheckBox();
		this.CheckPrintLedger = new System.Windows.Forms.CheckBox();
		this.CheckPrintCover = new System.Windows.Forms.CheckBox();
		this.MenuMain = new System.Windows.Forms.MainMenu();
		this.MainFile = new System.Windows.Forms.MenuItem();
		this.MainFileNew = new System.Windows.Forms.MenuItem();
		this.MainFileLine0 = new System.Windows.Forms.MenuItem();
		this.MainFileOpen = new System.Windows.Forms.MenuItem();
		this.MainFileLine1 = new System.Windows.Forms.MenuItem();
		this.MainFileSave = new System.Windows.Forms.MenuItem();
		this.MainFileSaveDefault = new System.Windows.Forms.MenuItem();
		this.MainFileLine2 = new System.Windows.Forms.MenuItem();
		this.MainFileUpdate = new System.Windows.Forms.MenuItem();
		this.MainFileLine3 = new System.Windows.Forms.MenuItem();
		this.MainFileExit = new System.Windows.Forms.MenuItem();
		this.MainView = new System.Windows.Forms.MenuItem();
		this.MainViewSize = new System.Windows.Forms.MenuItem();
		this.MainViewSizeSmallest = new System.Windows.Forms.MenuItem();
		this.MainViewSizeSmall = new System.Windows.Forms.MenuItem();
		this.MainViewSizeMedium = new System.Windows.Forms.MenuItem();
		this.MainViewSizeLarge = new System.Windows.Forms.MenuItem();
		this.MainViewSizeLargest = new System.Windows.Forms.MenuItem();
		this.MainDemo = new System.Windows.Forms.MenuItem();
		this.MainDemoModule = new System.Windows.Forms.MenuItem();
		this.MainDemoModuleInvoke = new System.Windows.Forms.MenuItem();
		this.MainDemoModuleService = new System.Windows.Forms.MenuItem();
		this.MainHelp = new System.Windows.Forms.MenuItem();
		this.MainHelpContents = new System.Windows.Forms.MenuItem();
		this.MainHelpLine0 = new System.Windows.Forms.MenuItem();
		this.MainHelpAbout = new System.Windows.Forms.MenuItem();
		this.PushCancel = new System.Windows.Forms.Button();
		this.PushOK = new System.Windows.Forms.Button();
		this.TabBase.SuspendLayout();
		this.PageAgent.SuspendLayout();
		this.PageClient.SuspendLayout();
		this.PageDescription.SuspendLayout();
		this.PageProduct.SuspendLayout();
		this.PageClass.SuspendLayout();
		this.PanelFlat.SuspendLayout();
		this.PageCoverage.SuspendLayout();
		this.PageRider.SuspendLayout();
		this.PanelCR.SuspendLayout();
		this.PanelADB.SuspendLayout();
		this.PanelWP.SuspendLayout();
		this.PanelTR.SuspendLayout();
		this.PageOutlay.SuspendLayout();
		this.PageSummary.SuspendLayout();
		this.PageGraph.SuspendLayout();
		this.GroupGraph.SuspendLayout();
		this.PagePreview.SuspendLayout();
		this.GroupPrint.SuspendLayout();
		this.SuspendLayout();

		this.TabBase.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.TabBase.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.PageAgent,
			this.PageClient,
			this.PageDescription,
			this.PageProduct,
			this.PageClass,
			this.PageCoverage,
			this.PageRider,
			this.PageOutlay,
			this.PageSummary,
			this.PageGraph,
			this.PagePreview});
		this.TabBase.Location = new System.Drawing.Point(4, 8);
		this.TabBase.Name = "TabBase";
		this.TabBase.SelectedIndex = 0;
		this.TabBase.Size = new System.Drawing.Size(624, 352);
		this.TabBase.TabIndex = 0;
		this.TabBase.SelectedIndexChanged += new System.EventHandler(this.TabBase_SelectedIndexChanged);

		this.PageAgent.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.TextAgentLicense,
			this.LabelAgentLicense,
			this.TextAgentPhone,
			this.LabelAgentPhone,
			this.LabelAgentState,
			this.TextAgentZip,
			this.LabelAgentZip,
			this.DropAgentState,
			this.TextAgentCity,
			this.LabelAgentCity,
			this.TextAgentAddress,
			this.LabelAgentAddress,
			this.TextAgentAgency,
			this.LabelAgentAgency,
			this.TextAgentNameLast,
			this.TextAgentNameMiddle,
			this.TextAgentNameFirst,
			this.LabelAgentName,
			this.LabelAgentNameLast,
			this.LabelAgentNameMiddle,
			this.LabelAgentNameFirst});
		this.PageAgent.Location = new System.Drawing.Point(4, 22);
		this.PageAgent.Name = "PageAgent";
		this.PageAgent.Size = new System.Drawing.Size(616, 326);
		this.PageAgent.TabIndex = 0;
		this.PageAgent.Text = "Agent";

		this.TextAgentLicense.Location = new System.Drawing.Point(64, 144);
		this.TextAgentLicense.Name = "TextAgentLicense";
		this.TextAgentLicense.Size = new System.Drawing.Size(108, 20);
		this.TextAgentLicense.TabIndex = 20;
		this.TextAgentLicense.Text = "";
		this.TextAgentLicense.TextChanged += new System.EventHandler(this.TextAgentLicense_TextChanged);

		this.LabelAgentLicense.Location = new System.Drawing.Point(8, 148);
		this.LabelAgentLicense.Name = "LabelAgentLicense";
		this.LabelAgentLicense.Size = new System.Drawing.Size(52, 16);
		this.LabelAgentLicense.TabIndex = 19;
		this.LabelAgentLicense.Text = "License";

		this.TextAgentPhone.Location = new System.Drawing.Point(64, 120);
		this.TextAgentPhone.Name = "TextAgentPhone";
		this.TextAgentPhone.Size = new System.Drawing.Size(108, 20);
		this.TextAgentPhone.TabIndex = 18;
		this.TextAgentPhone.Text = "";
		this.TextAgentPhone.TextChanged += new System.EventHandler(this.TextAgentPhone_TextChanged);

		this.LabelAgentPhone.Location = new System.Drawing.Point(8, 124);
		this.LabelAgentPhone.Name = "LabelAgentPhone";
		this.LabelAgentPhone.Size = new System.Drawing.Size(52, 16);
		this.LabelAgentPhone.TabIndex = 17;
		this.LabelAgentPhone.Text = "Phone";

		this.LabelAgentState.Location = new System.Drawing.Point(176, 100);
		this.LabelAgentState.Name = "LabelAgentState";
		this.LabelAgentState.Size = new System.Drawing.Size(32, 16);
		this.LabelAgentState.TabIndex = 13;
		this.LabelAgentState.Text = "State";

		this.TextAgentZip.Location = new System.Drawing.Point(320, 96);
		this.TextAgentZip.Name = "TextAgentZip";
		this.TextAgentZip.Size = new System.Drawing.Size(76, 20);
		this.TextAgentZip.TabIndex = 16;
		this.TextAgentZip.Text = "";
		this.TextAgentZip.TextChanged += new System.EventHandler(this.TextAgentZip_TextChanged);

		this.LabelAgentZip.Location = new System.Drawing.Point(260, 100);
		this.LabelAgentZip.Name = "LabelAgentZip";
		this.LabelAgentZip.Size = new System.Drawing.Size(56, 16);
		this.LabelAgentZip.TabIndex = 15;
		this.LabelAgentZip.Text = "Zip Code";

		this.DropAgentState.DropDownStyle = ComboBoxStyle.DropDownList;
		this.DropAgentState.Location = new System.Drawing.Point(212, 96);
		this.DropAgentState.Name = "DropAgentState";
		this.DropAgentState.Size = new System.Drawing.Size(44, 21);
		this.DropAgentState.TabIndex = 14;
		this.DropAgentState.SelectedIndexChanged += new System.EventHandler(this.DropAgentState_SelectedIndexChanged);

		this.TextAgentCity.Location = new System.Drawing.Point(64, 96);
		this.TextAgentCity.Name = "TextAgentCity";
		this.TextAgentCity.Size = new System.Drawing.Size(108, 20);
		this.TextAgentCity.TabIndex = 12;
		this.TextAgentCity.Text = "";
		this.TextAgentCity.TextChanged += new System.EventHandler(this.TextAgentCity_TextChanged);

		this.LabelAgentCity.Location = new System.Drawing.Point(8, 100);
		this.LabelAgentCity.Name = "LabelAgentCity";
		this.LabelAgentCity.Size = new System.Drawing.Size(52, 16);
		this.LabelAgentCity.TabIndex = 11;
		this.LabelAgentCity.Text = "City";

		this.TextAgentAddress.Location = new System.Drawing.Point(64, 72);
		this.TextAgentAddress.Name = "TextAgentAddress";
		this.TextAgentAddress.Size = new System.Drawing.Size(332, 20);
		this.TextAgentAddress.TabIndex = 10;
		this.TextAgentAddress.Text = "";
		this.TextAgentAddress.TextChanged += new System.EventHandler(this.TextAgentAddress_TextChanged);

		this.LabelAgentAddress.Location = new System.Drawing.Point(8, 76);
		this.LabelAgentAddress.Name = "LabelAgentAddress";
		this.LabelAgentAddress.Size = new System.Drawing.Size(52, 16);
		this.LabelAgentAddress.TabIndex = 9;
		this.LabelAgentAddress.Text = "Address";

		this.TextAgentAgency.Location = new System.Drawing.Point(64, 48);
		this.TextAgentAgency.Name = "TextAgentAgency";
		this.TextAgentAgency.Size = new System.Drawing.Size(332, 20);
		this.TextAgentAgency.TabIndex = 8;
		this.TextAgentAgency.Text = "";
		this.TextAgentAgency.TextChanged += new System.EventHandler(this.TextAgentAgency_TextChanged);

		this.LabelAgentAgency.Location = new System.Drawing.Point(8, 52);
		this.LabelAgentAgency.Name = "LabelAgentAgency";
		this.LabelAgentAgency.Size = new System.Drawing.Size(52, 16);
		this.LabelAgentAgency.TabIndex = 7;
		this.LabelAgentAgency.Text = "Agency";

		this.TextAgentNameLast.Location = new System.Drawing.Point(288, 24);
		this.TextAgentNameLast.Name = "TextAgentNameLast";
		this.TextAgentNameLast.Size = new System.Drawing.Size(108, 20);
		this.TextAgentNameLast.TabIndex = 6;
		this.TextAgentNameLast.Text = "";
		this.TextAgentNameLast.TextChanged += new System.EventHandler(this.TextAgentNameLast_TextChanged);

		this.TextAgentNameMiddle.Location = new System.Drawing.Point(176, 24);
		this.TextAgentNameMiddle.Name = "TextAgentNameMiddle";
		this.TextAgentNameMiddle.Size = new System.Drawing.Size(108, 20);
		this.TextAgentNameMiddle.TabIndex = 5;
		this.TextAgentNameMiddle.Text = "";
		this.TextAgentNameMiddle.TextChanged += new System.EventHandler(this.TextAgentNameMiddle_TextChanged);

		this.TextAgentNameFirst.Location = new System.Drawing.Point(64, 24);
		this.TextAgentNameFirst.Name = "TextAgentNameFirst";
		this.TextAgentNameFirst.Size = new System.Drawing.Size(108, 20);
		this.TextAgentNameFirst.TabIndex = 4;
		this.TextAgentNameFirst.Text = "";
		this.TextAgentNameFirst.TextChanged += new System.EventHandler(this.TextAgentNameFirst_TextChanged);

		this.LabelAgentName.Location = new System.Drawing.Point(8, 28);
		this.LabelAgentName.Name = "LabelAgentName";
		this.LabelAgentName.Size = new System.Drawing.Size(52, 16);
		this.LabelAgentName.TabIndex = 3;
		this.LabelAgentName.Text = "Name";

		this.LabelAgentNameLast.Location = new System.Drawing.Point(292, 8);
		this.LabelAgentNameLast.Name = "LabelAgentNameLast";
		this.LabelAgentNameLast.Size = new System.Drawing.Size(44, 16);
		this.LabelAgentNameLast.TabIndex = 2;
		this.LabelAgentNameLast.Text = "Last";

		this.LabelAgentNameMiddle.Location = new System.Drawing.Point(180, 8);
		this.LabelAgentNameMiddle.Name = "LabelAgentNameMiddle";
		this.LabelAgentNameMiddle.Size = new System.Drawing.Size(44, 16);
		this.LabelAgentNameMiddle.TabIndex = 1;
		this.LabelAgentNameMiddle.Text = "Middle";

		this.LabelAgentNameFirst.Location = new System.Drawing.Point(68, 8);
		this.LabelAgentNameFirst.Name = "LabelAgentNameFirst";
		this.LabelAgentNameFirst.Size = new System.Drawing.Size(44, 16);
		this.LabelAgentNameFirst.TabIndex = 0;
		this.LabelAgentNameFirst.Text = "First";

		this.PageClient.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.RadioClientSexFemale,
			this.RadioClientSexMale,
			this.LabelClientSex,
			this.TextClientAge,
			this.LabelClientAge,
			this.CheckClientDOB,
			this.DateClientDOB,
			this.LabelClientDOB,
			this.TextClientZip,
			this.LabelClientZip,
			this.DropClientState,
			this.LabelClientState,
			this.TextClientCity,
			this.LabelClientCity,
			this.TextClientAddress,
			this.LabelClientAddress,
			this.TextClientNameLast,
			this.TextClientNameMiddle,
			this.TextClientNameFirst,
			this.LabelClientName,
			this.LabelClientNameLast,
			this.LabelClientNameMiddle,
			this.LabelClientNameFirst});
		this.PageClient.Location = new System.Drawing.Point(4, 22);
		this.PageClient.Name = "PageClient";
		this.PageClient.Size = new System.Drawing.Size(616, 326);
		this.PageClient.TabIndex = 1;
		this.PageClient.Text = "Client";

		this.RadioClientSexFemale.Location = new System.Drawing.Point(72, 136);
		this.RadioClientSexFemale.Name = "RadioClientSexFemale";
		this.RadioClientSexFemale.Size = new System.Drawing.Size(60, 16);
		this.RadioClientSexFemale.TabIndex = 22;
		this.RadioClientSexFemale.Text = "Female";
		this.RadioClientSexFemale.CheckedChanged += new System.EventHandler(this.RadioClientSexFemale_CheckedChanged);

		this.RadioClientSexMale.Location = new System.Drawing.Point(72, 120);
		this.RadioClientSexMale.Name = "RadioClientSexMale";
		this.RadioClientSexMale.Size = new System.Drawing.Size(60, 16);
		this.RadioClientSexMale.TabIndex = 21;
		this.RadioClientSexMale.Text = "Male";
		this.RadioClientSexMale.CheckedChanged += new System.EventHandler(this.RadioClientSexMale_CheckedChanged);

		this.LabelClientSex.Location = new System.Drawing.Point(8, 128);
		this.LabelClientSex.Name = "LabelClientSex";
		this.LabelClientSex.Size = new System.Drawing.Size(52, 16);
		this.LabelClientSex.TabIndex = 20;
		this.LabelClientSex.Text = "Sex";

		this.TextClientAge.Location = new System.Drawing.Point(212, 96);
		this.TextClientAge.MaxLength = 2;
		this.TextClientAge.Name = "TextClientAge";
		this.TextClientAge.Size = new System.Drawing.Size(24, 20);
		this.TextClientAge.TabIndex = 19;
		this.TextClientAge.Text = "";
		this.TextClientAge.Leave += new System.EventHandler(this.TextClientAge_Leave);

		this.LabelClientAge.Location = new System.Drawing.Point(176, 100);
		this.LabelClientAge.Name = "LabelClientAge";
		this.LabelClientAge.Size = new System.Drawing.Size(32, 16);
		this.LabelClientAge.TabIndex = 18;
		this.LabelClientAge.Text = "Age";

		this.CheckClientDOB.Location = new System.Drawing.Point(64, 100);
		this.CheckClientDOB.Name = "CheckClientDOB";
		this.CheckClientDOB.Size = new System.Drawing.Size(16, 16);
		this.CheckClientDOB.TabIndex = 16;
		this.CheckClientDOB.CheckedChanged += new System.EventHandler(this.CheckClientDOB_CheckedChanged);

		this.DateClientDOB.CustomFormat = "MM/dd/yyyy";
		this.DateClientDOB.Format = DateTimePickerFormat.Custom;
		this.DateClientDOB.Location = new System.Drawing.Point(84, 96);
		this.DateClientDOB.MaxDate = new DateTime(2004, 1, 1, 0, 0, 0, 0);
		this.DateClientDOB.MinDate = new DateTime(1900, 1, 1, 0, 0, 0, 0);
		this.DateClientDOB.Name = "DateClientDOB";
		this.DateClientDOB.Size = new System.Drawing.Size(88, 20);
		this.DateClientDOB.TabIndex = 17;
		this.DateClientDOB.Value = new DateTime(2004, 1, 1, 0, 0, 0, 0);
		this.DateClientDOB.Leave += new System.EventHandler(this.DateClientDOB_Leave);

		this.LabelClientDOB.Location = new System.Drawing.Point(8, 100);
		this.LabelClientDOB.Name = "LabelClientDOB";
		this.LabelClientDOB.Size = new System.Drawing.Size(52, 16);
		this.LabelClientDOB.TabIndex = 15;
		this.LabelClientDOB.Text = "Birthdate";

		this.TextClientZip.Location = new System.Drawing.Point(320, 72);
		this.TextClientZip.Name = "TextClientZip";
		this.TextClientZip.Size = new System.Drawing.Size(76, 20);
		this.TextClientZip.TabIndex = 14;
		this.TextClientZip.Text = "";
		this.TextClientZip.TextChanged += new System.EventHandler(this.TextClientZip_TextChanged);

		this.LabelClientZip.Location = new System.Drawing.Point(260, 76);
		this.LabelClientZip.Name = "LabelClientZip";
		this.LabelClientZip.Size = new System.Drawing.Size(56, 16);
		this.LabelClientZip.TabIndex = 13;
		this.LabelClientZip.Text = "Zip Code";

		this.DropClientState.DropDownStyle = ComboBoxStyle.DropDownList;
		this.DropClientState.Location = new System.Drawing.Point(212, 72);
		this.DropClientState.Name = "DropClientState";
		this.DropClientState.Size = new System.Drawing.Size(44, 21);
		this.DropClientState.TabIndex = 12;
		this.DropClientState.SelectedIndexChanged += new System.EventHandler(this.DropClientState_SelectedIndexChanged);

		this.LabelClientState.Location = new System.Drawing.Point(176, 76);
		this.LabelClientState.Name = "LabelClientState";
		this.LabelClientState.Size = new System.Drawing.Size(32, 16);
		this.LabelClientState.TabIndex = 11;
		this.LabelClientState.Text = "State";

		this.TextClientCity.Location = new System.Drawing.Point(64, 72);
		this.TextClientCity.Name = "TextClientCity";
		this.TextClientCity.Size = new System.Drawing.Size(108, 20);
		this.TextClientCity.TabIndex = 10;
		this.TextClientCity.Text = "";
		this.TextClientCity.TextChanged += new System.EventHandler(this.TextClientCity_TextChanged);

		this.LabelClientCity.Location = new System.Drawing.Point(8, 76);
		this.LabelClientCity.Name = "LabelClientCity";
		this.LabelClientCity.Size = new System.Drawing.Size(52, 16);
		this.LabelClientCity.TabIndex = 9;
		this.LabelClientCity.Text = "City";

		this.TextClientAddress.Location = new System.Drawing.Point(64, 48);
		this.TextClientAddress.Name = "TextClientAddress";
		this.TextClientAddress.Size = new System.Drawing.Size(332, 20);
		this.TextClientAddress.TabIndex = 8;
		this.TextClientAddress.Text = "";
		this.TextClientAddress.TextChanged += new System.EventHandler(this.TextClientAddress_TextChanged);

		this.LabelClientAddress.Location = new System.Drawing.Point(8, 52);
		this.LabelClientAddress.Name = "LabelClientAddress";
		this.LabelClientAddress.Size = new System.Drawing.Size(52, 16);
		this.LabelClientAddress.TabIndex = 7;
		this.LabelClientAddress.Text = "Address";

		this.TextClientNameLast.Location = new System.Drawing.Point(288, 24);
		this.TextClientNameLast.Name = "TextClientNameLast";
		this.TextClientNameLast.Size = new System.Drawing.Size(108, 20);
		this.TextClientNameLast.TabIndex = 6;
		this.TextClientNameLast.Text = "";
		this.TextClientNameLast.TextChanged += new System.EventHandler(this.TextClientNameLast_TextChanged);

		this.TextClientNameMiddle.Location = new System.Drawing.Point(176, 24);
		this.TextClientNameMiddle.Name = "TextClientNameMiddle";
		this.TextClientNameMiddle.Size = new System.Drawing.Size(108, 20);
		this.TextClientNameMiddle.TabIndex = 5;
		this.TextClientNameMiddle.Text = "";
		this.TextClientNameMiddle.TextChanged += new System.EventHandler(this.TextClientNameMiddle_TextChanged);

		this.TextClientNameFirst.Location = new System.Drawing.Point(64, 24);
		this.TextClientNameFirst.Name = "TextClientNameFirst";
		this.TextClientNameFirst.Size = new System.Drawing.Size(108, 20);
		this.TextClientNameFirst.TabIndex = 4;
		this.TextClientNameFirst.Text = "";
		this.TextClientNameFirst.TextChanged += new System.EventHandler(this.TextClientNameFirst_TextChanged);

		this.LabelClientName.Location = new System.Drawing.Point(8, 28);
		this.LabelClientName.Name = "LabelClientName";
		this.LabelClientName.Size = new System.Drawing.Size(52, 16);
		this.LabelClientName.TabIndex = 3;
		this.LabelClientName.Text = "Name";

		this.LabelClientNameLast.Location = new System.Drawing.Point(292, 8);
		this.LabelClientNameLast.Name = "LabelClientNameLast";
		this.LabelClientNameLast.Size = new System.Drawing.Size(44, 16);
		this.LabelClientNameLast.TabIndex = 2;
		this.LabelClientNameLast.Text = "Last";

		this.LabelClientNameMiddle.Location = new System.Drawing.Point(180, 8);
		this.LabelClientNameMiddle.Name = "LabelClientNameMiddle";
		this.LabelClientNameMiddle.Size = new System.Drawing.Size(44, 16);
		this.LabelClientNameMiddle.TabIndex = 1;
		this.LabelClientNameMiddle.Text = "Middle";

		this.LabelClientNameFirst.Location = new System.Drawing.Point(68, 8);
		this.LabelClientNameFirst.Name = "LabelClientNameFirst";
		this.LabelClientNameFirst.Size = new System.Drawing.Size(44, 16);
		this.LabelClientNameFirst.TabIndex = 0;
		this.LabelClientNameFirst.Text = "First";

		this.PageDescription.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.LabelBase,
			this.LabelBaseStateValue,
			this.LabelBaseState,
			this.LabelBaseSexValue,
			this.LabelBaseSex,
			this.LabelBaseAgeValue,
			this.LabelBaseAge,
			this.LabelBaseNameValue,
			this.LabelBaseName,
			this.TextDescription,
			this.LabelDescription});
		this.PageDescription.Location = new System.Drawing.Point(4, 22);
		this.PageDescription.Name = "PageDescription";
		this.PageDescription.Size = new System.Drawing.Size(616, 326);
		this.PageDescription.TabIndex = 2;
		this.PageDescription.Text = "Description";

		this.LabelBase.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.LabelBase.Location = new System.Drawing.Point(8, 8);
		this.LabelBase.Name = "LabelBase";
		this.LabelBase.Size = new System.Drawing.Size(188, 20);
		this.LabelBase.TabIndex = 18;
		this.LabelBase.Text = "Personal Information";

		this.LabelBaseStateValue.BorderStyle = BorderStyle.Fixed3D;
		this.LabelBaseStateValue.Location = new System.Drawing.Point(88, 92);
		this.LabelBaseStateValue.Name = "LabelBaseStateValue";
		this.LabelBaseStateValue.Size = new System.Drawing.Size(24, 20);
		this.LabelBaseStateValue.TabIndex = 17;

		this.LabelBaseState.Location = new System.Drawing.Point(20, 96);
		this.LabelBaseState.Name = "LabelBaseState";
		this.LabelBaseState.Size = new System.Drawing.Size(64, 16);
		this.LabelBaseState.TabIndex = 16;
		this.LabelBaseState.Text = "State";

		this.LabelBaseSexValue.BorderStyle = BorderStyle.Fixed3D;
		this.LabelBaseSexValue.Location = new System.Drawing.Point(88, 72);
		this.LabelBaseSexValue.Name = "LabelBaseSexValue";
		this.LabelBaseSexValue.Size = new System.Drawing.Size(48, 20);
		this.LabelBaseSexValue.TabIndex = 15;

		this.LabelBaseSex.Location = new System.Drawing.Point(20, 76);
		this.LabelBaseSex.Name = "LabelBaseSex";
		this.LabelBaseSex.Size = new System.Drawing.Size(64, 16);
		this.LabelBaseSex.TabIndex = 14;
		this.LabelBaseSex.Text = "Sex";

		this.LabelBaseAgeValue.BorderStyle = BorderStyle.Fixed3D;
		this.LabelBaseAgeValue.Location = new System.Drawing.Point(88, 52);
		this.LabelBaseAgeValue.Name = "LabelBaseAgeValue";
		this.LabelBaseAgeValue.Size = new System.Drawing.Size(24, 20);
		this.LabelBaseAgeValue.TabIndex = 13;

		this.LabelBaseAge.Location = new System.Drawing.Point(20, 56);
		this.LabelBaseAge.Name = "LabelBaseAge";
		this.LabelBaseAge.Size = new System.Drawing.Size(64, 16);
		this.LabelBaseAge.TabIndex = 12;
		this.LabelBaseAge.Text = "Age";

		this.LabelBaseNameValue.BorderStyle = BorderStyle.Fixed3D;
		this.LabelBaseNameValue.Location = new System.Drawing.Point(88, 32);
		this.LabelBaseNameValue.Name = "LabelBaseNameValue";
		this.LabelBaseNameValue.Size = new System.Drawing.Size(196, 20);
		this.LabelBaseNameValue.TabIndex = 11;

		this.LabelBaseName.Location = new System.Drawing.Point(20, 36);
		this.LabelBaseName.Name = "LabelBaseName";
		this.LabelBaseName.Size = new System.Drawing.Size(64, 16);
		this.LabelBaseName.TabIndex = 0;
		this.LabelBaseName.Text = "Name";

		this.TextDescription.Location = new System.Drawing.Point(76, 128);
		this.TextDescription.Name = "TextDescription";
		this.TextDescription.Size = new System.Drawing.Size(300, 20);
		this.TextDescription.TabIndex = 10;
		this.TextDescription.Text = "";

		this.LabelDescription.Location = new System.Drawing.Point(8, 132);
		this.LabelDescription.Name = "LabelDescription";
		this.LabelDescription.Size = new System.Drawing.Size(64, 16);
		this.LabelDescription.TabIndex = 9;
		this.LabelDescription.Text = "Description";

		this.PageProduct.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.LabelProductSummary,
			this.GridProduct,
			this.DropProduct,
			this.LabelProduct});
		this.PageProduct.Location = new System.Drawing.Point(4, 22);
		this.PageProduct.Name = "PageProduct";
		this.PageProduct.Size = new System.Drawing.Size(616, 326);
		this.PageProduct.TabIndex = 3;
		this.PageProduct.Text = "Product";

		this.LabelProductSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.LabelProductSummary.Location = new System.Drawing.Point(8, 36);
		this.LabelProductSummary.Name = "LabelProductSummary";
		this.LabelProductSummary.Size = new System.Drawing.Size(316, 20);
		this.LabelProductSummary.TabIndex = 2;
		this.LabelProductSummary.Text = "Product Summary";
		this.LabelProductSummary.TextAlign = ContentAlignment.TopCenter;

		this.GridProduct.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
		this.GridProduct.CellAlignX = 0;
		this.GridProduct.CellAlignY = 0;
		this.GridProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.GridProduct.HeadingSize = 0;
		this.GridProduct.HotTracking = false;
		this.GridProduct.Location = new System.Drawing.Point(8, 60);
		this.GridProduct.Name = "GridProduct";
		this.GridProduct.Size = new System.Drawing.Size(316, 260);
		this.GridProduct.TabIndex = 3;
		this.GridProduct.TabStop = false;
		this.GridProduct.TipActive = false;
		this.GridProduct.FontChanged += new System.EventHandler(this.GridProduct_FontChanged);

		this.DropProduct.DropDownStyle = ComboBoxStyle.DropDownList;
		this.DropProduct.Location = new System.Drawing.Point(84, 8);
		this.DropProduct.Name = "DropProduct";
		this.DropProduct.Size = new System.Drawing.Size(240, 21);
		this.DropProduct.TabIndex = 1;
		this.DropProduct.SelectedIndexChanged += new System.EventHandler(this.DropProduct_SelectedIndexChanged);

		this.LabelProduct.Location = new System.Drawing.Point(8, 12);
		this.LabelProduct.Name = "LabelProduct";
		this.LabelProduct.Size = new System.Drawing.Size(72, 16);
		this.LabelProduct.TabIndex = 0;
		this.LabelProduct.Text = "Product";

		this.PageClass.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.PanelFlat,
			this.CheckFlat,
			this.DropTable,
			this.LabelTable,
			this.DropClass,
			this.LabelClass});
		this.PageClass.Location = new System.Drawing.Point(4, 22);
		this.PageClass.Name = "PageClass";
		this.PageClass.Size = new System.Drawing.Size(616, 326);
		this.PageClass.TabIndex = 4;
		this.PageClass.Text = "Class";

		this.PanelFlat.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.LabelFlatAmount,
			this.TextFlatYears,
			this.LabelFlatYears,
			this.TextFlatAmount});
		this.PanelFlat.Location = new System.Drawing.Point(80, 64);
		this.PanelFlat.Name = "PanelFlat";
		this.PanelFlat.Size = new System.Drawing.Size(216, 28);
		this.PanelFlat.TabIndex = 5;

		this.LabelFlatAmount.Location = new System.Drawing.Point(4, 8);
		this.LabelFlatAmount.Name = "LabelFlatAmount";
		this.LabelFlatAmount.Size = new System.Drawing.Size(60, 16);
		this.LabelFlatAmount.TabIndex = 0;
		this.LabelFlatAmount.Text = "Amount";

		this.TextFlatYears.Location = new System.Drawing.Point(180, 4);
		this.TextFlatYears.Name = "TextFlatYears";
		this.TextFlatYears.Size = new System.Drawing.Size(28, 20);
		this.TextFlatYears.TabIndex = 3;
		this.TextFlatYears.Text = "";
		this.TextFlatYears.TextChanged += new System.EventHandler(this.TextFlatYears_TextChanged);
		this.TextFlatYears.Leave += new System.EventHandler(this.TextFlatYears_Leave);

		this.LabelFlatYears.Location = new System.Drawing.Point(140, 8);
		this.LabelFlatYears.Name = "LabelFlatYears";
		this.LabelFlatYears.Size = new System.Drawing.Size(36, 16);
		this.LabelFlatYears.TabIndex = 2;
		this.LabelFlatYears.Text = "Years";

		this.TextFlatAmount.Location = new System.Drawing.Point(68, 4);
		this.TextFlatAmount.Name = "TextFlatAmount";
		this.TextFlatAmount.Size = new System.Drawing.Size(60, 20);
		this.TextFlatAmount.TabIndex = 1;
		this.TextFlatAmount.Text = "";
		this.TextFlatAmount.TextChanged += new System.EventHandler(this.TextFlatAmount_TextChanged);
		this.TextFlatAmount.Leave += new System.EventHandler(this.TextFlatAmount_Leave);

		this.CheckFlat.Location = new System.Drawing.Point(8, 68);
		this.CheckFlat.Name = "CheckFlat";
		this.CheckFlat.Size = new System.Drawing.Size(72, 24);
		this.CheckFlat.TabIndex = 4;
		this.CheckFlat.Text = "Flat Extra";
		this.CheckFlat.CheckedChanged += new System.EventHandler(this.CheckFlat_CheckedChanged);

		this.DropTable.DropDownStyle = ComboBoxStyle.DropDownList;
		this.DropTable.Location = new System.Drawing.Point(84, 40);
		this.DropTable.Name = "DropTable";
		this.DropTable.Size = new System.Drawing.Size(60, 21);
		this.DropTable.TabIndex = 3;
		this.DropTable.SelectedIndexChanged += new System.EventHandler(this.DropTable_SelectedIndexChanged);

		this.LabelTable.Location = new System.Drawing.Point(8, 44);
		this.LabelTable.Name = "LabelTable";
		this.LabelTable.Size = new System.Drawing.Size(72, 16);
		this.LabelTable.TabIndex = 2;
		this.LabelTable.Text = "Table";

		this.DropClass.DropDownStyle = ComboBoxStyle.DropDownList;
		this.DropClass.Location = new System.Drawing.Point(84, 8);
		this.DropClass.Name = "DropClass";
		this.DropClass.Size = new System.Drawing.Size(128, 21);
		this.DropClass.TabIndex = 1;
		this.DropClass.SelectedIndexChanged += new System.EventHandler(this.DropClass_SelectedIndexChanged);

		this.LabelClass.Location = new System.Drawing.Point(8, 12);
		this.LabelClass.Name = "LabelClass";
		this.LabelClass.Size = new System.Drawing.Size(72, 16);
		this.LabelClass.TabIndex = 0;
		this.LabelClass.Text = "Class";

		this.PageCoverage.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.CheckAutoAmount,
			this.CheckGH,
			this.CheckMAB,
			this.PushAmountView,
			this.RadioOptionDeluxe,
			this.RadioOptionBasic,
			this.TextAmount,
			this.LabelAmount});
		this.PageCoverage.Location = new System.Drawing.Point(4, 22);
		this.PageCoverage.Name = "PageCoverage";
		this.PageCoverage.Size = new System.Drawing.Size(616, 326);
		this.PageCoverage.TabIndex = 5;
		this.PageCoverage.Text = "Coverage";

		this.CheckAutoAmount.Location = new System.Drawing.Point(80, 48);
		this.CheckAutoAmount.Name = "CheckAutoAmount";
		this.CheckAutoAmount.Size = new System.Drawing.Size(188, 16);
		this.CheckAutoAmount.TabIndex = 5;
		this.CheckAutoAmount.Text = "Calculate From Premium";
		this.CheckAutoAmount.CheckedChanged += new System.EventHandler(this.CheckAutoAmount_CheckedChanged);

		this.CheckGH.Location = new System.Drawing.Point(8, 112);
		this.CheckGH.Name = "CheckGH";
		this.CheckGH.Size = new System.Drawing.Size(188, 16);
		this.CheckGH.TabIndex = 7;
		this.CheckGH.Text = "Good Hands";
		this.CheckGH.CheckedChanged += new System.EventHandler(this.CheckGH_CheckedChanged);

		this.CheckMAB.Location = new System.Drawing.Point(8, 92);
		this.CheckMAB.Name = "CheckMAB";
		this.CheckMAB.Size = new System.Drawing.Size(188, 16);
		this.CheckMAB.TabIndex = 6;
		this.CheckMAB.Text = "Multi-Policy Appreciation Bonus";
		this.CheckMAB.CheckedChanged += new System.EventHandler(this.CheckMAB_CheckedChanged);

		this.PushAmountView.Location = new System.Drawing.Point(296, 16);
		this.PushAmountView.Name = "PushAmountView";
		this.PushAmountView.Size = new System.Drawing.Size(60, 22);
		this.PushAmountView.TabIndex = 4;
		this.PushAmountView.Text = "View";
		this.PushAmountView.Click += new System.EventHandler(this.PushAmountView_Click);

		this.RadioOptionDeluxe.Location = new System.Drawing.Point(168, 28);
		this.RadioOptionDeluxe.Name = "RadioOptionDeluxe";
		this.RadioOptionDeluxe.Size = new System.Drawing.Size(120, 16);
		this.RadioOptionDeluxe.TabIndex = 3;
		this.RadioOptionDeluxe.Text = "Option 2  \"Deluxe\"";
		this.RadioOptionDeluxe.CheckedChanged += new System.EventHandler(this.RadioOptionDeluxe_CheckedChanged);

		this.RadioOptionBasic.Location = new System.Drawing.Point(168, 12);
		this.RadioOptionBasic.Name = "RadioOptionBasic";
		this.RadioOptionBasic.Size = new System.Drawing.Size(120, 16);
		this.RadioOptionBasic.TabIndex = 2;
		this.RadioOptionBasic.Text = "Option 1  \"Basic\"";
		this.RadioOptionBasic.CheckedChanged += new System.EventHandler(this.RadioOptionBasic_CheckedChanged);

		this.TextAmount.Location = new System.Drawing.Point(80, 16);
		this.TextAmount.Name = "TextAmount";
		this.TextAmount.Size = new System.Drawing.Size(76, 20);
		this.TextAmount.TabIndex = 1;
		this.TextAmount.Text = "";
		this.TextAmount.Leave += new System.EventHandler(this.TextAmount_Leave);

		this.LabelAmount.Location = new System.Drawing.Point(8, 20);
		this.LabelAmount.Name = "LabelAmount";
		this.LabelAmount.Size = new System.Drawing.Size(64, 16);
		this.LabelAmount.TabIndex = 0;
		this.LabelAmount.Text = "Amount";

		this.PageRider.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.PanelCR,
			this.PanelADB,
			this.PanelWP,
			this.PushAIRDelete,
			this.PushAIREdit,
			this.PushAIRAdd,
			this.ListAIR,
			this.LabelAIR,
			this.CheckTR,
			this.CheckCR,
			this.CheckADB,
			this.CheckWP,
			this.PanelTR});
		this.PageRider.Location = new System.Drawing.Point(4, 22);
		this.PageRider.Name = "PageRider";
		this.PageRider.Size = new System.Drawing.Size(616, 326);
		this.PageRider.TabIndex = 6;
		this.PageRider.Text = "Rider";

		this.PanelCR.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.TextCRAge,
			this.LabelCRAge,
			this.TextCRUnits,
			this.LabelCRUnits});
		this.PanelCR.Location = new System.Drawing.Point(160, 144);
		this.PanelCR.Name = "PanelCR";
		this.PanelCR.Size = new System.Drawing.Size(168, 52);
		this.PanelCR.TabIndex = 7;

		this.TextCRAge.Location = new System.Drawing.Point(84, 28);
		this.TextCRAge.Name = "TextCRAge";
		this.TextCRAge.Size = new System.Drawing.Size(32, 20);
		this.TextCRAge.TabIndex = 3;
		this.TextCRAge.Text = "";
		this.TextCRAge.TextChanged += new System.EventHandler(this.TextCRAge_TextChanged);
		this.TextCRAge.Leave += new System.EventHandler(this.TextCRAge_Leave);

		this.LabelCRAge.Location = new System.Drawing.Point(4, 32);
		this.LabelCRAge.Name = "LabelCRAge";
		this.LabelCRAge.Size = new System.Drawing.Size(76, 16);
		this.LabelCRAge.TabIndex = 2;
		this.LabelCRAge.Text = "Age";

		this.TextCRUnits.Location = new System.Drawing.Point(84, 4);
		this.TextCRUnits.Name = "TextCRUnits";
		this.TextCRUnits.Size = new System.Drawing.Size(32, 20);
		this.TextCRUnits.TabIndex = 1;
		this.TextCRUnits.Text = "";
		this.TextCRUnits.TextChanged += new System.EventHandler(this.TextCRUnits_TextChanged);
		this.TextCRUnits.Leave += new System.EventHandler(this.TextCRUnits_Leave);

		this.LabelCRUnits.Location = new System.Drawing.Point(4, 8);
		this.LabelCRUnits.Name = "LabelCRUnits";
		this.LabelCRUnits.Size = new System.Drawing.Size(76, 16);
		this.LabelCRUnits.TabIndex = 0;
		this.LabelCRUnits.Text = "Units";

		this.PanelADB.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.DropADBExtra,
			this.LabelADBExtra,
			this.TextADBAmount,
			this.LabelADBAmount});
		this.PanelADB.Location = new System.Drawing.Point(160, 32);
		this.PanelADB.Name = "PanelADB";
		this.PanelADB.Size = new System.Drawing.Size(168, 52);
		this.PanelADB.TabIndex = 3;

		this.DropADBExtra.DropDownStyle = ComboBoxStyle.DropDownList;
		this.DropADBExtra.Location = new System.Drawing.Point(84, 28);
		this.DropADBExtra.Name = "DropADBExtra";
		this.DropADBExtra.Size = new System.Drawing.Size(56, 21);
		this.DropADBExtra.TabIndex = 3;
		this.DropADBExtra.SelectedIndexChanged += new System.EventHandler(this.DropADBExtra_SelectedIndexChanged);

		this.LabelADBExtra.Location = new System.Drawing.Point(4, 32);
		this.LabelADBExtra.Name = "LabelADBExtra";
		this.LabelADBExtra.Size = new System.Drawing.Size(76, 16);
		this.LabelADBExtra.TabIndex = 2;
		this.LabelADBExtra.Text = "Percent Extra";

		this.TextADBAmount.Location = new System.Drawing.Point(84, 4);
		this.TextADBAmount.Name = "TextADBAmount";
		this.TextADBAmount.Size = new System.Drawing.Size(76, 20);
		this.TextADBAmount.TabIndex = 1;
		this.TextADBAmount.Text = "";
		this.TextADBAmount.TextChanged += new System.EventHandler(this.TextADBAmount_TextChanged);
		this.TextADBAmount.Leave += new System.EventHandler(this.TextADBAmount_Leave);

		this.LabelADBAmount.Location = new System.Drawing.Point(4, 8);
		this.LabelADBAmount.Name = "LabelADBAmount";
		this.LabelADBAmount.Size = new System.Drawing.Size(76, 16);
		this.LabelADBAmount.TabIndex = 0;
		this.LabelADBAmount.Text = "Amount";

		this.PanelWP.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.DropWPExtra,
			this.LabelWPExtra});
		this.PanelWP.Location = new System.Drawing.Point(160, 0);
		this.PanelWP.Name = "PanelWP";
		this.PanelWP.Size = new System.Drawing.Size(168, 28);
		this.PanelWP.TabIndex = 1;

		this.DropWPExtra.DropDownStyle = ComboBoxStyle.DropDownList;
		this.DropWPExtra.Location = new System.Drawing.Point(84, 4);
		this.DropWPExtra.Name = "DropWPExtra";
		this.DropWPExtra.Size = new System.Drawing.Size(56, 21);
		this.DropWPExtra.TabIndex = 1;
		this.DropWPExtra.SelectedIndexChanged += new System.EventHandler(this.DropWPExtra_SelectedIndexChanged);

		this.LabelWPExtra.Location = new System.Drawing.Point(4, 8);
		this.LabelWPExtra.Name = "LabelWPExtra";
		this.LabelWPExtra.Size = new System.Drawing.Size(76, 16);
		this.LabelWPExtra.TabIndex = 0;
		this.LabelWPExtra.Text = "Percent Extra";

		this.PushAIRDelete.Location = new System.Drawing.Point(164, 260);
		this.PushAIRDelete.Name = "PushAIRDelete";
		this.PushAIRDelete.Size = new System.Drawing.Size(60, 22);
		this.PushAIRDelete.TabIndex = 12;
		this.PushAIRDelete.Text = "Delete";
		this.PushAIRDelete.Click += new System.EventHandler(this.PushAIRDelete_Click);

		this.PushAIREdit.Location = new System.Drawing.Point(164, 236);
		this.PushAIREdit.Name = "PushAIREdit";
		this.PushAIREdit.Size = new System.Drawing.Size(60, 22);
		this.PushAIREdit.TabIndex = 11;
		this.PushAIREdit.Text = "Edit";
		this.PushAIREdit.Click += new System.EventHandler(this.PushAIREdit_Click);

		this.PushAIRAdd.Location = new System.Drawing.Point(164, 212);
		this.PushAIRAdd.Name = "PushAIRAdd";
		this.PushAIRAdd.Size = new System.Drawing.Size(60, 22);
		this.PushAIRAdd.TabIndex = 10;
		this.PushAIRAdd.Text = "Add";
		this.PushAIRAdd.Click += new System.EventHandler(this.PushAIRAdd_Click);

		this.ListAIR.Location = new System.Drawing.Point(8, 212);
		this.ListAIR.Name = "ListAIR";
		this.ListAIR.Size = new System.Drawing.Size(148, 69);
		this.ListAIR.TabIndex = 9;

		this.LabelAIR.Location = new System.Drawing.Point(12, 196);
		this.LabelAIR.Name = "LabelAIR";
		this.LabelAIR.Size = new System.Drawing.Size(132, 16);
		this.LabelAIR.TabIndex = 8;
		this.LabelAIR.Text = "Additional Insured";

		this.CheckTR.Location = new System.Drawing.Point(8, 96);
		this.CheckTR.Name = "CheckTR";
		this.CheckTR.Size = new System.Drawing.Size(148, 16);
		this.CheckTR.TabIndex = 4;
		this.CheckTR.Text = "Personal Term";
		this.CheckTR.CheckedChanged += new System.EventHandler(this.CheckTR_CheckedChanged);

		this.CheckCR.Location = new System.Drawing.Point(8, 148);
		this.CheckCR.Name = "CheckCR";
		this.CheckCR.Size = new System.Drawing.Size(148, 16);
		this.CheckCR.TabIndex = 6;
		this.CheckCR.Text = "Children's Term";
		this.CheckCR.CheckedChanged += new System.EventHandler(this.CheckCR_CheckedChanged);

		this.CheckADB.Location = new System.Drawing.Point(8, 40);
		this.CheckADB.Name = "CheckADB";
		this.CheckADB.Size = new System.Drawing.Size(148, 16);
		this.CheckADB.TabIndex = 2;
		this.CheckADB.Text = "Accidental Death Benefit";
		this.CheckADB.CheckedChanged += new System.EventHandler(this.CheckADB_CheckedChanged);

		this.CheckWP.Location = new System.Drawing.Point(8, 8);
		this.CheckWP.Name = "CheckWP";
		this.CheckWP.Size = new System.Drawing.Size(148, 16);
		this.CheckWP.TabIndex = 0;
		this.CheckWP.Text = "Waiver of Charges";
		this.CheckWP.CheckedChanged += new System.EventHandler(this.CheckWP_CheckedChanged);

		this.PanelTR.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.TextTRYears,
			this.LabelTRYears,
			this.TextTRAmount,
			this.LabelTRAmount});
		this.PanelTR.Location = new System.Drawing.Point(160, 88);
		this.PanelTR.Name = "PanelTR";
		this.PanelTR.Size = new System.Drawing.Size(168, 52);
		this.PanelTR.TabIndex = 5;

		this.TextTRYears.Location = new System.Drawing.Point(84, 28);
		this.TextTRYears.Name = "TextTRYears";
		this.TextTRYears.Size = new System.Drawing.Size(32, 20);
		this.TextTRYears.TabIndex = 3;
		this.TextTRYears.Text = "";
		this.TextTRYears.TextChanged += new System.EventHandler(this.TextTRYears_TextChanged);
		this.TextTRYears.Leave += new System.EventHandler(this.TextTRYears_Leave);

		this.LabelTRYears.Location = new System.Drawing.Point(4, 32);
		this.LabelTRYears.Name = "LabelTRYears";
		this.LabelTRYears.Size = new System.Drawing.Size(76, 16);
		this.LabelTRYears.TabIndex = 2;
		this.LabelTRYears.Text = "Years";

		this.TextTRAmount.Location = new System.Drawing.Point(84, 4);
		this.TextTRAmount.Name = "TextTRAmount";
		this.TextTRAmount.Size = new System.Drawing.Size(76, 20);
		this.TextTRAmount.TabIndex = 1;
		this.TextTRAmount.Text = "";
		this.TextTRAmount.TextChanged += new System.EventHandler(this.TextTRAmount_TextChanged);
		this.TextTRAmount.Leave += new System.EventHandler(this.TextTRAmount_Leave);

		this.LabelTRAmount.Location = new System.Drawing.Point(4, 8);
		this.LabelTRAmount.Name = "LabelTRAmount";
		this.LabelTRAmount.Size = new System.Drawing.Size(76, 16);
		this.LabelTRAmount.TabIndex = 0;
		this.LabelTRAmount.Text = "Amount";

		this.PageOutlay.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.LabelPayValue,
			this.LabelGLPValue,
			this.LabelGSPValue,
			this.LabelTMPValue,
			this.LabelTAPValue,
			this.LabelMMPValue,
			this.LabelMAPValue,
			this.CheckMEC,
			this.DropModeLoan,
			this.DropModeWithdrawal,
			this.DropModePremium,
			this.TextML,
			this.LabelML,
			this.TextMW,
			this.LabelMW,
			this.PushOutlayFind,
			this.TextMP,
			this.LabelMP,
			this.TextLump,
			this.LabelLump,
			this.PushOutlayView,
			this.Text1035,
			this.Label1035,
			this.LabelTMP,
			this.LabelTAP,
			this.LabelPay,
			this.LabelGLP,
			this.LabelGSP,
			this.LabelMMP,
			this.LabelGuidelines,
			this.LabelMAP});
		this.PageOutlay.Location = new System.Drawing.Point(4, 22);
		this.PageOutlay.Name = "PageOutlay";
		this.PageOutlay.Size = new System.Drawing.Size(616, 326);
		this.PageOutlay.TabIndex = 7;
		this.PageOutlay.Text = "Outlay";

		this.LabelPayValue.BorderStyle = BorderStyle.Fixed3D;
		this.LabelPayValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.LabelPayValue.Location = new System.Drawing.Point(296, 68);
		this.LabelPayValue.Name = "LabelPayValue";
		this.LabelPayValue.Size = new System.Drawing.Size(84, 20);
		this.LabelPayValue.TabIndex = 10;
		this.LabelPayValue.TextAlign = ContentAlignment.MiddleRight;

		this.LabelGLPValue.BorderStyle = BorderStyle.Fixed3D;
		this.LabelGLPValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.LabelGLPValue.Location = new System.Drawing.Point(296, 48);
		this.LabelGLPValue.Name = "LabelGLPValue";
		this.LabelGLPValue.Size = new System.Drawing.Size(84, 20);
		this.LabelGLPValue.TabIndex = 8;
		this.LabelGLPValue.TextAlign = ContentAlignment.MiddleRight;

		this.LabelGSPValue.BorderStyle = BorderStyle.Fixed3D;
		this.LabelGSPValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.LabelGSPValue.Location = new System.Drawing.Point(296, 28);
		this.LabelGSPValue.Name = "LabelGSPValue";
		this.LabelGSPValue.Size = new System.Drawing.Size(84, 20);
		this.LabelGSPValue.TabIndex = 6;
		this.LabelGSPValue.TextAlign = ContentAlignment.MiddleRight;

		this.LabelTMPValue.BorderStyle = BorderStyle.Fixed3D;
		this.LabelTMPValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.LabelTMPValue.Location = new System.Drawing.Point(480, 48);
		this.LabelTMPValue.Name = "LabelTMPValue";
		this.LabelTMPValue.Size = new System.Drawing.Size(84, 20);
		this.LabelTMPValue.TabIndex = 14;
		this.LabelTMPValue.TextAlign = ContentAlignment.MiddleRight;

		this.LabelTAPValue.BorderStyle = BorderStyle.Fixed3D;
		this.LabelTAPValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.LabelTAPValue.Location = new System.Drawing.Point(480, 28);
		this.LabelTAPValue.Name = "LabelTAPValue";
		this.LabelTAPValue.Size = new System.Drawing.Size(84, 20);
		this.LabelTAPValue.TabIndex = 12;
		this.LabelTAPValue.TextAlign = ContentAlignment.MiddleRight;

		this.LabelMMPValue.BorderStyle = BorderStyle.Fixed3D;
		this.LabelMMPValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.LabelMMPValue.Location = new System.Drawing.Point(112, 48);
		this.LabelMMPValue.Name = "LabelMMPValue";
		this.LabelMMPValue.Size = new System.Drawing.Size(84, 20);
		this.LabelMMPValue.TabIndex = 4;
		this.LabelMMPValue.TextAlign = ContentAlignment.MiddleRight;

		this.LabelMAPValue.BorderStyle = BorderStyle.Fixed3D;
		this.LabelMAPValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.LabelMAPValue.Location = new System.Drawing.Point(112, 28);
		this.LabelMAPValue.Name = "LabelMAPValue";
		this.LabelMAPValue.Size = new System.Drawing.Size(84, 20);
		this.LabelMAPValue.TabIndex = 2;
		this.LabelMAPValue.TextAlign = ContentAlignment.MiddleRight;

		this.CheckMEC.Location = new System.Drawing.Point(12, 252);
		this.CheckMEC.Name = "CheckMEC";
		this.CheckMEC.Size = new System.Drawing.Size(100, 16);
		this.CheckMEC.TabIndex = 28;
		this.CheckMEC.Text = "Allow MEC";
		this.CheckMEC.CheckedChanged += new System.EventHandler(this.CheckMEC_CheckedChanged);

		this.DropModeLoan.DropDownStyle = ComboBoxStyle.DropDownList;
		this.DropModeLoan.Location = new System.Drawing.Point(200, 216);
		this.DropModeLoan.Name = "DropModeLoan";
		this.DropModeLoan.Size = new System.Drawing.Size(92, 21);
		this.DropModeLoan.TabIndex = 27;
		this.DropModeLoan.SelectedIndexChanged += new System.EventHandler(this.DropModeLoan_SelectedIndexChanged);

		this.DropModeWithdrawal.DropDownStyle = ComboBoxStyle.DropDownList;
		this.DropModeWithdrawal.Location = new System.Drawing.Point(200, 192);
		this.DropModeWithdrawal.Name = "DropModeWithdrawal";
		this.DropModeWithdrawal.Size = new System.Drawing.Size(92, 21);
		this.DropModeWithdrawal.TabIndex = 24;
		this.DropModeWithdrawal.SelectedIndexChanged += new System.EventHandler(this.DropModeWithdrawal_SelectedIndexChanged);

		this.DropModePremium.DropDownStyle = ComboBoxStyle.DropDownList;
		this.DropModePremium.Location = new System.Drawing.Point(200, 168);
		this.DropModePremium.Name = "DropModePremium";
		this.DropModePremium.Size = new System.Drawing.Size(92, 21);
		this.DropModePremium.TabIndex = 21;
		this.DropModePremium.SelectedIndexChanged += new System.EventHandler(this.DropModePremium_SelectedIndexChanged);

		this.TextML.Location = new System.Drawing.Point(116, 216);
		this.TextML.Name = "TextML";
		this.TextML.Size = new System.Drawing.Size(76, 20);
		this.TextML.TabIndex = 26;
		this.TextML.Text = "";
		this.TextML.TextChanged += new System.EventHandler(this.TextML_TextChanged);
		this.TextML.Leave += new System.EventHandler(this.TextML_Leave);

		this.LabelML.Location = new System.Drawing.Point(12, 220);
		this.LabelML.Name = "LabelML";
		this.LabelML.Size = new System.Drawing.Size(100, 16);
		this.LabelML.TabIndex = 25;
		this.LabelML.Text = "Modal Loan";

		this.TextMW.Location = new System.Drawing.Point(116, 192);
		this.TextMW.Name = "TextMW";
		this.TextMW.Size = new System.Drawing.Size(76, 20);
		this.TextMW.TabIndex = 23;
		this.TextMW.Text = "";
		this.TextMW.TextChanged += new System.EventHandler(this.TextMW_TextChanged);
		this.TextMW.Leave += new System.EventHandler(this.TextMW_Leave);

		this.LabelMW.Location = new System.Drawing.Point(12, 196);
		this.LabelMW.Name = "LabelMW";
		this.LabelMW.Size = new System.Drawing.Size(100, 16);
		this.LabelMW.TabIndex = 22;
		this.LabelMW.Text = "Modal Withdrawal";

		this.PushOutlayFind.Location = new System.Drawing.Point(300, 204);
		this.PushOutlayFind.Name = "PushOutlayFind";
		this.PushOutlayFind.Size = new System.Drawing.Size(60, 22);
		this.PushOutlayFind.TabIndex = 30;
		this.PushOutlayFind.Text = "Find";
		this.PushOutlayFind.Click += new System.EventHandler(this.PushOutlayFind_Click);

		this.TextMP.Location = new System.Drawing.Point(116, 168);
		this.TextMP.Name = "TextMP";
		this.TextMP.Size = new System.Drawing.Size(76, 20);
		this.TextMP.TabIndex = 20;
		this.TextMP.Text = "";
		this.TextMP.TextChanged += new System.EventHandler(this.TextMP_TextChanged);
		this.TextMP.Leave += new System.EventHandler(this.TextMP_Leave);

		this.LabelMP.Location = new System.Drawing.Point(12, 172);
		this.LabelMP.Name = "LabelMP";
		this.LabelMP.Size = new System.Drawing.Size(100, 16);
		this.LabelMP.TabIndex = 19;
		this.LabelMP.Text = "Modal Premium";

		this.TextLump.Location = new System.Drawing.Point(116, 136);
		this.TextLump.Name = "TextLump";
		this.TextLump.Size = new System.Drawing.Size(76, 20);
		this.TextLump.TabIndex = 18;
		this.TextLump.Text = "";
		this.TextLump.TextChanged += new System.EventHandler(this.TextLump_TextChanged);
		this.TextLump.Leave += new System.EventHandler(this.TextLump_Leave);

		this.LabelLump.Location = new System.Drawing.Point(12, 140);
		this.LabelLump.Name = "LabelLump";
		this.LabelLump.Size = new System.Drawing.Size(100, 16);
		this.LabelLump.TabIndex = 17;
		this.LabelLump.Text = "Lump Sum";

		this.PushOutlayView.Location = new System.Drawing.Point(300, 180);
		this.PushOutlayView.Name = "PushOutlayView";
		this.PushOutlayView.Size = new System.Drawing.Size(60, 22);
		this.PushOutlayView.TabIndex = 29;
		this.PushOutlayView.Text = "View";
		this.PushOutlayView.Click += new System.EventHandler(this.PushOutlayView_Click);

		this.Text1035.Location = new System.Drawing.Point(116, 104);
		this.Text1035.Name = "Text1035";
		this.Text1035.Size = new System.Drawing.Size(76, 20);
		this.Text1035.TabIndex = 16;
		this.Text1035.Text = "";
		this.Text1035.TextChanged += new System.EventHandler(this.Text1035_TextChanged);
		this.Text1035.Leave += new System.EventHandler(this.Text1035_Leave);

		this.Label1035.Location = new System.Drawing.Point(12, 108);
		this.Label1035.Name = "Label1035";
		this.Label1035.Size = new System.Drawing.Size(100, 16);
		this.Label1035.TabIndex = 15;
		this.Label1035.Text = "1035 Exchange";

		this.LabelTMP.Location = new System.Drawing.Point(388, 52);
		this.LabelTMP.Name = "LabelTMP";
		this.LabelTMP.Size = new System.Drawing.Size(92, 16);
		this.LabelTMP.TabIndex = 13;
		this.LabelTMP.Text = "Target Modal";

		this.LabelTAP.Location = new System.Drawing.Point(388, 32);
		this.LabelTAP.Name = "LabelTAP";
		this.LabelTAP.Size = new System.Drawing.Size(92, 16);
		this.LabelTAP.TabIndex = 11;
		this.LabelTAP.Text = "Target Annual";

		this.LabelPay.Location = new System.Drawing.Point(204, 72);
		this.LabelPay.Name = "LabelPay";
		this.LabelPay.Size = new System.Drawing.Size(92, 16);
		this.LabelPay.TabIndex = 9;
		this.LabelPay.Text = "7-Pay";

		this.LabelGLP.Location = new System.Drawing.Point(204, 52);
		this.LabelGLP.Name = "LabelGLP";
		this.LabelGLP.Size = new System.Drawing.Size(92, 16);
		this.LabelGLP.TabIndex = 7;
		this.LabelGLP.Text = "Guideline Level";

		this.LabelGSP.Location = new System.Drawing.Point(204, 32);
		this.LabelGSP.Name = "LabelGSP";
		this.LabelGSP.Size = new System.Drawing.Size(92, 16);
		this.LabelGSP.TabIndex = 5;
		this.LabelGSP.Text = "Guideline Single";

		this.LabelMMP.Location = new System.Drawing.Point(20, 52);
		this.LabelMMP.Name = "LabelMMP";
		this.LabelMMP.Size = new System.Drawing.Size(92, 16);
		this.LabelMMP.TabIndex = 3;
		this.LabelMMP.Text = "Minimum Modal";

		this.LabelGuidelines.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.LabelGuidelines.Location = new System.Drawing.Point(8, 4);
		this.LabelGuidelines.Name = "LabelGuidelines";
		this.LabelGuidelines.Size = new System.Drawing.Size(188, 20);
		this.LabelGuidelines.TabIndex = 0;
		this.LabelGuidelines.Text = "Premium Guidelines";

		this.LabelMAP.Location = new System.Drawing.Point(20, 32);
		this.LabelMAP.Name = "LabelMAP";
		this.LabelMAP.Size = new System.Drawing.Size(92, 16);
		this.LabelMAP.TabIndex = 1;
		this.LabelMAP.Text = "Minimum Annual";

		this.PageSummary.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.GridSummary,
			this.LabelSummary});
		this.PageSummary.Location = new System.Drawing.Point(4, 22);
		this.PageSummary.Name = "PageSummary";
		this.PageSummary.Size = new System.Drawing.Size(616, 326);
		this.PageSummary.TabIndex = 8;
		this.PageSummary.Text = "Summary";

		this.GridSummary.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
		this.GridSummary.CellAlignX = 0;
		this.GridSummary.CellAlignY = 0;
		this.GridSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.GridSummary.HeadingSize = 0;
		this.GridSummary.HotTracking = false;
		this.GridSummary.Location = new System.Drawing.Point(4, 36);
		this.GridSummary.Name = "GridSummary";
		this.GridSummary.Size = new System.Drawing.Size(608, 284);
		this.GridSummary.TabIndex = 1;
		this.GridSummary.TabStop = false;
		this.GridSummary.TipActive = false;
		this.GridSummary.FontChanged += new System.EventHandler(this.GridSummary_FontChanged);

		this.LabelSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.LabelSummary.Location = new System.Drawing.Point(4, 8);
		this.LabelSummary.Name = "LabelSummary";
		this.LabelSummary.Size = new System.Drawing.Size(608, 20);
		this.LabelSummary.TabIndex = 0;
		this.LabelSummary.TextAlign = ContentAlignment.MiddleCenter;

		this.PageGraph.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.PictureGraph,
			this.LabelGraphHint,
			this.LabelGraphText,
			this.GroupGraph});
		this.PageGraph.Location = new System.Drawing.Point(4, 22);
		this.PageGraph.Name = "PageGraph";
		this.PageGraph.Size = new System.Drawing.Size(616, 326);
		this.PageGraph.TabIndex = 9;
		this.PageGraph.Text = "Graph";

		this.PictureGraph.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.PictureGraph.Location = new System.Drawing.Point(176, 36);
		this.PictureGraph.Name = "PictureGraph";
		this.PictureGraph.Size = new System.Drawing.Size(436, 284);
		this.PictureGraph.TabIndex = 3;
		this.PictureGraph.TabStop = false;
		this.PictureGraph.SizeChanged += new System.EventHandler(this.PictureGraph_SizeChanged);
		this.PictureGraph.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureGraph_MouseDown);

		this.LabelGraphHint.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
		this.LabelGraphHint.Location = new System.Drawing.Point(176, 8);
		this.LabelGraphHint.Name = "LabelGraphHint";
		this.LabelGraphHint.Size = new System.Drawing.Size(260, 20);
		this.LabelGraphHint.TabIndex = 2;
		this.LabelGraphHint.Text = "Click the graph to adjust the view.";

		this.LabelGraphText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
		this.LabelGraphText.BorderStyle = BorderStyle.Fixed3D;
		this.LabelGraphText.Location = new System.Drawing.Point(4, 100);
		this.LabelGraphText.Name = "LabelGraphText";
		this.LabelGraphText.Size = new System.Drawing.Size(164, 221);
		this.LabelGraphText.TabIndex = 1;

		this.GroupGraph.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.RadioGraphTotalIncome,
			this.RadioGraphTotalPaid,
			this.RadioGraphDeathBenefit,
			this.RadioGraphAccountValue});
		this.GroupGraph.Location = new System.Drawing.Point(4, 4);
		this.GroupGraph.Name = "GroupGraph";
		this.GroupGraph.Size = new System.Drawing.Size(164, 92);
		this.GroupGraph.TabIndex = 0;
		this.GroupGraph.TabStop = false;
		this.GroupGraph.Text = "Graph";

		this.RadioGraphTotalIncome.Location = new System.Drawing.Point(16, 68);
		this.RadioGraphTotalIncome.Name = "RadioGraphTotalIncome";
		this.RadioGraphTotalIncome.Size = new System.Drawing.Size(132, 16);
		this.RadioGraphTotalIncome.TabIndex = 3;
		this.RadioGraphTotalIncome.Tag = "TotalIncome";
		this.RadioGraphTotalIncome.Text = "Total Income";
		this.RadioGraphTotalIncome.CheckedChanged += new System.EventHandler(this.RadioGraphTotalIncome_CheckedChanged);

		this.RadioGraphTotalPaid.Location = new System.Drawing.Point(16, 52);
		this.RadioGraphTotalPaid.Name = "RadioGraphTotalPaid";
		this.RadioGraphTotalPaid.Size = new System.Drawing.Size(132, 16);
		this.RadioGraphTotalPaid.TabIndex = 2;
		this.RadioGraphTotalPaid.Tag = "TotalPaid";
		this.RadioGraphTotalPaid.Text = "Total Paid";
		this.RadioGraphTotalPaid.CheckedChanged += new System.EventHandler(this.RadioGraphTotalPaid_CheckedChanged);

		this.RadioGraphDeathBenefit.Location = new System.Drawing.Point(16, 36);
		this.RadioGraphDeathBenefit.Name = "RadioGraphDeathBenefit";
		this.RadioGraphDeathBenefit.Size = new System.Drawing.Size(132, 16);
		this.RadioGraphDeathBenefit.TabIndex = 1;
		this.RadioGraphDeathBenefit.Tag = "DeathBenefit";
		this.RadioGraphDeathBenefit.Text = "Death Benefit";
		this.RadioGraphDeathBenefit.CheckedChanged += new System.EventHandler(this.RadioGraphDeathBenefit_CheckedChanged);

		this.RadioGraphAccountValue.Location = new System.Drawing.Point(16, 20);
		this.RadioGraphAccountValue.Name = "RadioGraphAccountValue";
		this.RadioGraphAccountValue.Size = new System.Drawing.Size(132, 16);
		this.RadioGraphAccountValue.TabIndex = 0;
		this.RadioGraphAccountValue.Tag = "AccountValue";
		this.RadioGraphAccountValue.Text = "Account Values";
		this.RadioGraphAccountValue.CheckedChanged += new System.EventHandler(this.RadioGraphAccountValue_CheckedChanged);

		this.PagePreview.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.PushPDF,
			this.PreviewPrint,
			this.PushPrint,
			this.LabelPrinter,
			this.DropPrinter,
			this.GroupPrint});
		this.PagePreview.Location = new System.Drawing.Point(4, 22);
		this.PagePreview.Name = "PagePreview";
		this.PagePreview.Size = new System.Drawing.Size(616, 326);
		this.PagePreview.TabIndex = 10;
		this.PagePreview.Text = "Preview";

		this.PushPDF.Location = new System.Drawing.Point(464, 16);
		this.PushPDF.Name = "PushPDF";
		this.PushPDF.Size = new System.Drawing.Size(60, 22);
		this.PushPDF.TabIndex = 4;
		this.PushPDF.Text = "PDF";
		this.PushPDF.Click += new System.EventHandler(this.PushPDF_Click);

		this.PreviewPrint.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.PreviewPrint.Location = new System.Drawing.Point(8, 76);
		this.PreviewPrint.Name = "PreviewPrint";
		this.PreviewPrint.Size = new System.Drawing.Size(604, 244);
		this.PreviewPrint.TabIndex = 5;
		this.PreviewPrint.TabStop = false;
		this.PreviewPrint.SizeChanged += new System.EventHandler(this.PreviewPrint_SizeChanged);

		this.PushPrint.Location = new System.Drawing.Point(396, 16);
		this.PushPrint.Name = "PushPrint";
		this.PushPrint.Size = new System.Drawing.Size(60, 22);
		this.PushPrint.TabIndex = 3;
		this.PushPrint.Text = "Print";
		this.PushPrint.Click += new System.EventHandler(this.PushPrint_Click);

		this.LabelPrinter.Location = new System.Drawing.Point(140, 20);
		this.LabelPrinter.Name = "LabelPrinter";
		this.LabelPrinter.Size = new System.Drawing.Size(64, 16);
		this.LabelPrinter.TabIndex = 1;
		this.LabelPrinter.Text = "Printer";

		this.DropPrinter.DropDownStyle = ComboBoxStyle.DropDownList;
		this.DropPrinter.Location = new System.Drawing.Point(208, 16);
		this.DropPrinter.Name = "DropPrinter";
		this.DropPrinter.Size = new System.Drawing.Size(180, 21);
		this.DropPrinter.TabIndex = 2;
		this.DropPrinter.SelectedIndexChanged += new System.EventHandler(this.DropPrinter_SelectedIndexChanged);

		this.GroupPrint.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.CheckPrintGraph,
			this.CheckPrintLedger,
			this.CheckPrintCover});
		this.GroupPrint.Location = new System.Drawing.Point(8, 4);
		this.GroupPrint.Name = "GroupPrint";
		this.GroupPrint.Size = new System.Drawing.Size(120, 68);
		this.GroupPrint.TabIndex = 0;
		this.GroupPrint.TabStop = false;
		this.GroupPrint.Text = "Output";

		this.CheckPrintGraph.Location = new System.Drawing.Point(16, 48);
		this.CheckPrintGraph.Name = "CheckPrintGraph";
		this.CheckPrintGraph.Size = new System.Drawing.Size(96, 16);
		this.CheckPrintGraph.TabIndex = 2;
		this.CheckPrintGraph.Text = "Graphs";
		this.CheckPrintGraph.CheckedChanged += new System.EventHandler(this.CheckPrintGraph_CheckedChanged);

		this.CheckPrintLedger.Location = new System.Drawing.Point(16, 32);
		this.CheckPrintLedger.Name = "CheckPrintLedger";
		this.CheckPrintLedger.Size = new System.Drawing.Size(96, 16);
		this.CheckPrintLedger.TabIndex = 1;
		this.CheckPrintLedger.Text = "Ledger";
		this.CheckPrintLedger.CheckedChanged += new System.EventHandler(this.CheckPrintLedger_CheckedChanged);

		this.CheckPrintCover.Location = new System.Drawing.Point(16, 16);
		this.CheckPrintCover.Name = "CheckPrintCover";
		this.CheckPrintCover.Size = new System.Drawing.Size(96, 16);
		this.CheckPrintCover.TabIndex = 0;
		this.CheckPrintCover.Text = "Cover";
		this.CheckPrintCover.CheckedChanged += new System.EventHandler(this.CheckPrintCover_CheckedChanged);

		this.MenuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.MainFile,
			this.MainView,
			this.MainDemo,
			this.MainHelp});

		this.MainFile.Index = 0;
		this.MainFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.MainFileNew,
			this.MainFileLine0,
			this.MainFileOpen,
			this.MainFileLine1,
			this.MainFileSave,
			this.MainFileSaveDefault,
			this.MainFileLine2,
			this.MainFileUpdate,
			this.MainFileLine3,
			this.MainFileExit});
		this.MainFile.Text = "File";

		this.MainFileNew.Index = 0;
		this.MainFileNew.Text = "New";
		this.MainFileNew.Click += new System.EventHandler(this.MainFileNew_Click);

		this.MainFileLine0.Index = 1;
		this.MainFileLine0.Text = "-";

		this.MainFileOpen.Index = 2;
		this.MainFileOpen.Text = "Open";
		this.MainFileOpen.Click += new System.EventHandler(this.MainFileOpen_Click);

		this.MainFileLine1.Index = 3;
		this.MainFileLine1.Text = "-";

		this.MainFileSave.Index = 4;
		this.MainFileSave.Text = "Save";
		this.MainFileSave.Click += new System.EventHandler(this.MainFileSave_Click);

		this.MainFileSaveDefault.Index = 5;
		this.MainFileSaveDefault.Text = "Save As Default";
		this.MainFileSaveDefault.Click += new System.EventHandler(this.MainFileSaveDefault_Click);

		this.MainFileLine2.Index = 6;
		this.MainFileLine2.Text = "-";

		this.MainFileUpdate.Index = 7;
		this.MainFileUpdate.Text = "Internet Update";
		this.MainFileUpdate.Click += new System.EventHandler(this.MainFileUpdate_Click);

		this.MainFileLine3.Index = 8;
		this.MainFileLine3.Text = "-";

		this.MainFileExit.Index = 9;
		this.MainFileExit.Text = "Exit";
		this.MainFileExit.Click += new System.EventHandler(this.MainFileExit_Click);

		this.MainView.Index = 1;
		this.MainView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.MainViewSize});
		this.MainView.Text = "View";

		this.MainViewSize.Index = 0;
		this.MainViewSize.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.MainViewSizeSmallest,
			this.MainViewSizeSmall,
			this.MainViewSizeMedium,
			this.MainViewSizeLarge,
			this.MainViewSizeLargest});
		this.MainViewSize.Text = "Font Size";

		this.MainViewSizeSmallest.Index = 0;
		this.MainViewSizeSmallest.Text = "Smallest";
		this.MainViewSizeSmallest.Click += new System.EventHandler(this.MainViewSizeSmallest_Click);

		this.MainViewSizeSmall.Index = 1;
		this.MainViewSizeSmall.Text = "Small";
		this.MainViewSizeSmall.Click += new System.EventHandler(this.MainViewSizeSmall_Click);

		this.MainViewSizeMedium.Index = 2;
		this.MainViewSizeMedium.Text = "Medium";
		this.MainViewSizeMedium.Click += new System.EventHandler(this.MainViewSizeMedium_Click);

		this.MainViewSizeLarge.Index = 3;
		this.MainViewSizeLarge.Text = "Large";
		this.MainViewSizeLarge.Click += new System.EventHandler(this.MainViewSizeLarge_Click);

		this.MainViewSizeLargest.Index = 4;
		this.MainViewSizeLargest.Text = "Largest";
		this.MainViewSizeLargest.Click += new System.EventHandler(this.MainViewSizeLargest_Click);

		this.MainDemo.Index = 2;
		this.MainDemo.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.MainDemoModule});
		this.MainDemo.Text = "Demo";

		this.MainDemoModule.Index = 0;
		this.MainDemoModule.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.MainDemoModuleInvoke,
			this.MainDemoModuleService});
		this.MainDemoModule.Text = "Modules";

		this.MainDemoModuleInvoke.Index = 0;
		this.MainDemoModuleInvoke.Text = "Use Local .DLL's";
		this.MainDemoModuleInvoke.Click += new System.EventHandler(this.MainDemoModuleInvoke_Click);

		this.MainDemoModuleService.Index = 1;
		this.MainDemoModuleService.Text = "Use Web Services";
		this.MainDemoModuleService.Click += new System.EventHandler(this.MainDemoModuleService_Click);

		this.MainHelp.Index = 3;
		this.MainHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.MainHelpContents,
			this.MainHelpLine0,
			this.MainHelpAbout});
		this.MainHelp.Text = "Help";

		this.MainHelpContents.Index = 0;
		this.MainHelpContents.Text = "Contents";
		this.MainHelpContents.Click += new System.EventHandler(this.MainHelpContents_Click);

		this.MainHelpLine0.Index = 1;
		this.MainHelpLine0.Text = "-";

		this.MainHelpAbout.Index = 2;
		this.MainHelpAbout.Text = "About";
		this.MainHelpAbout.Click += new System.EventHandler(this.MainHelpAbout_Click);

		this.PushCancel.Anchor = AnchorStyles.Bottom;
		this.PushCancel.DialogResult = DialogResult.Cancel;
		this.PushCancel.Location = new System.Drawing.Point(332, 364);
		this.PushCancel.Name = "PushCancel";
		this.PushCancel.Size = new System.Drawing.Size(64, 24);
		this.PushCancel.TabIndex = 2;
		this.PushCancel.Text = "Cancel";

		this.PushOK.Anchor = AnchorStyles.Bottom;
		this.PushOK.DialogResult = DialogResult.OK;
		this.PushOK.Location = new System.Drawing.Point(236, 364);
		this.PushOK.Name = "PushOK";
		this.PushOK.Size = new System.Drawing.Size(64, 24);
		this.PushOK.TabIndex = 1;
		this.PushOK.Text = "OK";

		this.AcceptButton = this.PushOK;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.PushCancel;
		this.ClientSize = new System.Drawing.Size(632, 393);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.PushCancel,
			this.PushOK,
			this.TabBase});
		this.Menu = this.MenuMain;
		this.MinimumSize = new System.Drawing.Size(640, 408);
		this.Name = "FormUL";
		this.StartPosition = FormStartPosition.Manual;
		this.Text = "Universal Life";
		this.Closing += new System.ComponentModel.CancelEventHandler(this.FormUL_Closing);
		this.Load += new System.EventHandler(this.FormUL_Load);

		this.TabBase.ResumeLayout(false);
		this.PageAgent.ResumeLayout(false);
		this.PageClient.ResumeLayout(false);
		this.PageDescription.ResumeLayout(false);
		this.PageProduct.ResumeLayout(false);
		this.PageClass.ResumeLayout(false);
		this.PanelFlat.ResumeLayout(false);
		this.PageCoverage.ResumeLayout(false);
		this.PageRider.ResumeLayout(false);
		this.PanelCR.ResumeLayout(false);
		this.PanelADB.ResumeLayout(false);
		this.PanelWP.ResumeLayout(false);
		this.PanelTR.ResumeLayout(false);
		this.PageOutlay.ResumeLayout(false);
		this.PageSummary.ResumeLayout(false);
		this.PageGraph.ResumeLayout(false);
		this.GroupGraph.ResumeLayout(false);
		this.PagePreview.ResumeLayout(false);
		this.GroupPrint.ResumeLayout(false);
		this.ResumeLayout(false);
	}
}
}
