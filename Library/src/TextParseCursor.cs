namespace Library
{
  /// <summary>
  /// Where TextParse stands in its text.
  /// </summary>
  public class TextParseCursor
  {
    public int index;
    public int line;
  }
}
