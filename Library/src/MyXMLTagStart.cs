namespace Library
{
  /// <summary>
  /// A start tag, &lt;name ...&gt;. A handler may parse the element's content itself by calling
  /// parent.Parse, which returns after the element's stop tag.
  /// </summary>
  public class MyXMLTagStart
  {
    public string name;
    public MyXMLAttList list;
    public MyXML parent;

    public MyXMLTagStart(string name, MyXMLAttList list, MyXML parent)
    {
      this.name = name;
      this.list = list;
      this.parent = parent;
    }
  }
}
