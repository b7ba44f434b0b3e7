namespace Library
{
  /// <summary>
  /// A stop tag, &lt;/name&gt;.
  /// </summary>
  public class MyXMLTagStop
  {
    public string name;

    public MyXMLTagStop(string name)
    {
      this.name = name;
    }
  }
}
