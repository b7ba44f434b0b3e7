using System.Drawing;

namespace Library
{
  /// <summary>
  /// Called as a page of a Canvas is drawn, with the page number, the graphics, the drawing width
  /// and height, and the canvas; returning true asks to stop.
  /// </summary>
  public delegate bool CallbackPageDraw(int pnum, Graphics g, int width, int height, Canvas canvas);
}
