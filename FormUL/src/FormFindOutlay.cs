/*
 * A dialog for choosing what to solve for: a lump sum, or a modal premium, withdrawal or loan
 * schedule, on a guaranteed or illustrated basis, to reach a target amount at a target age. The
 * caller fills the MP, MW and ML arrays by age and sets the properties. Checking a modal option
 * loads the matching array into the one-column OutlayFind grid for ages AgeStart up to AgeStop.
 * Load sets the minimum size from the sizer and the grid's column width. On OK, Closing copies the
 * grid back into the chosen array and keeps the dialog open until a choice, a target age and a
 * non-zero amount are given.
 */
namespace FormUL
{
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Library;

public class FormFindOutlay : Form {
    private Button PushCancel;
    private Button PushOK;
    public CtrlEditOutlay OutlayFind;
    private Panel PanelOutlay;
    private GroupBox GroupFind;
    private RadioButton RadioFindLump;
    private RadioButton RadioFindMP;
    private RadioButton RadioFindMW;
    private RadioButton RadioFindML;
    private GroupBox GroupBasis;
    private RadioButton RadioBasisGuaranteed;
    private RadioButton RadioBasisIllustrated;
    private GroupBox GroupTarget;
    private TextBox TextTargAmount;
    private Label LabelTargAmount;
    private ComboBox DropTargAge;
    private Label LabelTargAge;

    private Sizer TheSizer;
    private float GrowRate;
    /// <summary>
    /// Column count passed to OutlayFind.Wide when Load computes the minimum width; it stays 1
    /// because each modal handler adds one column.
    /// </summary>
    private int TheCount;
    /// <summary>
    /// AgeStart is inclusive and AgeStop exclusive as indexes into MP, MW and ML, in every grid
    /// loop.
    /// </summary>
    private int AgeStart;
    private int AgeStop;
    /// <summary>
    /// Handed to each OutlayFind.Add call.
    /// </summary>
    private SortedList Keys;

    private System.ComponentModel.Container components = null;

    protected override void Dispose(bool disposing) {
        if( disposing )
            if(components != null) {
				components.Dispose();
				}
        base.Dispose(disposing);
        }

    //***********************************************************************
    //                              Constructor
    //***********************************************************************

