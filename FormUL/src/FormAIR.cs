/*
 * Edits one additional insured, held as a Packet, through a modal dialog with four tabs. On Load
 * the form is scaled, and PushData copies TheAIR, if set, into the controls. The three checkboxes
 * share one handler that recomputes which fields are enabled. Death benefit amounts are kept per
 * age in DBA, and the View button opens them in an outlay grid for year-by-year editing. On
 * closing with OK, PullData checks the entries against the product profile and builds a new
 * Packet. If a check fails, a Validation exception is turned into a message, and the dialog stays
 * open on the offending tab.
 */
#region Usings
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Library;
#endregion

namespace FormUL {
/// <summary>
/// OK and Cancel carry their DialogResult and act as the Enter and Escape buttons, so a click
/// closes a modal ShowDialog with that result.
/// </summary>
public class FormAIR : Form {
	#region Controls
   private System.Windows.Forms.Button PushCancel;
   private System.Windows.Forms.Button PushOK;
   private System.Windows.Forms.TabControl TabAIR;
   private System.Windows.Forms.TabPage PageAIRPersonal;
   private System.Windows.Forms.TabPage PageAIRClass;
   private System.Windows.Forms.TabPage PageAIRCoverage;
   private System.Windows.Forms.TabPage PageAIRRider;
   private System.Windows.Forms.RadioButton RadioAIRSexFemale;
   private System.Windows.Forms.RadioButton RadioAIRSexMale;
   private System.Windows.Forms.Label LabelAIRSex;
   private System.Windows.Forms.TextBox TextAIRAge;
   private System.Windows.Forms.Label LabelAIRAge;
   private System.Windows.Forms.CheckBox CheckAIRDOB;
   private System.Windows.Forms.DateTimePicker DateAIRDOB;
   private System.Windows.Forms.Label LabelAIRDOB;
   private System.Windows.Forms.TextBox TextAIRNameLast;
   private System.Windows.Forms.TextBox TextAIRNameMiddle;
   private System.Windows.Forms.TextBox TextAIRNameFirst;
   private System.Windows.Forms.Label LabelAIRName;
   private System.Windows.Forms.Label LabelAIRNameLast;
   private System.Windows.Forms.Label LabelAIRNameMiddle;
   private System.Windows.Forms.Label LabelAIRNameFirst;
   private System.Windows.Forms.Label LabelairFlatAmount;
   private System.Windows.Forms.CheckBox CheckAIRFlat;
   private System.Windows.Forms.TextBox TextAIRFlatYears;
   private System.Windows.Forms.Label LabelAIRFlatYears;
   private System.Windows.Forms.TextBox TextAIRFlatAmount;
   internal System.Windows.Forms.ComboBox DropAIRTable;
   private System.Windows.Forms.Label LabelAIRTable;
   internal System.Windows.Forms.ComboBox DropAIRClass;
   private System.Windows.Forms.Label LabelAIRClass;
   private System.Windows.Forms.Button PushAIRAmountView;
   private System.Windows.Forms.TextBox TextAIRAmount;
   private System.Windows.Forms.Label LabelAIRAmount;
   internal System.Windows.Forms.ComboBox DropAIRADBExtra;
   private System.Windows.Forms.Label LabelAIRADBExtra;
   private System.Windows.Forms.TextBox TextAIRADBAmount;
   private System.Windows.Forms.Label LabelAIRADBAmount;
   private System.Windows.Forms.CheckBox CheckAIRADB;
	#endregion
	#region Member vars
	private Library.Sizer TheSizer ; 
   private float GrowRate;
   private System.ComponentModel.Container components = null;
	#endregion
	#region Constructor
    /// <summary>
    /// The profile is read for age limits, the age basis, the rider expiry age and the ADB limits,
    /// and for whether the ADB rider exists.
    /// </summary>
    public FormAIR(float grow_rate, ProdProfile profile)
   {
      InitializeComponent();
      // Asked for again now the title bar is on: Mono keeps the window size when it appears and
      // the client area shrinks, where .NET keeps the client size.
      ClientSize = new System.Drawing.Size(442, 180);
		// Built after InitializeComponent, so the form it is handed already holds all its
		// controls.
		TheSizer = new Library.Sizer(this) ; //Tell it what form it gets
      // Kept for Load, where scaling is applied; the constructor does not apply it.
      GrowRate=grow_rate;
      Profile=profile;
      // A birth date may be any day up to today.
      DateAIRDOB.MaxDate = DateTime.Today;
      DateAIRDOB.Value = DateTime.Today;
      // All three checkboxes share one handler, which recomputes every dependent Enabled state
      // rather than only the changed one.
      CheckAIRDOB.CheckedChanged += new System.EventHandler(this.Check_CheckedChanged);
      CheckAIRFlat.CheckedChanged += new System.EventHandler(this.Check_CheckedChanged);
      CheckAIRADB.CheckedChanged += new System.EventHandler(this.Check_CheckedChanged);
      PushAIRAmountView.Click += new System.EventHandler(this.PushAIRAmountView_Click);
      Closing += new System.ComponentModel.CancelEventHandler(this.FormAIR_Closing);
	}
	#endregion Constructor
	#region Dispose
   /// <summary>
   /// Clean up any resources being used.
   /// </summary>
   protected override void Dispose( bool disposing )
   {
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
	#region FormAIR.cs
   /// <summary>
   /// Layout is suspended until every child is added. The tab control anchors to all four sides and
   /// the buttons to the bottom, so they follow the form when it grows. Age takes at most two
   /// characters, so 99 is the highest typed age.
   /// </summary>
   private void InitializeComponent()
   {
      this.PushCancel = new System.Windows.Forms.Button();
      this.PushOK = new System.Windows.Forms.Button();
      this.TabAIR = new System.Windows.Forms.TabControl();
      this.PageAIRPersonal = new System.Windows.Forms.TabPage();
      this.RadioAIRSexFemale = new System.Windows.Forms.RadioButton();
      this.RadioAIRSexMale = new System.Windows.Forms.RadioButton();
      this.LabelAIRSex = new System.Windows.Forms.Label();
      this.TextAIRAge = new System.Windows.Forms.TextBox();
      this.LabelAIRAge = new System.Windows.Forms.Label();
      this.CheckAIRDOB = new System.Windows.Forms.CheckBox();
      this.DateAIRDOB = new System.Windows.Forms.DateTimePicker();
      this.LabelAIRDOB = new System.Windows.Forms.Label();
      this.TextAIRNameLast = new System.Windows.Forms.TextBox();
      this.TextAIRNameMiddle = new System.Windows.Forms.TextBox();
      this.TextAIRNameFirst = new System.Windows.Forms.TextBox();
      this.LabelAIRName = new System.Windows.Forms.Label();
      this.LabelAIRNameLast = new System.Windows.Forms.Label();
      this.LabelAIRNameMiddle = new System.Windows.Forms.Label();
      this.LabelAIRNameFirst = new System.Windows.Forms.Label();
      this.PageAIRClass = new System.Windows.Forms.TabPage();
      this.LabelairFlatAmount = new System.Windows.Forms.Label();
      this.CheckAIRFlat = new System.Windows.Forms.CheckBox();
      this.TextAIRFlatYears = new System.Windows.Forms.TextBox();
      this.LabelAIRFlatYears = new System.Windows.Forms.Label();
      this.TextAIRFlatAmount = new System.Windows.Forms.TextBox();
      this.DropAIRTable = new System.Windows.Forms.ComboBox();
      this.LabelAIRTable = new System.Windows.Forms.Label();
      this.DropAIRClass = new System.Windows.Forms.ComboBox();
      this.LabelAIRClass = new System.Windows.Forms.Label();
      this.PageAIRCoverage = new System.Windows.Forms.TabPage();
      this.PushAIRAmountView = new System.Windows.Forms.Button();
      this.TextAIRAmount = new System.Windows.Forms.TextBox();
      this.LabelAIRAmount = new System.Windows.Forms.Label();
      this.PageAIRRider = new System.Windows.Forms.TabPage();
      this.DropAIRADBExtra = new System.Windows.Forms.ComboBox();
      this.LabelAIRADBExtra = new System.Windows.Forms.Label();
      this.TextAIRADBAmount = new System.Windows.Forms.TextBox();
      this.LabelAIRADBAmount = new System.Windows.Forms.Label();
      this.CheckAIRADB = new System.Windows.Forms.CheckBox();
      this.TabAIR.SuspendLayout();
      this.PageAIRPersonal.SuspendLayout();
      this.PageAIRClass.SuspendLayout();
      this.PageAIRCoverage.SuspendLayout();
      this.PageAIRRider.SuspendLayout();
      this.SuspendLayout();
      // 
      // PushCancel
      // 
      this.PushCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.PushCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.PushCancel.Location = new System.Drawing.Point(236, 152);
      this.PushCancel.Name = "PushCancel";
      this.PushCancel.Size = new System.Drawing.Size(64, 24);
      this.PushCancel.TabIndex = 2;
      this.PushCancel.Text = "Cancel";
      // 
      // PushOK
      // 
      this.PushOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.PushOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.PushOK.Location = new System.Drawing.Point(140, 152);
      this.PushOK.Name = "PushOK";
      this.PushOK.Size = new System.Drawing.Size(64, 24);
      this.PushOK.TabIndex = 1;
      this.PushOK.Text = "OK";
      // 
      // TabAIR
      // 
      this.TabAIR.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.TabAIR.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.PageAIRPersonal,
                                                                          this.PageAIRClass,
                                                                          this.PageAIRCoverage,
                                                                          this.PageAIRRider});
      this.TabAIR.Location = new System.Drawing.Point(8, 8);
      this.TabAIR.Name = "TabAIR";
      this.TabAIR.SelectedIndex = 0;
      this.TabAIR.Size = new System.Drawing.Size(428, 140);
      this.TabAIR.TabIndex = 0;
      // 
      // PageAIRPersonal
      // 
      this.PageAIRPersonal.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                   this.RadioAIRSexFemale,
                                                                                   this.RadioAIRSexMale,
                                                                                   this.LabelAIRSex,
                                                                                   this.TextAIRAge,
                                                                                   this.LabelAIRAge,
                                                                                   this.CheckAIRDOB,
                                                                                   this.DateAIRDOB,
                                                                                   this.LabelAIRDOB,
                                                                                   this.TextAIRNameLast,
                                                                                   this.TextAIRNameMiddle,
                                                                                   this.TextAIRNameFirst,
                                                                                   this.LabelAIRName,
                                                                                   this.LabelAIRNameLast,
                                                                                   this.LabelAIRNameMiddle,
                                                                                   this.LabelAIRNameFirst});
      this.PageAIRPersonal.Location = new System.Drawing.Point(4, 22);
      this.PageAIRPersonal.Name = "PageAIRPersonal";
      this.PageAIRPersonal.Size = new System.Drawing.Size(420, 114);
      this.PageAIRPersonal.TabIndex = 0;
      this.PageAIRPersonal.Text = "Personal";
      // 
      // RadioAIRSexFemale
      // 
      this.RadioAIRSexFemale.Location = new System.Drawing.Point(92, 92);
      this.RadioAIRSexFemale.Name = "RadioAIRSexFemale";
      this.RadioAIRSexFemale.Size = new System.Drawing.Size(60, 16);
      this.RadioAIRSexFemale.TabIndex = 14;
      this.RadioAIRSexFemale.Text = "Female";
      // 
      // RadioAIRSexMale
      // 
      this.RadioAIRSexMale.Location = new System.Drawing.Point(92, 76);
      this.RadioAIRSexMale.Name = "RadioAIRSexMale";
      this.RadioAIRSexMale.Size = new System.Drawing.Size(60, 16);
      this.RadioAIRSexMale.TabIndex = 13;
      this.RadioAIRSexMale.Text = "Male";
      // 
      // LabelAIRSex
      // 
      this.LabelAIRSex.Location = new System.Drawing.Point(8, 84);
      this.LabelAIRSex.Name = "LabelAIRSex";
      this.LabelAIRSex.Size = new System.Drawing.Size(72, 16);
      this.LabelAIRSex.TabIndex = 12;
      this.LabelAIRSex.Text = "Sex";
      // 
      // TextAIRAge
      // 
      this.TextAIRAge.Location = new System.Drawing.Point(232, 52);
      this.TextAIRAge.MaxLength = 2;
      this.TextAIRAge.Name = "TextAIRAge";
      this.TextAIRAge.Size = new System.Drawing.Size(24, 20);
      this.TextAIRAge.TabIndex = 11;
      this.TextAIRAge.Text = "";
      // 
      // LabelAIRAge
      // 
      this.LabelAIRAge.Location = new System.Drawing.Point(196, 56);
      this.LabelAIRAge.Name = "LabelAIRAge";
      this.LabelAIRAge.Size = new System.Drawing.Size(32, 16);
      this.LabelAIRAge.TabIndex = 10;
      this.LabelAIRAge.Text = "Age";
      // 
      // CheckAIRDOB
      // 
      this.CheckAIRDOB.Location = new System.Drawing.Point(84, 56);
      this.CheckAIRDOB.Name = "CheckAIRDOB";
      this.CheckAIRDOB.Size = new System.Drawing.Size(16, 16);
      this.CheckAIRDOB.TabIndex = 8;
      // 
      // DateAIRDOB
      // 
      this.DateAIRDOB.CustomFormat = "MM/dd/yyyy";
      this.DateAIRDOB.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.DateAIRDOB.Location = new System.Drawing.Point(104, 52);
      this.DateAIRDOB.MaxDate = new System.DateTime(2004, 1, 1, 0, 0, 0, 0);
      this.DateAIRDOB.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
      this.DateAIRDOB.Name = "DateAIRDOB";
      this.DateAIRDOB.Size = new System.Drawing.Size(88, 20);
      this.DateAIRDOB.TabIndex = 9;
      this.DateAIRDOB.Value = new System.DateTime(2004, 1, 1, 0, 0, 0, 0);
      // 
      // LabelAIRDOB
      // 
      this.LabelAIRDOB.Location = new System.Drawing.Point(8, 56);
      this.LabelAIRDOB.Name = "LabelAIRDOB";
      this.LabelAIRDOB.Size = new System.Drawing.Size(72, 16);
      this.LabelAIRDOB.TabIndex = 7;
      this.LabelAIRDOB.Text = "Birthdate";
      // 
      // TextAIRNameLast
      // 
      this.TextAIRNameLast.Location = new System.Drawing.Point(308, 24);
      this.TextAIRNameLast.Name = "TextAIRNameLast";
      this.TextAIRNameLast.Size = new System.Drawing.Size(108, 20);
      this.TextAIRNameLast.TabIndex = 6;
      this.TextAIRNameLast.Text = "";
      // 
      // TextAIRNameMiddle
      // 
      this.TextAIRNameMiddle.Location = new System.Drawing.Point(196, 24);
      this.TextAIRNameMiddle.Name = "TextAIRNameMiddle";
      this.TextAIRNameMiddle.Size = new System.Drawing.Size(108, 20);
      this.TextAIRNameMiddle.TabIndex = 5;
      this.TextAIRNameMiddle.Text = "";
      // 
      // TextAIRNameFirst
      // 
      this.TextAIRNameFirst.Location = new System.Drawing.Point(84, 24);
      this.TextAIRNameFirst.Name = "TextAIRNameFirst";
      this.TextAIRNameFirst.Size = new System.Drawing.Size(108, 20);
      this.TextAIRNameFirst.TabIndex = 4;
      this.TextAIRNameFirst.Text = "";
      // 
      // LabelAIRName
      // 
      this.LabelAIRName.Location = new System.Drawing.Point(8, 28);
      this.LabelAIRName.Name = "LabelAIRName";
      this.LabelAIRName.Size = new System.Drawing.Size(72, 16);
      this.LabelAIRName.TabIndex = 3;
      this.LabelAIRName.Text = "Name";
      // 
      // LabelAIRNameLast
      // 
      this.LabelAIRNameLast.Location = new System.Drawing.Point(312, 8);
      this.LabelAIRNameLast.Name = "LabelAIRNameLast";
      this.LabelAIRNameLast.Size = new System.Drawing.Size(44, 16);
      this.LabelAIRNameLast.TabIndex = 2;
      this.LabelAIRNameLast.Text = "Last";
      // 
      // LabelAIRNameMiddle
      // 
      this.LabelAIRNameMiddle.Location = new System.Drawing.Point(200, 8);
      this.LabelAIRNameMiddle.Name = "LabelAIRNameMiddle";
      this.LabelAIRNameMiddle.Size = new System.Drawing.Size(44, 16);
      this.LabelAIRNameMiddle.TabIndex = 1;
      this.LabelAIRNameMiddle.Text = "Middle";
      // 
      // LabelAIRNameFirst
      // 
      this.LabelAIRNameFirst.Location = new System.Drawing.Point(88, 8);
      this.LabelAIRNameFirst.Name = "LabelAIRNameFirst";
      this.LabelAIRNameFirst.Size = new System.Drawing.Size(44, 16);
      this.LabelAIRNameFirst.TabIndex = 0;
      this.LabelAIRNameFirst.Text = "First";
      // 
      // PageAIRClass
      // 
      this.PageAIRClass.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                this.LabelairFlatAmount,
                                                                                this.CheckAIRFlat,
                                                                                this.TextAIRFlatYears,
                                                                                this.LabelAIRFlatYears,
                                                                                this.TextAIRFlatAmount,
                                                                                this.DropAIRTable,
                                                                                this.LabelAIRTable,
                                                                                this.DropAIRClass,
                                                                                this.LabelAIRClass});
      this.PageAIRClass.Location = new System.Drawing.Point(4, 22);
      this.PageAIRClass.Name = "PageAIRClass";
      this.PageAIRClass.Size = new System.Drawing.Size(420, 110);
      this.PageAIRClass.TabIndex = 1;
      this.PageAIRClass.Text = "Class";
      // 
      // LabelairFlatAmount
      // 
      this.LabelairFlatAmount.Location = new System.Drawing.Point(84, 68);
      this.LabelairFlatAmount.Name = "LabelairFlatAmount";
      this.LabelairFlatAmount.Size = new System.Drawing.Size(60, 16);
      this.LabelairFlatAmount.TabIndex = 5;
      this.LabelairFlatAmount.Text = "Amount";
      // 
      // CheckAIRFlat
      // 
      this.CheckAIRFlat.Location = new System.Drawing.Point(8, 64);
      this.CheckAIRFlat.Name = "CheckAIRFlat";
      this.CheckAIRFlat.Size = new System.Drawing.Size(72, 24);
      this.CheckAIRFlat.TabIndex = 4;
      this.CheckAIRFlat.Text = "Flat Extra";
      // 
      // TextAIRFlatYears
      // 
      this.TextAIRFlatYears.Location = new System.Drawing.Point(260, 64);
      this.TextAIRFlatYears.Name = "TextAIRFlatYears";
      this.TextAIRFlatYears.Size = new System.Drawing.Size(28, 20);
      this.TextAIRFlatYears.TabIndex = 8;
      this.TextAIRFlatYears.Text = "";
      // 
      // LabelAIRFlatYears
      // 
      this.LabelAIRFlatYears.Location = new System.Drawing.Point(220, 68);
      this.LabelAIRFlatYears.Name = "LabelAIRFlatYears";
      this.LabelAIRFlatYears.Size = new System.Drawing.Size(36, 16);
      this.LabelAIRFlatYears.TabIndex = 7;
      this.LabelAIRFlatYears.Text = "Years";
      // 
      // TextAIRFlatAmount
      // 
      this.TextAIRFlatAmount.Location = new System.Drawing.Point(148, 64);
      this.TextAIRFlatAmount.Name = "TextAIRFlatAmount";
      this.TextAIRFlatAmount.Size = new System.Drawing.Size(60, 20);
      this.TextAIRFlatAmount.TabIndex = 6;
      this.TextAIRFlatAmount.Text = "";
      // 
      // DropAIRTable
      // 
      this.DropAIRTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.DropAIRTable.Location = new System.Drawing.Point(84, 40);
      this.DropAIRTable.Name = "DropAIRTable";
      this.DropAIRTable.Size = new System.Drawing.Size(60, 21);
      this.DropAIRTable.TabIndex = 3;
      // 
      // LabelAIRTable
      // 
      this.LabelAIRTable.Location = new System.Drawing.Point(8, 44);
      this.LabelAIRTable.Name = "LabelAIRTable";
      this.LabelAIRTable.Size = new System.Drawing.Size(72, 16);
      this.LabelAIRTable.TabIndex = 2;
      this.LabelAIRTable.Text = "Table";
      // 
      // DropAIRClass
      // 
      this.DropAIRClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.DropAIRClass.Location = new System.Drawing.Point(84, 8);
      this.DropAIRClass.Name = "DropAIRClass";
      this.DropAIRClass.Size = new System.Drawing.Size(128, 21);
      this.DropAIRClass.TabIndex = 1;
      // 
      // LabelAIRClass
      // 
      this.LabelAIRClass.Location = new System.Drawing.Point(8, 12);
      this.LabelAIRClass.Name = "LabelAIRClass";
      this.LabelAIRClass.Size = new System.Drawing.Size(72, 16);
      this.LabelAIRClass.TabIndex = 0;
      this.LabelAIRClass.Text = "Class";
      // 
      // PageAIRCoverage
      // 
      this.PageAIRCoverage.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.PushAIRAmountView,
                                                                                    this.TextAIRAmount,
                                                                                    this.LabelAIRAmount});
      this.PageAIRCoverage.Location = new System.Drawing.Point(4, 22);
      this.PageAIRCoverage.Name = "PageAIRCoverage";
      this.PageAIRCoverage.Size = new System.Drawing.Size(420, 110);
      this.PageAIRCoverage.TabIndex = 2;
      this.PageAIRCoverage.Text = "Coverage";
      // 
      // PushAIRAmountView
      // 
      this.PushAIRAmountView.Location = new System.Drawing.Point(164, 8);
      this.PushAIRAmountView.Name = "PushAIRAmountView";
      this.PushAIRAmountView.Size = new System.Drawing.Size(60, 22);
      this.PushAIRAmountView.TabIndex = 2;
      this.PushAIRAmountView.Text = "View";
      // 
      // TextAIRAmount
      // 
      this.TextAIRAmount.Location = new System.Drawing.Point(80, 8);
      this.TextAIRAmount.Name = "TextAIRAmount";
      this.TextAIRAmount.Size = new System.Drawing.Size(76, 20);
      this.TextAIRAmount.TabIndex = 1;
      this.TextAIRAmount.Text = "";
      // 
      // LabelAIRAmount
      // 
      this.LabelAIRAmount.Location = new System.Drawing.Point(8, 12);
      this.LabelAIRAmount.Name = "LabelAIRAmount";
      this.LabelAIRAmount.Size = new System.Drawing.Size(64, 16);
      this.LabelAIRAmount.TabIndex = 0;
      this.LabelAIRAmount.Text = "Amount";
      // 
      // PageAIRRider
      // 
      this.PageAIRRider.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                this.DropAIRADBExtra,
                                                                                this.LabelAIRADBExtra,
                                                                                this.TextAIRADBAmount,
                                                                                this.LabelAIRADBAmount,
                                                                                this.CheckAIRADB});
      this.PageAIRRider.Location = new System.Drawing.Point(4, 22);
      this.PageAIRRider.Name = "PageAIRRider";
      this.PageAIRRider.Size = new System.Drawing.Size(420, 110);
      this.PageAIRRider.TabIndex = 3;
      this.PageAIRRider.Text = "Rider";
      // 
      // DropAIRADBExtra
      // 
      this.DropAIRADBExtra.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.DropAIRADBExtra.Location = new System.Drawing.Point(240, 32);
      this.DropAIRADBExtra.Name = "DropAIRADBExtra";
      this.DropAIRADBExtra.Size = new System.Drawing.Size(48, 21);
      this.DropAIRADBExtra.TabIndex = 4;
      // 
      // LabelAIRADBExtra
      // 
      this.LabelAIRADBExtra.Location = new System.Drawing.Point(160, 36);
      this.LabelAIRADBExtra.Name = "LabelAIRADBExtra";
      this.LabelAIRADBExtra.Size = new System.Drawing.Size(76, 16);
      this.LabelAIRADBExtra.TabIndex = 3;
      this.LabelAIRADBExtra.Text = "Percent Extra";
      // 
      // TextAIRADBAmount
      // 
      this.TextAIRADBAmount.Location = new System.Drawing.Point(240, 8);
      this.TextAIRADBAmount.Name = "TextAIRADBAmount";
      this.TextAIRADBAmount.Size = new System.Drawing.Size(76, 20);
      this.TextAIRADBAmount.TabIndex = 2;
      this.TextAIRADBAmount.Text = "";
      // 
      // LabelAIRADBAmount
      // 
      this.LabelAIRADBAmount.Location = new System.Drawing.Point(160, 12);
      this.LabelAIRADBAmount.Name = "LabelAIRADBAmount";
      this.LabelAIRADBAmount.Size = new System.Drawing.Size(76, 16);
      this.LabelAIRADBAmount.TabIndex = 1;
      this.LabelAIRADBAmount.Text = "Amount";
      // 
      // CheckAIRADB
      // 
      this.CheckAIRADB.Location = new System.Drawing.Point(8, 12);
      this.CheckAIRADB.Name = "CheckAIRADB";
      this.CheckAIRADB.Size = new System.Drawing.Size(148, 16);
      this.CheckAIRADB.TabIndex = 0;
      this.CheckAIRADB.Text = "Accidental Death Benefit";
      // 
      // FormAIR
      // 
      this.AcceptButton = this.PushOK;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.PushCancel;
      this.ClientSize = new System.Drawing.Size(442, 180);
      this.ControlBox = false;
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                   this.TabAIR,
                                                                   this.PushCancel,
                                                                   this.PushOK});
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormAIR";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Additional Insured";
      this.Load += new System.EventHandler(this.FormAIR_Load);
      this.TabAIR.ResumeLayout(false);
      this.PageAIRPersonal.ResumeLayout(false);
      this.PageAIRClass.ResumeLayout(false);
      this.PageAIRCoverage.ResumeLayout(false);
      this.PageAIRRider.ResumeLayout(false);
      this.ResumeLayout(false);

   }
	#endregion //FormAIR.cs

	private void FormAIR_Load(object sender, System.EventArgs e) {
		TheSizer.Update(GrowRate) ;
		TheSizer.FormSize(GrowRate); //Size it last
		PushData();
	}

	#region Data
	/// <summary>
	/// The insured: handed in to edit, and handed back on OK
	/// </summary>
	public Packet TheAIR;
	private ProdProfile Profile;
	/// <summary>
	/// Reused for each age computation; Changed recomputes its ages from the birth date given.
	/// </summary>
	private MyAge TheAge = new MyAge();
	/// <summary>
	/// Death benefit amount indexed by attained age, so it covers ages 0 to 99. One level amount or
	/// a year-by-year schedule both live here.
	/// </summary>
	private decimal[] DBA = new decimal[100];

	private void PushData() {
		// Drop-down lists with items but no selection get their first item, so the form opens with
		// a choice shown.
		foreach (ComboBox drop in new ComboBox[] {DropAIRClass, DropAIRTable, DropAIRADBExtra}) {
			if (drop.SelectedIndex == -1 && drop.Items.Count > 0) drop.SelectedIndex = 0;
		}
		if (TheAIR != null) {
			TextAIRNameFirst.Text = TheAIR.GetString("AIRNameFirst");
			TextAIRNameMiddle.Text = TheAIR.GetString("AIRNameMiddle");
			TextAIRNameLast.Text = TheAIR.GetString("AIRNameLast");
			CheckAIRDOB.Checked = TheAIR.TestValue("AIRDOB");
			if (CheckAIRDOB.Checked) DateAIRDOB.Value = TheAIR.GetDateTime("AIRDOB");
			TextAIRAge.Text = TextForm.SetInteger(TheAIR.GetInt32("AIRAge"));
			// Any stored sex other than Female shows as Male, so exactly one radio button is
			// checked.
			RadioAIRSexFemale.Checked = TheAIR.GetInt32("AIRSex") == SexType.Female;
			RadioAIRSexMale.Checked = !RadioAIRSexFemale.Checked;
			CheckAIRFlat.Checked = TheAIR.GetBoolean("Flat");
			TextAIRFlatAmount.Text = TextForm.SetDollar(TheAIR.GetDecimal("FlatAmount"), 2);
			TextAIRFlatYears.Text = TextForm.SetInteger(TheAIR.GetInt32("FlatYears"));
			// All 100 years are loaded, not only the rider years, so the grid and ReadAmount start
			// from the stored schedule.
			for (int y = 0; y < DBA.Length; ++y) DBA[y] = TheAIR.GetDecimal("DBA", y);
			// The box shows the amount at the stored issue age, which is the first year of
			// coverage.
			TextAIRAmount.Text = TextForm.SetDollar(DBA[TheAIR.GetInt32("AIRAge")], 0);
			CheckAIRADB.Checked = TheAIR.GetBoolean("ADB");
			TextAIRADBAmount.Text = TextForm.SetDollar(TheAIR.GetDecimal("ADBAmount"), 0);
		}
		// Run once by hand after loading, with no sender, so the Enabled states match the loaded
		// values even when TheAIR is null.
		Check_CheckedChanged(null, EventArgs.Empty);
	}

	private void Check_CheckedChanged(object sender, System.EventArgs e) {
		DateAIRDOB.Enabled = CheckAIRDOB.Checked;
		TextAIRAge.Enabled = !CheckAIRDOB.Checked;
		TextAIRFlatAmount.Enabled = TextAIRFlatYears.Enabled = CheckAIRFlat.Checked;
		// ADB can only be chosen when the profile defines the ADB rider. Its amount and extra need
		// the box both enabled and checked.
		CheckAIRADB.Enabled = Profile.Exists("AIR().ADB().Root");
		TextAIRADBAmount.Enabled = DropAIRADBExtra.Enabled = CheckAIRADB.Enabled && CheckAIRADB.Checked;
	}

	/// <summary>
	/// The insured's issue age, from the birth date on the product's age basis or as typed
	/// </summary>
	private int IssueAge() {
		if (!CheckAIRDOB.Checked) return TextForm.GetInt32(TextAIRAge.Text);
		TheAge.Changed(DateAIRDOB.Value);
		// Age mode 1 uses age nearest birthday; any other mode uses age last birthday.
		return (Profile.GetInt32("Age().Mode") == 1) ? TheAge.AgeNearest : TheAge.AgeLast;
	}

	/// <summary>
	/// A level amount typed in the box replaces every year's amount
	/// </summary>
	private void ReadAmount(int age) {
		decimal amount = TextForm.GetDecimal(TextAIRAmount.Text);
		// All years are overwritten only when the box differs from the current first-year value,
		// so a schedule edited in the grid survives. Example: DBA[45] is 100000 and the box shows
		// 100000, so nothing changes; if the box shows 150000, all 100 entries become 150000.
		if (age >= 0 && age < DBA.Length && amount != DBA[age]) {
			for (int y = 0; y < DBA.Length; ++y) DBA[y] = amount;
		}
	}

	private void PushAIRAmountView_Click(object sender, System.EventArgs e) {
		// The age is clamped into 0..99 so it can index DBA, even when the typed age is out of
		// range.
		int age = Math.Max(0, Math.Min(IssueAge(), DBA.Length - 1));
		int expire = Profile.GetInt32("AIR().AgeRider().Expire");
		ReadAmount(age);
		FormViewOutlay coverage = new FormViewOutlay(GrowRate, 1);
		// The grid spans age to expire-1, or just the issue age when expire is not above it.
		coverage.OutlayView.Reset(age, Math.Max(age, expire - 1));
		coverage.OutlayView.Add(new string[] {"Death", "Benefit", "Amount"}, 1, 0, new System.Collections.SortedList());
		for (int y = age; y < expire; ++y) coverage.OutlayView[0, y] = DBA[y];
		if (coverage.ShowDialog(this) == DialogResult.OK) {
			// Grid edits are copied back only on OK. The box then shows the first year, so the
			// next ReadAmount sees an equal value and keeps the schedule.
			for (int y = age; y < expire; ++y) DBA[y] = coverage.OutlayView[0, y];
			TextAIRAmount.Text = TextForm.SetDollar(DBA[age], 0);
		}
	}

	private void FormAIR_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
		// Only OK is checked; a refused entry keeps the dialog open.
		if (DialogResult != DialogResult.OK) return;
		try {
			// TheAIR is replaced only when PullData returns; on a thrown Validation it keeps its
			// previous value.
			TheAIR = PullData();
		}
		catch (Validation ex) {
			// The tab is switched before focusing, so the control is visible when it takes focus.
			// Setting e.Cancel keeps the dialog open.
			TabAIR.SelectedTab = ex.TheTab;
			ex.TheControl.Focus();
			MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			e.Cancel = true;
		}
	}

	/// <summary>
	/// The insured as ULCalc and ULPrint read it, checked against the product's limits
	/// </summary>
	private Packet PullData() {
		// A fresh packet is built, so AIRDOB, the flat extra keys and the ADB keys are absent when
		// their boxes are unchecked.
		Packet air = new Packet();
		string first = TextAIRNameFirst.Text.Trim(), middle = TextAIRNameMiddle.Text.Trim(), last = TextAIRNameLast.Text.Trim();
		if (first.Length == 0 || last.Length == 0) throw new Validation("Enter the insured's first and last name", first.Length == 0 ? TextAIRNameFirst : TextAIRNameLast);
		air["AIRNameFirst"] = first;
		air["AIRNameMiddle"] = middle;
		air["AIRNameLast"] = last;
		// Parts are joined with single spaces, and a blank middle name is skipped: "Ann Lee"
		// rather than "Ann  Lee".
		air["AIRName"] = (middle.Length == 0) ? first + " " + last : first + " " + middle + " " + last;
		int age = IssueAge();
		int a_low = Profile.GetInt32("AIR().AgeRider().IssueMin");
		int a_high = Profile.GetInt32("AIR().AgeRider().IssueMax");
		// Both limits are inclusive. The error focuses whichever control supplied the age.
		if (age < a_low || age > a_high) {
			throw new Validation("Enter the insured's age from " + TextForm.SetInteger(a_low) + " to " + TextForm.SetInteger(a_high), CheckAIRDOB.Checked ? (Control)DateAIRDOB : TextAIRAge);
		}
		if (CheckAIRDOB.Checked) air["AIRDOB"] = DateAIRDOB.Value.Date;
		air["AIRAge"] = age;
		air["AIRSex"] = RadioAIRSexFemale.Checked ? SexType.Female : SexType.Male;
		air["Class"] = ((ProfileItem)DropAIRClass.SelectedItem).ItemData;
		air["Table"] = ((ProfileItem)DropAIRTable.SelectedItem).ItemData;
		int expire = Profile.GetInt32("AIR().AgeRider().Expire");
		if (CheckAIRFlat.Checked) {
			air["Flat"] = true;
			// A flat extra must be from 0.01 to 99.99 inclusive.
			decimal f_low = new decimal(0.01), f_high = new decimal(99.99);
			decimal amount = TextForm.GetDecimal(TextAIRFlatAmount.Text);
			if (amount < f_low || amount > f_high) {
				throw new Validation("Enter the flat extra amount from " + TextForm.SetDollar(f_low, 2) + " to " + TextForm.SetDollar(f_high, 2), TextAIRFlatAmount);
			}
			air["FlatAmount"] = amount;
			int years = TextForm.GetInt32(TextAIRFlatYears.Text);
			// Years must fit before the rider expires; for example, expire 65 and age 40 allow 1
			// to 25.
			if (years < 1 || years > expire - age) {
				throw new Validation("Enter the flat extra years from 1 to " + TextForm.SetInteger(expire - age), TextAIRFlatYears);
			}
			air["FlatYears"] = years;
		}
		// The typed box is folded into DBA before checking, so a level amount typed without
		// opening the grid is used.
		ReadAmount(age);
		decimal d_high = new decimal(10000000);
		// Each rider year from the issue age to expire-1 must be above zero and at most
		// 10,000,000; only these years are written to the packet.
		for (int y = age; y < expire; ++y) {
			if (DBA[y] <= 0 || DBA[y] > d_high) {
				throw new Validation("The death benefit amount at age " + y.ToString() + " must be from " + TextForm.SetDollar(1, 0) + " to " + TextForm.SetDollar(d_high, 0), TextAIRAmount);
			}
			air["DBA", y] = DBA[y];
		}
		if (CheckAIRADB.Enabled && CheckAIRADB.Checked) {
			air["ADB"] = true;
			decimal d_low = Profile.GetDecimal("AIR().ADB().MinAmount");
			// The cap is the smaller of the profile maximum and the first-year death benefit. For
			// example, a maximum of 250,000 with DBA[age] of 100,000 gives 100,000.
			decimal a_max = Math.Min(Profile.GetDecimal("AIR().ADB().MaxAmount"), DBA[age]);
			decimal amount = TextForm.GetDecimal(TextAIRADBAmount.Text);
			if (amount < d_low || amount > a_max) {
				throw new Validation("Enter the accidental death amount from " + TextForm.SetDollar(d_low, 0) + " to " + TextForm.SetDollar(a_max, 0), TextAIRADBAmount);
			}
			air["ADBAmount"] = amount;
			air["ADBExtra"] = ((ProfileItem)DropAIRADBExtra.SelectedItem).ItemData;
		}
		return air;
	}
	#endregion
}
}
