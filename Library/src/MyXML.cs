/*
 * Scans a text from a shared position for each '<', skips comments, declarations and the text
 * between tags, and passes every start, empty and stop tag to the handler as it is met. FileText
 * sets the text and resets position and depth before Parse runs. A handler given a MyXMLTagStart
 * may call Parse again on the same object; because Pos and Depth are shared, the outer call
 * resumes where the inner one stopped.
 */
using System;
using System.Text;

namespace Library
{
  /// <summary>
  /// Reads XML tags one after another and hands each to a handler. Declarations, comments and
  /// text between tags are skipped; attribute values are entity-decoded.
  /// </summary>
  public class MyXML
  {
    private string Text;
    /// <summary>
    /// Index where the next search for '&lt;' begins; a nested Parse moves it on for its caller.
    /// </summary>
    private int Pos;
    private int Depth;

    public MyXML()
    {
      FileText(string.Empty);
    }

    public void FileText(string text)
    {
      Text = text;
      Pos = 0;
      Depth = 0;
    }

    /// <summary>
    /// Parses to the end of the text; called again from a handler inside an element, it returns
    /// after that element's stop tag.
    /// </summary>
    public void Parse(EventMyXMLItem callback, object user)
    {
      int Start = Depth;

      while (true)
      {
        int I = Text.IndexOf('<', Pos);

        if (I < 0)
        {
          Pos = Text.Length;
          break;
        }

        if (string.CompareOrdinal(Text, I, "<!--", 0, 4) == 0)
        {
          Pos = Find("-->", I) + 3;
          continue;
        }

        if ((I + 1 < Text.Length) && ((Text[I + 1] == '?') || (Text[I + 1] == '!')))
        {
          // Declarations such as <?xml ...?> and <!DOCTYPE ...> are skipped up to their first '>'.
          Pos = Find(">", I) + 1;
          continue;
        }

        int J = Find(">", I);
        Pos = J + 1;

        if (Text[I + 1] == '/')
        {
          Depth--;
          callback(user, new MyXMLTagStop(Text.Substring(I + 2, J - I - 2).Trim()));

          // Start is the depth on entry: a call begun at depth zero never stops here and runs to
          // the end of the text, while a nested call returns once a stop tag brings the depth back
          // to its starting depth or below.
          if ((Start > 0) && (Depth <= Start))
          {
            break;
          }
        }
        else
        {
          bool Empty = Text[J - 1] == '/';
          string Inner = Text.Substring(I + 1, J - I - (Empty ? 2 : 1));
          int K = 0;

          while ((K < Inner.Length) && !char.IsWhiteSpace(Inner[K]))
          {
            K++;
          }

          string Name = Inner.Substring(0, K);
          MyXMLAttList List = Attributes(Inner.Substring(K));

          if (Empty)
          {
            callback(user, new MyXMLTagEmpty(Name, List));
          }
          else
          {
            // Raised before the callback, so a nested Parse started by the handler takes the depth
            // inside this element as its start.
            Depth++;
            callback(user, new MyXMLTagStart(Name, List, this));
          }
        }
      }
    }

    private int Find(string what, int from)
    {
      int I = Text.IndexOf(what, from);

      if (I < 0)
      {
        throw new Exception("Library.MyXML - Unclosed tag at index " + from.ToString());
      }

      return I;
    }

    private MyXMLAttList Attributes(string S)
    {
      MyXMLAttList List = new MyXMLAttList();
      int I = 0;

      while (true)
      {
        int E = S.IndexOf('=', I);

        if (E < 0)
        {
          break;
        }

        int Q1 = E + 1;

        while ((Q1 < S.Length) && char.IsWhiteSpace(S[Q1]))
        {
          Q1++;
        }

        if ((Q1 >= S.Length) || ((S[Q1] != '"') && (S[Q1] != '\'')))
        {
          throw new Exception("Library.MyXML - Invalid attribute \"" + S.Trim() + "\"");
        }

        // The value ends at the next quote of the same kind, so a double-quoted "it's" keeps its
        // apostrophe.
        int Q2 = S.IndexOf(S[Q1], Q1 + 1);

        if (Q2 < 0)
        {
          throw new Exception("Library.MyXML - Invalid attribute \"" + S.Trim() + "\"");
        }

        // The name is everything between the end of the previous value and '=', trimmed; for  x =
        // "a&amp;b" this adds x with the value a&b.
        List.items.Add(new MyXMLAtt(S.Substring(I, E - I).Trim(), Decode(S.Substring(Q1 + 1, Q2 - Q1 - 1))));
        I = Q2 + 1;
      }

      return List;
    }

    private static string Decode(string S)
    {
      if (S.IndexOf('&') < 0)
      {
        return S;
      }

      StringBuilder R = new StringBuilder();
      int I = 0;

      while (I < S.Length)
      {
        // Only an '&' followed somewhere by ';' starts an entity; every other character is copied
        // as it is.
        int E = (S[I] == '&') ? S.IndexOf(';', I) : -1;

        if (E < 0)
        {
          R.Append(S[I++]);
          continue;
        }

        string N = S.Substring(I + 1, E - I - 1);

        switch (N)
        {
          case "amp" : R.Append('&'); break;
          case "lt" : R.Append('<'); break;
          case "gt" : R.Append('>'); break;
          case "quot" : R.Append('"'); break;
          case "apos" : R.Append('\''); break;
          default :
            if (N.StartsWith("#x"))
            {
              R.Append((char)Convert.ToInt32(N.Substring(2), 16));
            }
            else if (N.StartsWith("#"))
            {
              R.Append((char)Convert.ToInt32(N.Substring(1)));
            }
            else
            {
              // An unknown entity name is copied as written, '&' and ';' included.
              R.Append(S, I, E - I + 1);
            }
            break;
        }

        I = E + 1;
      }

      return R.ToString();
    }
  }
}
