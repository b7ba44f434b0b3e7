using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
  /// <summary>
  /// The print preview: the pages of a Canvas, drawn to fit the width, top to bottom in a
  /// scrolling panel.
  /// </summary>
  public class CtrlPreview : Panel
  {
    private ArrayList Pages = new ArrayList();
    private const int Gap = 8;

    public CtrlPreview()
    {
      AutoScroll = true;
      BackColor = Color.Gray;
    }

    public void Reset()
    {
      foreach (PictureBox P in Pages)
      {
        Controls.Remove(P);
        P.Image.Dispose();
        P.Dispose();
      }

      Pages.Clear();
    }

    public void Add(Bitmap page)
    {
      PictureBox P = new PictureBox();
      P.SizeMode = PictureBoxSizeMode.AutoSize;
      P.Image = page;
      Pages.Add(P);
      Controls.Add(P);
      Arrange();
    }

    public Bitmap this[int index]
    {
      get { return (Bitmap)((PictureBox)Pages[index]).Image; }
      set
      {
        PictureBox P = (PictureBox)Pages[index];
        Image Old = P.Image;
        P.Image = value;
        Old.Dispose();
        Arrange();
      }
    }

    /// <summary>
    /// The resolution at which a page of the given width in inches fits the visible width.
    /// </summary>
    public int PixelPerInch(decimal inches)
    {
      int W = Width - SystemInformation.VerticalScrollBarWidth - 2 * Gap;
      return Math.Max(48, Math.Min(192, (int)(W / inches)));
    }

    private void Arrange()
    {
      Point Scroll = AutoScrollPosition;
      int Y = Gap;

      foreach (PictureBox P in Pages)
      {
        int W = Width - SystemInformation.VerticalScrollBarWidth;
        P.Location = new Point(Scroll.X + Math.Max(Gap, (W - P.Width) / 2), Scroll.Y + Y);
        Y += P.Height + Gap;
      }
    }
  }
}
