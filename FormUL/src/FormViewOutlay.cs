/*
 * A dialog that shows an outlay editor above OK and Cancel buttons, which close it through their
 * DialogResult values. The constructor stores a grow rate and a count. On Load these decide the
 * form's minimum size, after the size is first raised to the designed minimum.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using Library;

namespace FormUL
{
	public class FormViewOutlay:Form
	{
		private Button PushCancel;
		private Button PushOK;
		private Sizer TheSizer;
		private float GrowRate;
		/// <summary>
		/// Passed to the editor's Wide on Load to work out the minimum width.
		/// </summary>
		private int TheCount;
		public CtrlEditOutlay OutlayView;
		private System.ComponentModel.Container components = null;
		#region コンストラクタ
		public FormViewOutlay(float grow_rate,int the_count)
		{
			InitializeComponent();
			// The Sizer scales the layout by the chosen font size, so the form is not scaled again
			// for the system font (Mono's differs from the designer's and widened it each time).
			this.AutoScale = false;
			this.TheSizer = new Sizer(this);
			this.GrowRate = grow_rate;
			this.TheCount = the_count;
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			#region Designer
			this.PushCancel = new System.Windows.Forms.Button();
			this.PushOK = new System.Windows.Forms.Button();
			this.OutlayView = new Library.CtrlEditOutlay();
			this.SuspendLayout();
			// 
			// PushCancel
			// 
			this.PushCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.PushCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.PushCancel.Location = new System.Drawing.Point(96, 226);
			this.PushCancel.Name = "PushCancel";
			this.PushCancel.Size = new System.Drawing.Size(64, 24);
			this.PushCancel.TabIndex = 2;
			this.PushCancel.Text = "Cancel";
			// 
			// PushOK
			// 
			this.PushOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.PushOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.PushOK.Location = new System.Drawing.Point(4, 226);
			this.PushOK.Name = "PushOK";
			this.PushOK.Size = new System.Drawing.Size(64, 24);
			this.PushOK.TabIndex = 1;
			this.PushOK.Text = "OK";
			// 
			// OutlayView
			// 
			this.OutlayView.Anchor = (((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right))));
			this.OutlayView.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.OutlayView.Location = new System.Drawing.Point(8, 8);
			this.OutlayView.Name = "OutlayView";
			this.OutlayView.Size = new System.Drawing.Size(152, 212);
			this.OutlayView.TabIndex = 0;
			this.OutlayView.TabStop = false;
			// 
			// FormViewOutlay
			// 
			this.AcceptButton = this.PushOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.PushCancel;
			this.ClientSize = new System.Drawing.Size(168, 254);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.OutlayView,
			this.PushCancel,
			this.PushOK});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(176, 248);
			this.Name = "FormViewOutlay";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "View";
			this.Load += new System.EventHandler(this.FormViewOutlay_Load);
			this.ResumeLayout(false);
			#endregion
		}

		private void FormViewOutlay_Load(object sender, System.EventArgs e)
		{
			#region サイズ調整
			// A size below the minimum (0,0 before one is saved) is raised to it, as .NET does and
			// Mono does not, so the layout below starts from the designed margins.
			this.Size=new Size(Math.Max(this.Width,this.MinimumSize.Width),Math.Max(this.Height,this.MinimumSize.Height));
			this.TheSizer.Update(this.GrowRate);
			Size size=this.TheSizer.HomeMin;
			// Width is the client width less the editor's surplus over Wide, plus both borders:
			// client 168, editor 152, Wide 100 gives 168-52=116, plus two borders.
			size.Width=SystemInformation.FrameBorderSize.Width
				+(this.ClientSize.Width-(this.OutlayView.Width-this.OutlayView.Wide(this.TheCount)))
				+SystemInformation.FrameBorderSize.Width;
			// Height 248 at rate 1.5 becomes 372; the cast truncates any fraction.
			size.Height=(int)(size.Height*this.GrowRate);
			this.MinimumSize=size;
			#endregion
		}
	}
}
