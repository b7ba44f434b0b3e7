using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;

namespace Library
{
  /// <summary>
  /// A report template in RTF. Tokens ($ and a letter, then letters and digits) are set with
  /// SubToken; DoLogic drops the innermost {group} around each token never set, DoSub puts the
  /// values in, DoTable repeats the {group} holding #NAME once per row (cells split by ~ go to the
  /// tab stops), and ToCanvas lays the RTF on a Canvas. Values and rows are raw RTF.
  /// </summary>
  public class Template
  {
  //------------------------------------------------------------

    private string Text;
    private Hashtable Tokens;
    private ArrayList Rows;

    public Template()
    {
      Text = string.Empty;
      Tokens = new Hashtable();
      Rows = new ArrayList();
    }

    public void FileRead(string fname)
    {
      Text = File.ReadAllText(fname, Encoding.GetEncoding(1252));
    }

    public void SubToken(string token, string value)
    {
      Tokens[token] = value;
    }

    public void TableClear()
    {
      Rows.Clear();
    }

    public void TableEntry(string row)
    {
      Rows.Add(row);
    }

  //------------------------------------------------------------

    private static bool IsName(char c)
    {
      return ((c >= 'A') && (c <= 'Z')) || ((c >= 'a') && (c <= 'z')) || ((c >= '0') && (c <= '9'));
    }

    /// <summary>
    /// The token at I ("$Name"), or null.
    /// </summary>
    private string TokenAt(int I)
    {
      if ((Text[I] != '$') || (I + 1 >= Text.Length) || !IsName(Text[I + 1]) || char.IsDigit(Text[I + 1]))
      {
        return null;
      }

      int J = I + 1;

      while ((J < Text.Length) && IsName(Text[J]))
      {
        J++;
      }

      return Text.Substring(I, J - I);
    }

    /// <summary>
    /// The index just past the } that closes the group opened at I.
    /// </summary>
    private int GroupEnd(int I)
    {
      int Level = 0;

      for (int J=I; J<Text.Length; J++)
      {
        if (Text[J] == '\\')
        {
          J++;
        }
        else if (Text[J] == '{')
        {
          Level++;
        }
        else if ((Text[J] == '}') && (--Level == 0))
        {
          return J + 1;
        }
      }

      throw new Exception("Library.Template - Unbalanced group");
    }

    public void DoLogic()
    {
      Stack Open = new Stack();

      for (int I=0; I<Text.Length; I++)
      {
        char C = Text[I];

        if (C == '\\')
        {
          I++;
        }
        else if (C == '{')
        {
          Open.Push(I);
        }
        else if (C == '}')
        {
          Open.Pop();
        }
        else if (C == '$')
        {
          string T = TokenAt(I);

          if ((T != null) && !Tokens.ContainsKey(T))
          {
            if (Open.Count < 2)
            {
              throw new Exception("Library.Template - Token \"" + T + "\" outside a group");
            }

            int Start = (int)Open.Pop();
            Text = Text.Remove(Start, GroupEnd(Start) - Start);
            I = Start - 1;
          }
        }
      }
    }

    public void DoSub()
    {
      StringBuilder R = new StringBuilder();

      for (int I=0; I<Text.Length; I++)
      {
        string T = (Text[I] == '$') ? TokenAt(I) : null;

        if ((T != null) && Tokens.ContainsKey(T))
        {
          R.Append((string)Tokens[T]);
          I += T.Length - 1;
        }
        else
        {
          if ((Text[I] == '\\') && (I + 1 < Text.Length))
          {
            R.Append(Text[I++]);
          }

          R.Append(Text[I]);
        }
      }

      Text = R.ToString();
    }

    public void DoTable(string name)
    {
      string Anchor = "#" + name;
      int A = -1;

      for (int I = Text.IndexOf(Anchor); I >= 0; I = Text.IndexOf(Anchor, I + 1))
      {
        if (((I == 0) || (Text[I - 1] != '\\')) && ((I + Anchor.Length >= Text.Length) || !IsName(Text[I + Anchor.Length])))
        {
          A = I;
          break;
        }
      }

      if (A < 0)
      {
        return;
      }

      int Start = A;

      for (int Level = 0; Start > 0; Start--)
      {
        if ((Text[Start - 1] == '}') && ((Start < 2) || (Text[Start - 2] != '\\')))
        {
          Level++;
        }
        else if ((Text[Start - 1] == '{') && ((Start < 2) || (Text[Start - 2] != '\\')) && (Level-- == 0))
        {
          break;
        }
      }

      Start--;
      int End = GroupEnd(Start);
      string Group = Text.Substring(Start, End - Start);
      StringBuilder R = new StringBuilder();

      foreach (string Row in Rows)
      {
        R.Append(Group.Replace(Anchor, Row.Replace("~", "\\tab ")));
      }

      Text = Text.Substring(0, Start) + R.ToString() + Text.Substring(End);
    }

