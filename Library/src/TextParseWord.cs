namespace Library
{
  /// <summary>
  /// One word of a text: as written (a quoted string without its quotes and escapes) and as the
  /// value it reads as.
  /// </summary>
  public class TextParseWord
  {
    public string text;
    public object data;

    public TextParseWord(string text, object data)
    {
      this.text = text;
      this.data = data;
    }
  }
}
