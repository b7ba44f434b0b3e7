using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;

namespace Library
{
  /// <summary>
  /// The product profile: records that hold entries and child records, read from markup. A path
  /// names records as Name(Index) joined by '.', and ends with an entry, as "Age().IssueMin";
  /// it is read below Root. Every record has the entries Root (its absolute path) and Index.
  /// Names match ignoring case; anything missing reads as null, "", or 0.
  /// </summary>
  public class ProdProfile
  {
  //------------------------------------------------------------

    protected class Record
    {
      public string Name;
      public string Index;
      public string Path;
      public ArrayList Names = new ArrayList();
      public Hashtable Entries = new Hashtable(StringComparer.OrdinalIgnoreCase);
      public ArrayList Records = new ArrayList();

      public Record(string name, string index, Record parent)
      {
        Name = name;
        Index = index;
        Path = ((parent == null) || (parent.Path.Length == 0)) ? string.Empty : parent.Path + ".";
        Path += (parent == null) ? string.Empty : name + "(" + index + ")";
      }

      public Record Find(string name, string index)
      {
        foreach (Record R in Records)
        {
          if ((string.Compare(R.Name, name, true) == 0) && (string.Compare(R.Index, index, true) == 0))
          {
            return R;
          }
        }

        return null;
      }
    }

    private Record Top;
    private string root;

    public ProdProfile()
    {
      Top = new Record(string.Empty, string.Empty, null);
      root = string.Empty;
    }

    public string Root
    {
      get { return root; }
      set { root = value; }
    }

  //------------------------------------------------------------

    /// <summary>
    /// Splits a path at the dots outside parentheses, below Root.
    /// </summary>
    private ArrayList Split(string path)
    {
      string Full = (root.Length == 0) ? path : ((path.Length == 0) ? root : root + "." + path);
      ArrayList Result = new ArrayList();
      int Level = 0;
      int Start = 0;

      for (int I=0; I<=Full.Length; I++)
      {
        if ((I == Full.Length) || ((Full[I] == '.') && (Level == 0)))
        {
          if (I > Start)
          {
            Result.Add(Full.Substring(Start, I - Start).Trim());
          }

          Start = I + 1;
        }
        else if (Full[I] == '(')
        {
          Level++;
        }
        else if (Full[I] == ')')
        {
          Level--;
        }
      }

      return Result;
    }

    /// <summary>
    /// The record that the segments name, from the first up to Count; null when there is none.
    /// </summary>
    private Record Walk(ArrayList Segments, int Count)
    {
      Record R = Top;

      for (int I=0; (I<Count) && (R != null); I++)
      {
        string S = (string)Segments[I];
        int P = S.IndexOf('(');

        if ((P < 0) || !S.EndsWith(")"))
        {
          return null;
        }

        R = R.Find(S.Substring(0, P).Trim(), S.Substring(P + 1, S.Length - P - 2).Trim());
      }

      return R;
    }

    public object GetData(string path)
    {
      ArrayList Segments = Split(path);

      if (Segments.Count == 0)
      {
        return null;
      }

      Record R = Walk(Segments, Segments.Count - 1);
      string Name = (string)Segments[Segments.Count - 1];

      if (R == null)
      {
        return null;
      }
      else if (string.Compare(Name, "Root", true) == 0)
      {
        return R.Path;
      }
      else if (string.Compare(Name, "Index", true) == 0)
      {
        return R.Index;
      }

      return R.Entries[Name];
    }

    public bool Exists(string path)
    {
      return GetData(path) != null;
    }

    public string GetString(string path)
    {
      object O = GetData(path);
      return (O == null) ? string.Empty : Convert.ToString(O);
    }

    public int GetInt32(string path)
    {
      try { return Convert.ToInt32(GetData(path)); } catch (Exception) { return 0; }
    }

    public decimal GetDecimal(string path)
    {
      try { return Convert.ToDecimal(GetData(path)); } catch (Exception) { return 0; }
    }