  //------------------------------------------------------------

    protected class TheState
    {
      public bool bold, italic, under;
      public int size = 12;
      public int justify = 0;
      public ArrayList stops = new ArrayList();
      public string kind = "l";

      public TheState Copy()
      {
        TheState S = (TheState)MemberwiseClone();
        S.stops = new ArrayList(stops);
        return S;
      }
    }

    private Canvas TheCanvas;
    private TheState State;
    private StringBuilder Run;
    private int Cell;
    private bool Placed;
    private bool Drawn;

    /// <summary>
    /// Lays the RTF on the canvas from its current page: paragraphs, page breaks, bold, italic,
    /// underline, font size, alignment, tab stops, and Canvas commands such as {Image,...} written
    /// as \{...\}.
    /// </summary>
    public void ToCanvas(Canvas canvas)
    {
      TheCanvas = canvas;
      State = new TheState();
      Run = new StringBuilder();
      Stack Saved = new Stack();
      Cell = 0;
      Placed = false;
      Drawn = false;
      int I = 0;

      while (I < Text.Length)
      {
        char C = Text[I];

        if (C == '{')
        {
          Flush();
          Match M = Word(I + 1);

          if ((M.word == "*") || (M.word == "fonttbl") || (M.word == "colortbl") || (M.word == "stylesheet") || (M.word == "info") || (M.word == "pict") || M.word.StartsWith("header") || M.word.StartsWith("footer"))
          {
            I = GroupEnd(I);
            continue;
          }

          Saved.Push(State.Copy());
          I++;
        }
        else if (C == '}')
        {
          Flush();
          State = (Saved.Count > 0) ? (TheState)Saved.Pop() : new TheState();
          I++;
        }
        else if (C == '\\')
        {
          Match M = Word(I);
          I = M.end;
          Control(M);
        }
        else if ((C == '\r') || (C == '\n'))
        {
          I++;
        }
        else if (C == '\t')
        {
          Control(new Match("tab", 0, false, I + 1));
          I++;
        }
        else
        {
          Run.Append(C);
          I++;
        }
      }

      Flush();
      TheCanvas.NewParagraph();
      TheCanvas.MarginIndent = 0;
      TheCanvas.FontBold = false;
      TheCanvas.FontItalic = false;
      TheCanvas.FontUnder = false;
      TheCanvas.ColorOfText = Color.Black;
    }

    protected class Match
    {
      public string word;
      public int value;
      public bool has;
      public int end;

      public Match(string word, int value, bool has, int end)
      {
        this.word = word;
        this.value = value;
        this.has = has;
        this.end = end;
      }
    }

    /// <summary>
    /// The control word or symbol after a backslash at I: letters, an optional number, and the
    /// space that ends it; a symbol is one other character ('hh takes its two hex digits).
    /// </summary>
    private Match Word(int I)
    {
      if ((I >= Text.Length) || (Text[I] != '\\'))
      {
        return new Match(string.Empty, 0, false, I);
      }

      I++;
      int J = I;

      while ((J < Text.Length) && char.IsLetter(Text[J]))
      {
        J++;
      }

      if (J == I)
      {
        if ((J < Text.Length) && (Text[J] == '\'') && (J + 2 < Text.Length))
        {
          return new Match("'", Convert.ToInt32(Text.Substring(J + 1, 2), 16), true, J + 3);
        }

        return new Match((J < Text.Length) ? Text[J].ToString() : string.Empty, 0, false, J + 1);
      }

      string W = Text.Substring(I, J - I);
      int K = J;

      if ((K < Text.Length) && (Text[K] == '-'))
      {
        K++;
      }

      while ((K < Text.Length) && char.IsDigit(Text[K]))
      {
        K++;
      }

      bool Has = (K > J) && (Text.Substring(J, K - J) != "-");
      int V = Has ? int.Parse(Text.Substring(J, K - J)) : 0;

      if ((K < Text.Length) && (Text[K] == ' '))
      {
        K++;
      }

      return new Match(W, V, Has, K);
    }