    public FormFindOutlay(float grow_rate,int age_start,int age_stop) {
    InitializeComponent();
//-----------------------------------------------------------------------
// Manual
//
    // The Sizer scales the layout by the chosen font size, so the form is not scaled again for
    // the system font (Mono's differs from the designer's and widened it each time).
    AutoScale = false;
    TheSizer = new Sizer(this);

    GrowRate = grow_rate;
    TheCount = 1;

    AgeStart = age_start;
    AgeStop  = age_stop;

    // The target age list holds AgeStart+1 through AgeStop, e.g. start 45 and stop 48 give 46, 47
    // and 48, so the next line preselects the last item.
    for(int a = AgeStart; a < AgeStop; a++) {
       DropTargAge.Items.Add(a + 1);
       }
    DropTargAge.SelectedItem = AgeStop;

    Keys = new SortedList();
    // The only entry is "Find" as -1m, and Closing counts a negative grid value as a chosen age.
    Keys["Find"] = -1m;
    }

//
//***********************************************************************
//                              Member
//***********************************************************************

//-----------
//Properties
//-----------
public decimal[] MP = new decimal[100];
/// <summary>
/// MP, MW and ML each hold 100 values indexed by age; the loops touch indexes AgeStart to
/// AgeStop-1, so AgeStop must not exceed 100.
/// </summary>
public decimal[] MW = new decimal[100];
public decimal[] ML = new decimal[100];

/// <summary>
/// Returns 0 to 3 for Lump, MP, MW or ML, or -1 when none is checked. Setting a value checks that
/// button, which fires its handler and reloads the grid from the array, so the arrays should be
/// filled first; values outside 0 to 3 change nothing.
/// </summary>
public int FindType {
  get {
      int index = -1;

      if(RadioFindLump.Checked)
         index = 0;
      else if(RadioFindMP.Checked)
         index = 1;
      else if(RadioFindMW.Checked)
         index = 2;
      else if(RadioFindML.Checked)
         index = 3;

      return index;
      }
  set{
      switch(value) {
        case 0: RadioFindLump.Checked = true; break;
        case 1: RadioFindMP.Checked   = true; break;
        case 2: RadioFindMW.Checked   = true; break;
        case 3: RadioFindML.Checked   = true; break;
        }//switch
      }//set
  }//FindType

/// <summary>
/// Returns 0 for guaranteed, 1 for illustrated, -1 when neither is checked; other values on set
/// change nothing.
/// </summary>
public int FindBasis {
  get {
      int index = -1;

      if(RadioBasisGuaranteed.Checked)
         index = 0;
      else if(RadioBasisIllustrated.Checked)
         index = 1;

      return index;
      }
  set{
      switch(value) {
        case 0: RadioBasisGuaranteed.Checked = true;  break;
        case 1: RadioBasisIllustrated.Checked = true; break;
        }//switch
      }//set
  }//FindBasis

/// <summary>
/// The list holds boxed ints, so the getter casts the selected item; setting -1 clears the
/// selection.
/// </summary>
public int TargetAge {
  get { return (int)DropTargAge.SelectedItem;
        }
  set {
        if(value == -1)
            DropTargAge.SelectedIndex = -1;
         else
            DropTargAge.SelectedItem = value;
        }//set
  }//TargetAge

/// <summary>
/// Reads the box through TextForm.GetDecimal and writes it back through TextForm.SetDollar.
/// </summary>
public decimal TargetAmount {
  get { return TextForm.GetDecimal(TextTargAmount.Text);
        }
  set { TextTargAmount.Text = TextForm.SetDollar(value,0);
        }//set
  }//TargetAmount

//
//***********************************************************************

private void InitializeComponent() {
    PushCancel = new Button();
    PushOK = new Button();
    PanelOutlay = new Panel();
    OutlayFind = new CtrlEditOutlay();
    GroupFind = new GroupBox();
    RadioFindML = new RadioButton();
    RadioFindMW = new RadioButton();
    RadioFindMP = new RadioButton();
    RadioFindLump = new RadioButton();
    GroupBasis = new GroupBox();
    RadioBasisIllustrated = new RadioButton();
    RadioBasisGuaranteed = new RadioButton();
    GroupTarget = new GroupBox();
    TextTargAmount = new TextBox();
    LabelTargAmount = new Label();
    DropTargAge = new ComboBox();
    LabelTargAge = new Label();
    PanelOutlay.SuspendLayout();
    GroupFind.SuspendLayout();
    GroupBasis.SuspendLayout();
    GroupTarget.SuspendLayout();
    SuspendLayout();
//
// PushCancel
//
    PushCancel.Anchor = AnchorStyles.Bottom;
    PushCancel.DialogResult = DialogResult.Cancel;
    PushCancel.Location = new Point(180, 286);
    PushCancel.Name = "PushCancel";
    PushCancel.Size = new Size(64, 24);
    PushCancel.TabIndex = 5;
    PushCancel.Text = "Cancel";
//
// PushOK
//
    PushOK.Anchor = AnchorStyles.Bottom;
    PushOK.DialogResult = DialogResult.OK;
    PushOK.Location = new Point(88, 286);
    PushOK.Name = "PushOK";
    PushOK.Size = new Size(64, 24);
    PushOK.TabIndex = 4;
    PushOK.Text = "OK";
//
// PanelOutlay
//
    PanelOutlay.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    PanelOutlay.BorderStyle = BorderStyle.Fixed3D;
    PanelOutlay.Controls.AddRange(new Control[] {OutlayFind});
    PanelOutlay.Location = new Point(168, 8);
    PanelOutlay.Name = "PanelOutlay";
    PanelOutlay.Size = new Size(160, 272);
    PanelOutlay.TabIndex = 3;
//
// OutlayFind
//
    OutlayFind.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    OutlayFind.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
    OutlayFind.Location = new Point(8, 8);
    OutlayFind.Name = "OutlayFind";
    OutlayFind.Size = new Size(144, 252);
    OutlayFind.TabIndex = 0;
    OutlayFind.TabStop = false;
//
// GroupFind
//
    GroupFind.Controls.AddRange(new Control[] {RadioFindML,
                                               RadioFindMW,
                                               RadioFindMP,
                                               RadioFindLump});
    GroupFind.Location = new Point(8, 8);
    GroupFind.Name = "GroupFind";
    GroupFind.Size = new Size(156, 92);
    GroupFind.TabIndex = 0;
    GroupFind.TabStop = false;
    GroupFind.Text = "Find";
//
// RadioFindML
//
    RadioFindML.Location = new Point(16, 68);
    RadioFindML.Name = "RadioFindML";
    RadioFindML.Size = new Size(120, 16);
    RadioFindML.TabIndex = 3;
    RadioFindML.Text = "Modal Loan";
    RadioFindML.CheckedChanged += new EventHandler(RadioFindML_CheckedChanged);
//
// RadioFindMW
//
    RadioFindMW.Location = new Point(16, 52);
    RadioFindMW.Name = "RadioFindMW";
    RadioFindMW.Size = new Size(120, 16);
    RadioFindMW.TabIndex = 2;
    RadioFindMW.Text = "Modal Withdrawal";
    RadioFindMW.CheckedChanged += new EventHandler(RadioFindMW_CheckedChanged);
//
// RadioFindMP
//
    RadioFindMP.Location = new Point(16, 36);
    RadioFindMP.Name = "RadioFindMP";
    RadioFindMP.Size = new Size(120, 16);
    RadioFindMP.TabIndex = 1;
    RadioFindMP.Text = "Modal Premium";
    RadioFindMP.CheckedChanged += new EventHandler(RadioFindMP_CheckedChanged);
//
// RadioFindLump
//
    RadioFindLump.Location = new Point(16, 20);
    RadioFindLump.Name = "RadioFindLump";
    RadioFindLump.Size = new Size(120, 16);
    RadioFindLump.TabIndex = 0;
    RadioFindLump.Text = "Lump Sum";
    RadioFindLump.CheckedChanged += new EventHandler(RadioFindLump_CheckedChanged);
//
// GroupBasis
//
    GroupBasis.Controls.AddRange(new Control[] {RadioBasisIllustrated,
                                                RadioBasisGuaranteed});
    GroupBasis.Location = new Point(8, 104);
    GroupBasis.Name = "GroupBasis";
    GroupBasis.Size = new Size(156, 60);
    GroupBasis.TabIndex = 1;
    GroupBasis.TabStop = false;
    GroupBasis.Text = "Basis";
//
// RadioBasisIllustrated
//
    RadioBasisIllustrated.Location = new Point(16, 36);
    RadioBasisIllustrated.Name = "RadioBasisIllustrated";
    RadioBasisIllustrated.Size = new Size(120, 16);
    RadioBasisIllustrated.TabIndex = 1;
    RadioBasisIllustrated.Text = "Illustrated";
//
// RadioBasisGuaranteed
//
    RadioBasisGuaranteed.Location = new Point(16, 20);
    RadioBasisGuaranteed.Name = "RadioBasisGuaranteed";
    RadioBasisGuaranteed.Size = new Size(120, 16);
    RadioBasisGuaranteed.TabIndex = 0;
    RadioBasisGuaranteed.Text = "Guaranteed";
//
// GroupTarget
//
    GroupTarget.Controls.AddRange(new Control[] {TextTargAmount,
                                                 LabelTargAmount,
                                                 DropTargAge,
                                                 LabelTargAge});
    GroupTarget.Location = new Point(8, 168);
    GroupTarget.Name = "GroupTarget";
    GroupTarget.Size = new Size(156, 72);
    GroupTarget.TabIndex = 2;
    GroupTarget.TabStop = false;
    GroupTarget.Text = "Target";
//
// TextTargAmount
//
    TextTargAmount.Location = new Point(60, 44);
    TextTargAmount.Name = "TextTargAmount";
    TextTargAmount.Size = new Size(84, 20);
    TextTargAmount.TabIndex = 3;
    TextTargAmount.Text = "";
    TextTargAmount.Leave += new EventHandler(TextTargAmount_Leave);
//
// LabelTargAmount
//
    LabelTargAmount.Location = new Point(12, 48);
    LabelTargAmount.Name = "LabelTargAmount";
    LabelTargAmount.Size = new Size(44, 16);
    LabelTargAmount.TabIndex = 2;
    LabelTargAmount.Text = "Amount";
//
// DropTargAge
//
    DropTargAge.DropDownStyle = ComboBoxStyle.DropDownList;
    DropTargAge.Location = new Point(60, 20);
    DropTargAge.Name = "DropTargAge";
    DropTargAge.Size = new Size(44, 21);
    DropTargAge.TabIndex = 1;
//
// LabelTargAge
//
    LabelTargAge.Location = new Point(12, 24);
    LabelTargAge.Name = "LabelTargAge";
    LabelTargAge.Size = new Size(44, 16);
    LabelTargAge.TabIndex = 0;
    LabelTargAge.Text = "Age";
//
// FormFindOutlay
//
    AutoScaleBaseSize = new Size(5, 13);
    ClientSize = new Size(332, 314);
    ControlBox = false;
    Controls.AddRange(new Control[] {GroupTarget,
                                     GroupBasis,
                                     GroupFind,
                                     PanelOutlay,
                                     PushCancel,
                                     PushOK});
    MaximizeBox = false;
    MinimizeBox = false;
    MinimumSize = new Size(340, 308);
    Name = "FormFindOutlay";
    ShowInTaskbar = false;
    StartPosition = FormStartPosition.CenterParent;
    Text = "Find";
    Closing += new CancelEventHandler(FormFindOutlay_Closing);
    Load += new EventHandler(FormFindOutlay_Load);
    PanelOutlay.ResumeLayout(false);
    GroupFind.ResumeLayout(false);
    GroupBasis.ResumeLayout(false);
    GroupTarget.ResumeLayout(false);
    ResumeLayout(false);
    }//InitializeComponent

//
//***********************************************************************

private void FormFindOutlay_Load(object sender,EventArgs e) {
//
// Set minimum size of the form on load because sizer must be updated.
//
//
// Sizing... A size below the minimum (0,0 before one is saved) is raised to it, as .NET does
//            and Mono does not, so the layout starts from the designed margins.
//
    Size = new Size(Math.Max(Width, MinimumSize.Width), Math.Max(Height, MinimumSize.Height));
    // The sizer is updated with GrowRate before HomeMin is read, so the minimum starts from the
    // scaled layout.
    TheSizer.Update(GrowRate);
    // Width is the client width less the grid's unused width, plus two frame borders; e.g. client
    // 332, grid 144 needing 120 for one column, border 4 gives 4 + 308 + 4 = 316.
    Size min = TheSizer.HomeMin;
//
// Width
//
    min.Width = SystemInformation.FrameBorderSize.Width +
                (  this.ClientSize.Width -
                 ( OutlayFind.Width    -
                   OutlayFind.Wide(TheCount) )) +
                SystemInformation.FrameBorderSize.Width;
//
// Height: places inform of original design height... extra space needed for lines
//         and Radio Basis button looks better if extra space put above anyhow.
//
    min.Height = (int)(min.Height * GrowRate);

    // Set only after the layout is sized.
    MinimumSize = min;
    }//FormFindOutlay_Load

//
//***********************************************************************

private void RadioFindLump_CheckedChanged(object sender,EventArgs e) {
    // A lump sum needs no schedule, so the grid is cleared and left hidden with no column.
    if(RadioFindLump.Checked) {
        OutlayFind.Visible = false;
        OutlayFind.Reset(AgeStart,AgeStop);
        }
    }//RadioFindLump_CheckedChanged

private void RadioFindMP_CheckedChanged(object sender,EventArgs e) {
    // CheckedChanged also fires on the button being unchecked, so each handler acts only when its
    // button becomes checked. The grid is hidden while it is reset, given one column and filled,
    // then shown.
    if(RadioFindMP.Checked) {
     OutlayFind.Visible = false;
      OutlayFind.Reset(AgeStart,AgeStop);

      OutlayFind.Add(
              new string[]{"Modal","Premium"},
              1,
              2,
              Keys);

     //numbers
      for(int a=AgeStart;a<AgeStop; a++) {
         // Column 0, one row per age a.
         OutlayFind[0,a] = MP[a];
         }
      OutlayFind.Visible = true;
      }
    }//RadioFindMP_CheckedChanged

private void RadioFindMW_CheckedChanged(object sender,EventArgs e) {
    // Same rebuild as the premium handler, filled from MW.
    if(RadioFindMW.Checked) {
     OutlayFind.Visible = false;
      OutlayFind.Reset(AgeStart,AgeStop);

      OutlayFind.Add(
              new string[]{"Modal","Withdrawal"},
              1,
              2,
              Keys);

     //numbers
      for(int a=AgeStart; a<AgeStop; a++) {
         OutlayFind[0,a] = MW[a];
         }
      OutlayFind.Visible = true;
      }
    }//RadioFindMW_CheckedChanged

private void RadioFindML_CheckedChanged(object sender,EventArgs e) {
    // Same rebuild as the premium handler, filled from ML.
    if(RadioFindML.Checked) {
     OutlayFind.Visible = false;
      OutlayFind.Reset(AgeStart,AgeStop);

      OutlayFind.Add(
              new string[]{"Modal","Loan"},
              1,
              2,
              Keys);

     //numbers
      for(int a=AgeStart; a<AgeStop; a++) {
         OutlayFind[0,a] = ML[a];
         }
      OutlayFind.Visible = true;
      }
    }//RadioFindML_CheckedChanged

private void TextTargAmount_Leave(object sender,EventArgs e) {
    // Round-trips the text through GetDecimal and SetDollar so the box shows what TargetAmount
    // will read.
    TextTargAmount.Text = TextForm.SetDollar(TextForm.GetDecimal(TextTargAmount.Text),0);
    }//TextTargAmount_Leave

private void FormFindOutlay_Closing(object sender,System.ComponentModel.CancelEventArgs e) {
    // Checks run only for OK; Cancel closes without them.
    if(DialogResult == DialogResult.OK) {
//------------------------------------------------------------------
// Check objective choice
//
       bool choice_miss = true;

       // -1 fails and lump sum passes. Each modal type copies every age's grid value back into its
       // array, and passes if any value is negative; the copy stands even if a later check cancels
       // the close.
       switch(FindType) {
         case -1: choice_miss = true;
                  break;
         case 0:  choice_miss = false;
                  break;
         case 1:  for(int a=AgeStart; a<AgeStop; a++) {
                     MP[a] = OutlayFind[0,a];
                     if(MP[a] < 0)
                        choice_miss = false;
                     }
                  break;
         case 2:  for(int a=AgeStart; a<AgeStop; a++) {
                     MW[a] = OutlayFind[0,a];
                     if(MW[a] < 0)
                        choice_miss = false;
                     }
                  break;
         case 3:  for(int a=AgeStart; a<AgeStop; a++) {
                     ML[a] = OutlayFind[0,a];
                     if(ML[a] < 0)
                        choice_miss = false;
                     }
                  break;
         }//switch
//-------------------------------------------------------------------
// pop up an error message...
//
      if(choice_miss) {
         MessageBox.Show("Select the age(s) to find","Error",
                         MessageBoxButtons.OK,
                         MessageBoxIcon.Warning);
         // Cancelling keeps the dialog open with the user's entries intact.
         e.Cancel = true;
         return;
         }
//-------------------------------------------------------------------
// Check target age
//
      if(DropTargAge.SelectedIndex == -1) {
         // A target age must be chosen from the list.
         MessageBox.Show("Select the target age","Error",
                         MessageBoxButtons.OK,
                         MessageBoxIcon.Warning);
        DropTargAge.Focus();
        e.Cancel = true;
        return;
        }
//-------------------------------------------------------------------
// Check target amount
//
      if(TargetAmount == 0) {
         // A zero amount fails, including text that GetDecimal reads as 0.
         MessageBox.Show("Enter the target amount","Error",
                         MessageBoxButtons.OK,
                         MessageBoxIcon.Warning);
        TextTargAmount.Focus();
        e.Cancel = true;
        }
    }//if
    }//FormFindOutlay_Closing
}//FormFindOutlay
}//nameSpace