    /// <summary>
    /// The absolute paths of the records in the record at path.
    /// </summary>
    public string[] ListRecord(string path)
    {
      ArrayList Segments = Split(path);
      Record R = Walk(Segments, Segments.Count);
      ArrayList Result = new ArrayList();

      if (R != null)
      {
        foreach (Record C in R.Records)
        {
          Result.Add(C.Path);
        }
      }

      return (string[])Result.ToArray(typeof(string));
    }

    /// <summary>
    /// Root, Index and the names of the entries of the record at path, in file order.
    /// </summary>
    public string[] ListEntry(string path)
    {
      ArrayList Segments = Split(path);
      Record R = Walk(Segments, Segments.Count);
      ArrayList Result = new ArrayList();

      if (R != null)
      {
        Result.Add("Root");
        Result.Add("Index");
        Result.AddRange(R.Names);
      }

      return (string[])Result.ToArray(typeof(string));
    }

    /// <summary>
    /// Replaces the profile with the one the product service sends.
    /// </summary>
    public void LoadService(Form parent, ProxySetup setup, string gate, string key)
    {
      try
      {
        byte[] Data = ProdService.File(ProdService.Call(parent, setup, gate, key, "Product", "Profile", string.Empty));
        MarkupIn(new UTF8Encoding().GetString(Data), "Profile");
      }
      catch (Exception e)
      {
        throw new Exception("ProdProfile.LoadService - " + e.Message);
      }
    }

  //------------------------------------------------------------

    protected class MarkupState
    {
      public string root;
      public Stack records = new Stack();

      public MarkupState(string r)
      {
        root = r;
      }
    }

    /// <summary>
    /// Replaces the profile with the one in the element named root: a start tag is a record (its
    /// Index attribute is its index), an empty tag an entry whose Data is typed as Packet types it.
    /// </summary>
    public void MarkupIn(string text, string root)
    {
      Top = new Record(string.Empty, string.Empty, null);
      this.root = string.Empty;
      MyXML X = new MyXML();
      X.FileText(text);
      X.Parse(new EventMyXMLItem(MarkupItem), new MarkupState(root));
    }

    private void MarkupItem(object user, object item)
    {
      MarkupState M = (MarkupState)user;

      if (M.records.Count == 0)
      {
        if ((item is MyXMLTagStart) && (string.Compare(((MyXMLTagStart)item).name, M.root, true) == 0) && (M.root != null))
        {
          M.records.Push(Top);
          M.root = null;
        }
      }
      else if (item is MyXMLTagStart)
      {
        MyXMLTagStart Tag = (MyXMLTagStart)item;
        Record Parent = (Record)M.records.Peek();
        string Index = Tag.list.Get("Index", string.Empty, "String").GetString();
        Record R = Parent.Find(Tag.name, Index);

        if (R == null)
        {
          R = new Record(Tag.name, Index, Parent);
          Parent.Records.Add(R);
        }

        M.records.Push(R);
      }
      else if (item is MyXMLTagEmpty)
      {
        MyXMLTagEmpty Tag = (MyXMLTagEmpty)item;
        Record R = (Record)M.records.Peek();
        MyXMLAtt Att = Tag.list.Find("Data");
        object O = null;

        if (Att != null)
        {
          string T = Tag.list.Get("Type", Att.type, "String").GetString();

          switch (T)
          {
            case "Int16" : O = Att.GetInt16(); break;
            case "Int32" : O = Att.GetInt32(); break;
            case "Int64" : O = Att.GetInt64(); break;
            case "Single" : O = Att.GetSingle(); break;
            case "Double" : O = Att.GetDouble(); break;
            case "Decimal" : O = Att.GetDecimal(); break;
            case "Boolean" : O = Att.GetBoolean(); break;
            case "DateTime" : O = Att.GetDateTime(); break;
            default : O = Att.GetString(); break;
          }
        }

        if (!R.Entries.ContainsKey(Tag.name))
        {
          R.Names.Add(Tag.name);
        }

        R.Entries[Tag.name] = O;
      }
      else if (item is MyXMLTagStop)
      {
        M.records.Pop();
      }
    }

  //------------------------------------------------------------
  }
}