    private void Control(Match M)
    {
      switch (M.word)
      {
        case "par" :
        case "line" :
          Flush();
          Paragraph();
          break;
        case "page" :
          Flush();
          if (Drawn)
          {
            TheCanvas.NewPage();
          }
          Drawn = false;
          Cell = 0;
          break;
        case "tab" :
          Flush();
          Cell++;
          Placed = false;
          break;
        case "pard" :
          Flush();
          State.justify = 0;
          State.stops.Clear();
          State.kind = "l";
          break;
        case "plain" :
          Flush();
          State.bold = State.italic = State.under = false;
          State.size = 12;
          break;
        case "b" : Flush(); State.bold = !M.has || (M.value != 0); break;
        case "i" : Flush(); State.italic = !M.has || (M.value != 0); break;
        case "ul" : Flush(); State.under = !M.has || (M.value != 0); break;
        case "ulnone" : Flush(); State.under = false; break;
        case "fs" : Flush(); State.size = Math.Max(1, M.value / 2); break;
        case "ql" : State.justify = 0; break;
        case "qc" : State.justify = 1; break;
        case "qr" : State.justify = 2; break;
        case "qj" : State.justify = 3; break;
        case "tqr" : State.kind = "r"; break;
        case "tqc" : State.kind = "c"; break;
        case "tx" :
          State.stops.Add(State.kind + M.value.ToString());
          State.kind = "l";
          break;
        case "\\" : Run.Append('\\'); break;
        case "{" : Run.Append('{'); break;
        case "}" : Run.Append('}'); break;
        case "~" : Run.Append('_'); break;
        case "_" : Run.Append('-'); break;
        case "'" : Run.Append(Encoding.GetEncoding(1252).GetString(new byte[] { (byte)M.value })); break;
      }
    }

    private void Paragraph()
    {
      // A paragraph that starts past the bottom margin starts on a new page.
      if (TheCanvas.CursorY > TheCanvas.PageSizeHeight - TheCanvas.MarginBottom)
      {
        TheCanvas.NewPage();
      }

      TheCanvas.NewParagraph();
      Cell = 0;
      Placed = false;
    }

    /// <summary>
    /// Puts the text collected so far in the current font, at the current cell's tab stop.
    /// </summary>
    private void Flush()
    {
      string S = Run.ToString();
      Run.Length = 0;

      if (S.Trim().Length == 0)
      {
        return;
      }

      if (TheCanvas.CursorY > TheCanvas.PageSizeHeight - TheCanvas.MarginBottom)
      {
        TheCanvas.NewPage();
      }

      TheCanvas.FontName = "Times New Roman";
      TheCanvas.FontSize = State.size;
      TheCanvas.FontBold = State.bold;
      TheCanvas.FontItalic = State.italic;
      TheCanvas.FontUnder = State.under;
      TheCanvas.Justify = (State.stops.Count > 0) ? 0 : State.justify;
      Drawn = true;

      if ((Cell > 0) && !Placed)
      {
        string Stop = (Cell <= State.stops.Count) ? (string)State.stops[Cell - 1] : "l" + (720 * Cell).ToString();
        int X = TheCanvas.MarginLeft + int.Parse(Stop.Substring(1));
        int W = TheCanvas.Measure(S.Trim()).Width;
        TheCanvas.CursorX = (Stop[0] == 'r') ? X - W : ((Stop[0] == 'c') ? X - W / 2 : X);
        Placed = true;
      }

      // An image command is done here, as its file name may hold spaces.
      int I = S.IndexOf("{Image,");

      while (I >= 0)
      {
        int J = S.IndexOf('}', I);
        TheCanvas.PutText(S.Substring(0, I));
        Image(S.Substring(I + 7, J - I - 7));
        S = S.Substring(J + 1);
        I = S.IndexOf("{Image,");
      }

      TheCanvas.PutText(S);
    }

    /// <summary>
    /// "x,y,w,h,file,cache": a position of +n or -n is from the cursor.
    /// </summary>
    private void Image(string args)
    {
      string[] P = args.Split(',');
      int[] N = new int[4];

      for (int K=0; K<4; K++)
      {
        N[K] = int.Parse(P[K]);

        if ((K < 2) && ((P[K][0] == '+') || (P[K][0] == '-')))
        {
          N[K] += (K == 0) ? TheCanvas.CursorX : TheCanvas.CursorY;
        }
      }

      int F = args.IndexOf(',', args.IndexOf(',', args.IndexOf(',', args.IndexOf(',') + 1) + 1) + 1) + 1;
      int L = args.LastIndexOf(',');
      TheCanvas.PutImage(N[0], N[1], N[2], N[3], args.Substring(F, L - F), false);
    }

  //------------------------------------------------------------
  }
}
