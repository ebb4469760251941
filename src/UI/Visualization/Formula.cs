/*
 * Splits a text template into literal text and embedded tokens such as "@ROW(2)" or "@COL(1,5)",
 * and lets ValueItem regenerate the text with the token numbers stepped forward. Formula records
 * the first number of each ROW and each COL token in token order. ValueItem copies those numbers,
 * increments every number of one kind on GetNext, restores them on GetFirst, and passes them to
 * Formula.ToString to be put back in place of the tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ELDENIA.Arena.UI.Visualization
{
  /// <summary>
  /// This is a helper class for the value item. Parses the formula
  /// </summary>
  public class ValueItem
  {
    private Formula m_formula;
    /// <summary>
    /// One entry per ROW token, in the order the tokens appear; the column array works the same way
    /// for COL tokens.
    /// </summary>
    private int[] m_currentRowIndexes;
    private int[] m_currentColIndexes;

    public ValueItem(string formula)
    {
      m_formula = new Formula(formula);
      // ToArray copies the lists, so incrementing here never alters the starting numbers kept in
      // the formula.
      m_currentRowIndexes = m_formula.EnumRowFromParts.ToArray();
      m_currentColIndexes = m_formula.EnumColFromParts.ToArray();
    }

    public override string ToString()
    {
      return m_formula.ToString(m_currentRowIndexes, m_currentColIndexes);
    }

    public void GetNext(Formula.Cmd cmd)
    {
      switch (cmd)
      {
        case Formula.Cmd.COL:
          // All COL tokens advance together: "@COL(2)x@COL(5)" renders as "3x6" after one
          // GetNext(COL).
          for (int i = 0; i < m_currentColIndexes.Length; i++)
          {
            m_currentColIndexes[i]++;
          }
          break;

        case Formula.Cmd.ROW:
          for (int i = 0; i < m_currentRowIndexes.Length; i++)
          {
            m_currentRowIndexes[i]++;
          }
          break;
      }
    }

    public void GetFirst(Formula.Cmd cmd)
    {
      switch (cmd)
      {
        case Formula.Cmd.COL:
          // Restores the starting numbers for one kind only, leaving the other kind's current
          // numbers as they are.
          m_currentColIndexes = m_formula.EnumColFromParts.ToArray();
          break;

        case Formula.Cmd.ROW:
          m_currentRowIndexes = m_formula.EnumRowFromParts.ToArray();
          break;
      }
    }
  }


  public class Formula
  {
    public enum Cmd { ROW, COL }

    private string m_formula;
    private List<Part> m_Parts;
    private List<int> m_enumRowFromParts;
    private List<int> m_enumColFromParts;

    public Formula(string formula)
    {
      m_formula = formula;
      m_Parts = new List<Part>();
      m_enumRowFromParts = new List<int>();
      m_enumColFromParts = new List<int>();
      ParseFormula();
    }

    public List<int> EnumRowFromParts
    {
      get { return m_enumRowFromParts; }
    }

    public List<int> EnumColFromParts
    {
      get { return m_enumColFromParts; }
    }

    /// <summary>
    /// Each array must hold at least as many entries as there are tokens of that kind, because
    /// separate counters take them in order. For example, "A@ROW(3)+B@ROW(3)" with rows [4,4] gives
    /// "A4+B4".
    /// </summary>
    public string ToString(int[] rowIndexes, int[] colIndexes)
    {
      int rowIndex = 0;
      int colIndex = 0;
      StringBuilder sb = new StringBuilder();
      foreach (Part part in m_Parts)
      {
        if (part is IndexPart)
        {
          switch (((IndexPart)part).Cmd)
          {
            case Cmd.ROW:
              sb.Append(rowIndexes[rowIndex++]);
              break;

            case Cmd.COL:
              sb.Append(colIndexes[colIndex++]);
              break;
          }
          continue;
        }
        sb.Append(part.Value);
      }
      return sb.ToString();
    }

    private void ParseFormula()
    {
      // Matches '@', three letters for the command, '(', a signed integer, any commas, an optional
      // second signed integer, then ')'.
      Regex regex = new Regex(@"@([A-Za-z]{3})\(([-]{0,1}[0-9]{1,}),*([-]{0,1}[0-9]*)\)");
      int literalStart = 0;
      for (Match match = regex.Match(m_formula); match.Success; match = match.NextMatch())
      {
        // The literal before each token is added even when empty, so parts alternate literal,
        // token, literal, and so on.
        m_Parts.Add(new Part(m_formula.Substring(literalStart, match.Index - literalStart)));
        literalStart = match.Index + match.Value.Length;

        string sCmd = match.Groups[1].Value;
        string sArg1 = match.Groups[2].Value;
        string sArg2 = match.Groups[3].Value;

        Cmd cmd;
        // Matching ignores case; an unknown name such as "abc" leaves cmd at its default, ROW.
        Enum.TryParse(sCmd, true, out cmd);
        int enumFrom;
        // The first group always has a digit, so the fallback of 1 applies only when the number is
        // too large for int.
        enumFrom = int.TryParse(sArg1, out enumFrom) ? enumFrom : 1;

        int enumTo;
        // An empty second number, as in "@ROW(4)", makes enumTo become 1.
        enumTo = int.TryParse(sArg2, out enumTo) ? enumTo : 1;

        m_Parts.Add(new IndexPart(match.Groups[0].Value, cmd, enumFrom, enumTo));
      }
      // Adds the text after the last token, or the whole string when there are no tokens.
      m_Parts.Add(new Part(m_formula.Substring(literalStart)));

      foreach (Part part in m_Parts)
      {
        if (part is IndexPart)
        {
          switch (((IndexPart)part).Cmd)
          {
            case Cmd.ROW:
              m_enumRowFromParts.Add(((IndexPart)part).EnumFrom);
              break;

            case Cmd.COL:
              m_enumColFromParts.Add(((IndexPart)part).EnumFrom);
              break;
          }
        }
      }
    }
  }

  /// <summary>
  /// A literal piece; IndexPart reuses Value to hold the matched token text, which ToString
  /// replaces with a number.
  /// </summary>
  internal class Part
  {
    public string Value;

    public Part(string value)
    {
      Value = value;
    }
  }

  internal class IndexPart : Part
  {
    public Formula.Cmd Cmd;
    public int EnumFrom;
    public int EnumTo;

    public IndexPart(string value, Formula.Cmd cmd, int enumFrom, int enumTo)
      : base(value)
    {
      Cmd = cmd;
      EnumFrom = enumFrom;
      EnumTo = enumTo;
    }
  }
}
