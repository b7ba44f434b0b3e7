using System;
using System.Text;

namespace Library
{
  /// <summary>
  /// Splits a text into words: a quoted string ("..." with \-escapes), one of the signs
  /// = { } ( ) , | or a run of other characters up to a space or a sign. EndOfLine tells that the
  /// word just read is the last of its line.
  /// </summary>
  public class TextParse
  {
    public string TheData;
    public TextParseCursor TheCursor;
    public bool EndOfFile;
    public bool EndOfLine;

    private const string Signs = "={}(),|";

    public TextParse()
    {
      FileText(string.Empty);
    }

    public int LineNumber
    {
      get { return TheCursor.line; }
    }

    public void FileText(string text)
    {
      TheData = text;
      TheCursor = new TextParseCursor();
      TheCursor.line = 1;
      EndOfLine = false;
      SkipSpace(true);
    }

    public TextParseWord NextWord()
    {
      if (EndOfFile)
      {
        throw new Exception("Library.TextParse - Read past the end of the text");
      }

      int I = TheCursor.index;
      char C = TheData[I];
      TextParseWord Result;

      if (C == '"')
      {
        StringBuilder S = new StringBuilder();
        I++;

        while ((I < TheData.Length) && (TheData[I] != '"'))
        {
          if ((TheData[I] == '\\') && (I + 1 < TheData.Length))
          {
            I++;
            switch (TheData[I])
            {
              case 't' : S.Append('\t'); break;
              case 'r' : S.Append('\r'); break;
              case 'n' : S.Append('\n'); break;
              default : S.Append(TheData[I]); break;
            }
          }
          else
          {
            S.Append(TheData[I]);
          }

          I++;
        }

        if (I >= TheData.Length)
        {
          throw new Exception("Library.TextParse - Missing quote in line " + TheCursor.line.ToString());
        }

        I++;
        Result = new TextParseWord(S.ToString(), AutoType.Value(S.ToString()));
      }
      else if (Signs.IndexOf(C) >= 0)
      {
        I++;
        Result = new TextParseWord(C.ToString(), C.ToString());
      }
      else
      {
        while ((I < TheData.Length) && !char.IsWhiteSpace(TheData[I]) && (Signs.IndexOf(TheData[I]) < 0) && (TheData[I] != '"'))
        {
          I++;
        }

        string W = TheData.Substring(TheCursor.index, I - TheCursor.index);
        Result = new TextParseWord(W, AutoType.Value(W));
      }

      TheCursor.index = I;
      SkipSpace(false);
      return Result;
    }

    /// <summary>
    /// Skips spaces up to the next word; a line end on the way sets EndOfLine.
    /// </summary>
    private void SkipSpace(bool start)
    {
      EndOfLine = false;

      while ((TheCursor.index < TheData.Length) && char.IsWhiteSpace(TheData[TheCursor.index]))
      {
        if (TheData[TheCursor.index] == '\n')
        {
          EndOfLine = !start;
          TheCursor.line++;
        }

        TheCursor.index++;
      }

      EndOfFile = TheCursor.index >= TheData.Length;

      if (EndOfFile)
      {
        EndOfLine = !start;
      }
    }
  }
}
