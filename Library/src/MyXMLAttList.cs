using System;
using System.Collections;

namespace Library
{
  /// <summary>
  /// The attributes of a tag, found by name ignoring case.
  /// </summary>
  public class MyXMLAttList
  {
    public ArrayList items = new ArrayList();

    public MyXMLAtt Find(string name)
    {
      foreach (MyXMLAtt A in items)
      {
        if (string.Compare(A.name, name, true) == 0)
        {
          return A;
        }
      }

      return null;
    }

    /// <summary>
    /// The attribute, or when it is absent one made of the default text and type; never null.
    /// </summary>
    public MyXMLAtt Get(string name, string defaultData, string defaultType)
    {
      MyXMLAtt Result = Find(name);

      if (Result == null)
      {
        Result = new MyXMLAtt(name, defaultData);

        if (defaultType.Length != 0)
        {
          Result.type = defaultType;
        }
      }

      return Result;
    }
  }
}
