namespace Library
{
  /// <summary>
  /// The alignment of a grid cell's text (CtrlLedger.CellAlignX).
  /// </summary>
  public class GridContent
  {
    public const int AlignLeft = 0;
    public const int AlignCenter = 1;
    public const int AlignRight = 2;
  }
}
