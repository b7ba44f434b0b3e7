namespace Library
{
  /// <summary>
  /// An empty tag, &lt;name .../&gt;.
  /// </summary>
  public class MyXMLTagEmpty
  {
    public string name;
    public MyXMLAttList list;

    public MyXMLTagEmpty(string name, MyXMLAttList list)
    {
      this.name = name;
      this.list = list;
    }
  }
}
