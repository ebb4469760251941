using System;
using System.Collections.Generic;

namespace ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib
{
    /// <summary>
    /// This class serves as the expression storage and parsing class
    /// that stores and parses an expression into a data structure
    /// represented by multiple ExpressionClass objects.
    /// </summary>
    public class ExpressionStorage
    {
        #region Public Methods
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ExpressionStorage()
        {
            m_Expression = new ExpressionClass();
            m_Error = ExprnError.NoError;
            m_ErrorStart = 0;
            m_ErrorStop = 0;
            m_ParenLevel = 0;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The overal expression.
        /// </summary>
        public ExpressionClass Expression
        {
            get { return m_Expression; }
        }

        /// <summary>
        /// Expression error property.
        /// </summary>
        public ExprnError Error
        {
            get { return m_Error; }
        }

        /// <summary>
        /// Read-only error start property.
        /// </summary>
        public int ErrorStart
        {
            get { return m_ErrorStart; }
        }

        /// <summary>
        /// Read-only error stop property.
        /// </summary>
        public int ErrorStop
        {
            get { return m_ErrorStop; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This method clears the expression and allow a new one
        /// to be added to the structure.
        /// </summary>
        public void Clear()
        {
            // Clear resets the expression tree only. The error fields are reset in
            // ParseExpression.
            m_Expression.Clear();
        }

        /// <summary>
        /// This method is called by the expression checker to parse
        /// the list of tokenized strings structured strings so it
        /// can be stored within the ExpressionClass object.
        /// </summary>
        /// <param name="TokenList"></param>
        public bool ParseExpression(List<TokenItem> TokenList)
        {
            int Index = 0;
            bool bIsOK = true;

            //
            // Now parse the expression's string tokens.
            m_Error = ExprnError.NoError;
            // m_ParenLevel rises for each '(' and falls for each ')'. A negative level at the end
            // means a ')' had no match.
            m_ParenLevel = 0;

            while (bIsOK && (Index < TokenList.Count))
            {
                // ParseExpressionTokens returns early after a top-level function call, so this
                // loop resumes parsing the rest of the list.
                bIsOK = this.ParseExpressionTokens(
                    m_Expression, TokenList, ref Index);
            }

            //
            // Check for unbalanced parentheses.
            if (bIsOK && m_ParenLevel != 0)
            {
                if (m_ParenLevel < 0)
                {
                    m_Error = ExprnError.LeftParen;
                }
                else
                {
                    m_Error = ExprnError.RightParen;
                }
                bIsOK = false;
            }

            return bIsOK;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This method is called to parse  tokens within an ExpressionClass
        /// object. Tokens in this case are Expression objects, string
        /// type variables, function names, and simple delimiters such
        /// as ','.
        /// </summary>
        /// <param name="ExprnObj"></param>
        /// <param name="Index"></param>
        private bool ParseExpressionTokens(
            ExpressionClass ExprnObj, List<TokenItem> TokenList, ref int Index)
        {
            bool LookAheadIsParen = false;
            bool IsFuncNext = false;

            while (Index < TokenList.Count)
            {
                // Every token is assumed non-empty. An empty token, which a whitespace-only
                // quote-free token cannot produce, would throw here.
                if (TokenList[Index].Token[0] == ')')
                {
                    m_ParenLevel--;
                    Index++;
                    // ")(" is rejected because two adjacent groups have no operator between them.
                    if (Index < TokenList.Count &&
                        TokenList[Index].Token[0] == '(')
                    {
                        m_Error = ExprnError.Syntax;
                        this.SetErrorPosition(TokenList[Index]);
                        return false;
                    }
                    continue;
                }

                // A comma is legal only inside a function's argument list.
                if (TokenList[Index].Token[0] == ',')
                {
                    m_Error = ExprnError.Syntax;
                    this.SetErrorPosition(TokenList[Index]);
                    return false;
                }

                if (TokenList[Index].Token[0] == '(')
                {
                    // See if we are expecting a function or just
                    // some symbol or string.
                    if (IsFuncNext)
                    {
                        // Function - deal with parameter separately.
                        if (!ParseFunction(ExprnObj, TokenList, ref Index))
                        {
                            return false;
                        }
                        IsFuncNext = false;
                        return true;
                    }
                    else if (!ParseExprnInParen(ExprnObj, TokenList, ref Index))
                    {
                        // Must be an expression in parentheses.
                        return false;
                    }
                }

                // A ')' is left for the top of the loop so the paren level stays balanced.
                if ((Index < TokenList.Count) &&
                    (TokenList[Index].Token[0] != ')'))
                {
                    LookAheadIsParen = false;
                    if (Index < TokenList.Count - 1)
                    {
                        // The type depends on the next token: a name followed by '(' becomes a
                        // function.
                        LookAheadIsParen = (TokenList[Index + 1].Token[0] == '(');
                    }

                    TokenClass Token = ExprnObj.AddToken();
                    Token.Token = TokenList[Index].Token;
                    Token.TokenType = GetTokenType(TokenList[Index].Token, LookAheadIsParen);
                    Token.StartPos = TokenList[Index].StartPos;
                    Token.StopPos = TokenList[Index].StopPos;
                    IsFuncNext = (Token.TokenType == TokenTypes.Function);
                    Index++;
                }
            }

            return true;
        }

        /// <summary>
        /// This method determines the type of the specified token string.
        /// </summary>
        /// <param name="Token">Token string.</param>
        /// <param name="LookAheadIsParen">True if the next token is a left
        /// parenthesis.</param>
        /// <returns>Type of the token.</returns>
        private TokenTypes GetTokenType(string Token, bool LookAheadIsParen)
        {
            if (Token.Length == 1)
            {
                switch (Token[0])
                {
                    case '(':
                    case ')':
                    case '*':
                    case '+':
                    case '-':
                    case '/':
                    case '<':
                    case '=':
                    case '>':
                        return TokenTypes.Operator;

                    case ',':
                        return TokenTypes.Comma;
                }
            }
            else if (Token.Length == 2)
            {
                // Unlike the checker's copy, this one treats "**" as an operator.
                if (Token == "<>" || Token == "==" || Token == "<=" || Token == ">=" || 
                    Token == "&&" || Token == "||" || Token == "**")
                {
                    return TokenTypes.Operator;
                }
            }
            else if (Token.Length == 4)
            {
                // FORTRAN operators are matched without regard to case, but the token string
                // stored keeps the user's case. The checker's switch compares upper-case names, so
                // a lower-case ".eq." reaches the syntax-error branch there.
                Token = Token.ToUpper();
                if (Token == ".EQ." || Token == ".NE." || Token == ".LT." || 
                    Token == ".GT." || Token == ".LE." || Token == ".GE." || 
                    Token == ".OR.")
                {
                    return TokenTypes.Operator;
                }
            }
            else if ((Token.Length == 5) && (Token.ToUpper() == ".AND."))
            {
                return TokenTypes.Operator;
            }

            if ((Token.Length > 1) && (Token[0] == '\x22') && (Token[Token.Length - 1] == '\x22'))
            {
                return TokenTypes.String;
            }

            bool IsNumeric = true;

            foreach (char c in Token)
            {
                if (((c < '0') || (c > '9')) &&
                    (c != '.'))
                {
                    IsNumeric = false;
                }
            }

            if (IsNumeric)
            {
                return TokenTypes.Number;
            }

            if (LookAheadIsParen)
            {
                return TokenTypes.Function;
            }

            // Assume undefined symbols are variables until
            // they are checked against the symbol table.
            return TokenTypes.Variable;
        }

        /// <summary>
        /// This method parses an expression enclosed in parentheses into
        /// a new expression token.
        /// </summary>
        /// <param name="ExprnObj">Expression the new expression is added to.</param>
        /// <param name="TokenList">List of token strings.</param>
        /// <param name="Index">Index of the left parenthesis token.</param>
        /// <returns>True if parsed ok, otherwise false.</returns>
        private bool ParseExprnInParen(
            ExpressionClass ExprnObj, List<TokenItem> TokenList, ref int Index)
        {
            ExpressionClass SubExprn = ExprnObj.AddExpression();
            TokenClass Token = null;
            bool LookAheadIsParen = false;

            Index++;
            // Returning true only after a ')' is consumed keeps the level balanced. Running out of
            // tokens leaves it raised, and ParseExpression reports RightParen.
            m_ParenLevel++;

            while (Index < TokenList.Count)
            {
                if (TokenList[Index].Token[0] == ')')
                {
                    m_ParenLevel--;
                    Index++;
                    if (Index < TokenList.Count &&
                        TokenList[Index].Token[0] == '(')
                    {
                        m_Error = ExprnError.Syntax;
                        this.SetErrorPosition(TokenList[Index]);
                        return false;
                    }
                    // A ')' directly followed by '(' is a syntax error here too, as at the top
                    // level.
                    return true;
                }

                if (TokenList[Index].Token[0] == ',')
                {
                    m_Error = ExprnError.Syntax;
                    this.SetErrorPosition(TokenList[Index]);
                    return false;
                }

                if (TokenList[Index].Token[0] == '(')
                {
                    // Nested expression in parentheses.
                    if (!ParseExprnInParen(SubExprn, TokenList, ref Index))
                    {
                        return false;
                    }
                }
                else
                {
                    LookAheadIsParen = false;
                    if (Index < TokenList.Count - 1)
                    {
                        LookAheadIsParen = (TokenList[Index + 1].Token[0] == '(');
                    }

                    Token = SubExprn.AddToken();
                    Token.Token = TokenList[Index].Token;
                    Token.TokenType = GetTokenType(TokenList[Index].Token, LookAheadIsParen);
                    Token.StartPos = TokenList[Index].StartPos;
                    Token.StopPos = TokenList[Index].StopPos;

                    Index++;
                    if (Token.TokenType == TokenTypes.Function)
                    {
                        if (!ParseFunction(SubExprn, TokenList, ref Index))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// This method parses the argument list of a function into the
        /// parameters of the function token.
        /// </summary>
        /// <param name="ExprnObj">Expression holding the function token.</param>
        /// <param name="TokenList">List of token strings.</param>
        /// <param name="Index">Index of the left parenthesis token.</param>
        /// <returns>True if parsed ok, otherwise false.</returns>
        private bool ParseFunction(
            ExpressionClass ExprnObj, List<TokenItem> TokenList, ref int Index)
        {
            ExpressionClass Param = null;
            TokenClass Token = null;
            bool LookAheadIsParen = false;
            bool NewParam = false;
            TokenTypes LastTokenType = TokenTypes.Undefined;

            Index++;
            m_ParenLevel++;

            // The parameter list is attached to the function token, which is the last one pushed
            // onto ExprnObj.
            ParameterClass Parameters = ExprnObj.AddParameter();

            while (Index < TokenList.Count)
            {
                if (TokenList[Index].Token[0] == ')')
                {
                    m_ParenLevel--;
                    Index++;
                    if (Index < TokenList.Count &&
                        TokenList[Index].Token[0] == '(')
                    {
                        m_Error = ExprnError.Syntax;
                        this.SetErrorPosition(TokenList[Index]);
                        return false;
                    }
                    return true;
                }

                if (TokenList[Index].Token[0] == ',')
                {
                    // Two commas in a row is an empty argument.
                    if (Index > 0 && TokenList[Index - 1].Token[0] == ',')
                    {
                        m_Error = ExprnError.Syntax;
                        this.SetErrorPosition(TokenList[Index]);
                        return false;
                    }
                    Index++;
                    NewParam = true;
                    continue;
                }

                // A parameter expression is created lazily on the first token after '(' or ',', so
                // "f()" has zero parameters.
                if (NewParam || (Param == null))
                {
                    Param = Parameters.AddParameter();
                    NewParam = false;
                }

                if (TokenList[Index].Token[0] == '(')
                {
                    if (!ParseExprnInParen(Param, TokenList, ref Index))
                    {
                        return false;
                    }
                    LastTokenType = TokenTypes.Expression;
                }
                else
                {
                    // The order check is skipped right after a comma, because LastTokenType is not
                    // reset between arguments.
                    if (!TokenOrderOK(LastTokenType, TokenList[Index].Token) &&
                        (Index > 0) && (TokenList[Index - 1].Token[0] != ','))
                    {
                        m_Error = ExprnError.Syntax;
                        this.SetErrorPosition(TokenList[Index]);
                        return false;
                    }

                    LookAheadIsParen = false;
                    if (Index < TokenList.Count - 1)
                    {
                        LookAheadIsParen = (TokenList[Index + 1].Token[0] == '(');
                    }

                    Token = Param.AddToken();
                    Token.Token = TokenList[Index].Token;
                    Token.TokenType = GetTokenType(TokenList[Index].Token, LookAheadIsParen);
                    Token.StartPos = TokenList[Index].StartPos;
                    Token.StopPos = TokenList[Index].StopPos;
                    LastTokenType = Token.TokenType;

                    Index++;
                    if (Token.TokenType == TokenTypes.Function)
                    {
                        if (!ParseFunction(Param, TokenList, ref Index))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// This method sets the error start/stop positions for the error
        /// string.
        /// </summary>
        /// <param name="Token"></param>
        private void SetErrorPosition(TokenItem Token)
        {
            m_ErrorStart = Token.StartPos;
            m_ErrorStop = Token.StopPos;
        }

        /// <summary>
        /// This method checks if the token may follow a token of the
        /// specified type.
        /// </summary>
        /// <param name="LastTokenType">Type of the previous token.</param>
        /// <param name="Token">Token string to check.</param>
        /// <returns>True if the order is ok, otherwise false.</returns>
        private bool TokenOrderOK(TokenTypes LastTokenType, string Token)
        {
            if (LastTokenType != TokenTypes.Undefined)
            {
                // The look-ahead is passed as false, so a function name is classed as a Variable
                // when its order is checked.
                switch (GetTokenType(Token, false))
                {
                    case TokenTypes.String:
                    case TokenTypes.Number:
                    case TokenTypes.Variable:
                    case TokenTypes.Expression:
                        if (LastTokenType != TokenTypes.Operator)
                        {
                            return false;
                        }
                        break;

                    case TokenTypes.Operator:
                        // Parentheses and a unary minus may follow another operator; any other
                        // operator pair is rejected.
                        if ((Token[0] != '(') && (Token[0] != ')') && (Token[0] != '-') &&
                            (LastTokenType == TokenTypes.Operator))
                        {
                            return false;
                        }
                        break;
                }
            }

            return true;
        }
        #endregion

        #region Private Members
        private ExpressionClass m_Expression;
        private ExprnError m_Error;
        private int m_ErrorStart;
        private int m_ErrorStop;
        private int m_ParenLevel;
        #endregion
    }
}
