/*
 * Shows a fixed-size wait dialog with a printer image centred and four centred text lines:
 * "Printing", the document name, "On" and the device name. The constructor stores both names and
 * loads the image from a resource file beside the executing assembly. Each Paint event then
 * redraws everything from that state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Uri = System.Uri;

namespace Library
{
	public class FormCanvas : Form
	{

		/// <summary>
		/// Set only in the constructor, which throws instead of returning without it, so Paint can
		/// read its size.
		/// </summary>
		Bitmap iprinter;

public string ndocument;
public string ndevice;

// [Constructor]
public FormCanvas(string NameDocument, string NameDevice)
{
	ClientSize = new System.Drawing.Size(202, 102);
	ControlBox = false;
	Cursor = System.Windows.Forms.Cursors.WaitCursor;
	Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
	FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
	MaximizeBox = false;
	MinimizeBox = false;
	Name = "FormCanvas";
	ShowInTaskbar = false;
	StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
	Load += FormCanvas_Load;
	Paint += FormCanvas_Paint;

	ndocument = NameDocument;
	ndevice = NameDevice;
	// CodeBase is a URI; LocalPath turns it into an ordinary file path before the directory is cut
	// out.
	string FileObj = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
	// Keeps the trailing separator, so FileRes joins directly.
	FileObj = FileObj.Substring(0,FileObj.LastIndexOfAny(new char[] {'\\', '/'}) + 1);
	string FileRes = FileObj + "LibCanvas.NETRes";
	if (File.Exists(FileRes))
	{
		ResLoad rl = new ResLoad();
		iprinter = rl.LoadImage(FileRes + "|Printer.BMP");
		// Black pixels become transparent so the form background shows through them.
		iprinter.MakeTransparent(Color.Black);
	}
	else
	{
		throw new Exception("Library.Canvas - File \"" + FileRes + "\" is missing");
	}
}


// [Event Handlers]
private void FormCanvas_Load(object sender, EventArgs e)
{
	CenterToParent();
}
private void FormCanvas_Paint(object sender, PaintEventArgs e)
{
	Graphics g = e.Graphics;
	// Centres the image: a 32-pixel-wide image gives X = (202 - 32) / 2 = 85.
	int X = (ClientSize.Width - iprinter.Size.Width) / 2;
	int Y = (ClientSize.Height - iprinter.Size.Height) / 2;
	g.DrawImage(iprinter, X, Y);
	string Text;
	Size SizeText;
	Brush brush = new SolidBrush(ForeColor);
	// Text starts at a fixed 16 pixels down, independent of the image. Each line adds its own
	// measured height to Y, so the lines stack, and each is centred horizontally on its own width.
	Y = 16;
	Text = "Printing";
	SizeText = g.MeasureString(Text, Font).ToSize();
	X = (ClientSize.Width - SizeText.Width) / 2;
	g.DrawString(Text, Font, brush, X, Y);
	Y += SizeText.Height;
	Text = ndocument;
	SizeText = g.MeasureString(Text, Font).ToSize();
	X = (ClientSize.Width - SizeText.Width) / 2;
	g.DrawString(Text, Font, brush, X, Y);
	Y += SizeText.Height;
	Text = "On";
	SizeText = g.MeasureString(Text, Font).ToSize();
	X = (ClientSize.Width - SizeText.Width) / 2;
	g.DrawString(Text, Font, brush, X, Y);
	Y += SizeText.Height;
	Text = ndevice;
	SizeText = g.MeasureString(Text, Font).ToSize();
	X = (ClientSize.Width - SizeText.Width) / 2;
	g.DrawString(Text, Font, brush, X, Y);
	Y += SizeText.Height;
	brush.Dispose();
}

	}
}
