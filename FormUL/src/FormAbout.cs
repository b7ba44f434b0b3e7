/*
 * Builds a fixed-size about box entirely in code: a label shows the title and the running
 * assembly's version, and one OK button closes it.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace FormUL
{
	/// <summary>
	/// About box: the dialog's name and version
	/// </summary>
	public class FormAbout:Form
	{
		public FormAbout()
		{
			Label LabelAbout = new Label();
			LabelAbout.Location = new Point(16, 16);
			LabelAbout.Size = new Size(288, 40);
			// The version is read at run time from the assembly holding this form.
			LabelAbout.Text = "Universal Life Illustration\r\nVersion " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
			Button PushOK = new Button();
			PushOK.DialogResult = DialogResult.OK;
			PushOK.Location = new Point(128, 64);
			PushOK.Size = new Size(64, 24);
			PushOK.Text = "OK";
			AcceptButton = PushOK;
			// Because the same button is both accept and cancel, Enter and Esc both close the
			// dialog with DialogResult.OK.
			CancelButton = PushOK;
			ClientSize = new Size(320, 100);
			Controls.AddRange(new Control[] { LabelAbout, PushOK });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}
	}
}
