using System;
using System.Collections.Generic;
using System.Text;

namespace ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib
{
    /// <summary>
    /// This class is used to check the parsed expression for
    /// errors.
    /// </summary>
    public class ExpressionChecker
    {
        #region Public Methods
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="ExprnSymbols"></param>
        public ExpressionChecker(ExpressionSymbols ExprnSymbols)
        {
            m_TokenList = new List<TokenItem>();
            m_Expressions = new ExpressionStorage();
            m_ExprnSymbols = ExprnSymbols;
            m_ExpectedDataType = ExprnBldrDataType.Undefined;
            m_Error = ExprnError.NoError;
            m_ErrorStart = 0;
            m_ErrorStop = 0;
			m_LastTokenType = TokenTypes.Undefined;
            m_Level = 0;
        }

        /// <summary>
        /// This method gets called to check if the specified expression is
        /// valid.
        /// </summary>
        /// <param name="Expression">Expression string to check.</param>
        public bool CheckExpression(string Expression)
        {
            // Every field is reset here so one checker instance can be reused for many expressions
            // without state leaking from the previous check.
            m_TokenList.Clear();
            m_Expressions.Clear();
            m_LastTokenType = TokenTypes.Undefined;
            m_ExpectedDataType = ExprnBldrDataType.Undefined;
            m_Error = ExprnError.NoError;
            m_ErrorStart = 0;
            m_ErrorStop = 0;
            m_Level = 0;

            //
            // First tokenize the expression string into a collection
            // of strings.
            TokenizeExpression(Expression);

            // Parse the token list into a status string collection
            // so we can keep track of status strings and insert them
            // into the token list.
            if (!m_Expressions.ParseExpression(m_TokenList))
            {
                // Structural errors such as unbalanced parentheses are copied from the storage
                // object so the caller sees them through the same properties.
                m_Error = m_Expressions.Error;
                m_ErrorStart = m_Expressions.ErrorStart;
                m_ErrorStop = m_Expressions.ErrorStop;
                return false;
            }

            // Now parse the token list and create the
            // expression storage class, and checking
            // symbols as we go along.
            if (!CheckSymbols())
            {
                return false;
            }

			// CheckSymbols can return true while still recording an error in m_Error, so the error
			// field decides the final result.
			return m_Error == ExprnError.NoError;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Expression error property.
        /// </summary>
        public ExprnError Error
        {
            get { return m_Error; }
        }

        /// <summary>
        /// Error occurred property.
        /// </summary>
        public bool ErrorOccurred
        {
            get { return m_Error != ExprnError.NoError; }
        }

        /// <summary>
        /// Start character position where error occured.
        /// </summary>
        public int ErrorStartPos
        {
            get { return m_ErrorStart; }
        }

        /// <summary>
        /// Ending character position where error occured.
        /// </summary>
        public int ErrorStopPos
        {
            get { return m_ErrorStop; }
        }

        /// <summary>
        /// This property returns the error string for the expression error
        /// that occurred during the parse/check of the expression, or
        /// "No error." if there was no error detected.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                string Msg = string.Empty;

                // UndefVar and UndefExp share one message, and any value not listed falls through
                // to "Unknown error.".
                switch (m_Error)
                {
                    case ExprnError.NoError:
                        Msg = "No error.";
                        break;
                    case ExprnError.Syntax:
                        Msg = "Syntax error.";
                        break;
                    case ExprnError.UndefFunc:
                        Msg = "Unknown function.";
                        break;
                    case ExprnError.UndefVar:
                    case ExprnError.UndefExp:
                        Msg = "Unknown variable.";
                        break;
                    case ExprnError.IllegalOper:
                        Msg = "Illegal use of operator.";
                        break;
                    case ExprnError.DataType:
                        Msg = "Data type mismatch.";
                        break;
                    case ExprnError.LeftParen:
                        Msg = "Left parenthesis missing.";
                        break;
                    case ExprnError.RightParen:
                        Msg = "Right parenthesis missing.";
                        break;
                    case ExprnError.FewParams:
                        Msg = "Not enough arguments.";
                        break;
                    case ExprnError.ManyParams:
                        Msg = "Too many arguments.";
                        break;
                    case ExprnError.Unknown:
                    default:
                        Msg = "Unknown error.";
                        break;
                }

                return Msg;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This method parses the expression string into
        /// tokens stored in a list of string.
        /// </summary>
        /// <param name="Expression">Expression string to parse</param>
        private void TokenizeExpression(string Expression)
        {
            // Token positions are zero-based character indexes into the expression, and the stop
            // position is inclusive.
            TokenItem Token = null;
            m_TokenList.Clear();
            StringBuilder TokenString = new StringBuilder();
            bool WithinQuotes = false;
            bool bStartOfTokenString = true;
            bool bVariableStringStarted = false;
            int TokenStart = 0;
            int TokenPos = 0;
            int i = 0;

            //
            // Parse the incoming expression and break apart each
            // "token" inside the expression string.
            for (; i < Expression.Length; i++)
            {
                switch (Expression[i])
                {
                    case '\n':
                    case '\r':
                    case ' ':
                        // Whitespace inside quotes is kept as part of the string literal.
                        if (WithinQuotes)
                        {
                            TokenString.Append(Expression[i]);
                            break;
                        }

                        // Once a token has started with a letter, spaces stay in it, so a
                        // multi-word variable name becomes one token; only a delimiter or operator
                        // ends it.
                        if (bVariableStringStarted == true)
                        {
                            TokenString.Append(Expression[i]);
                            break;
                        }

                        //
                        // Add what we've got in the token to the 
                        // list if we have anything.
                        if (TokenString.Length > 0)
                        {
                            // The token is trimmed, but the stop position is still the character
                            // before the space, so trailing spaces inside the span are not
                            // excluded.
                            Token = new TokenItem(
                                TokenString.ToString().Trim(), 
                                TokenStart, i - 1);
                            m_TokenList.Add(Token);
                            TokenString.Clear();
                        }
                        bStartOfTokenString = true;
                        bVariableStringStarted = false;
                        break;

                    // The quote character is kept in the token, and GetTokenType depends on that
                    // to recognize a string. TokenStart is set only at the opening quote, so text
                    // typed before the quote merges into the same token.
                    case '\x22':
                        TokenString.Append(Expression[i]);
                        WithinQuotes = !WithinQuotes;
                        if (WithinQuotes)
                        {
                            TokenStart = i;
                        }
                        // Inside quotes the next character is not treated as the start of a token,
                        // so a letter there cannot start variable-name mode.
                        bStartOfTokenString = !WithinQuotes;
                        bVariableStringStarted = false;
                        break;

                    case '&':
                    case '<':
                    case '=':
                    case '>':
                    case '|':
                        if (WithinQuotes)
                        {
                            TokenString.Append(Expression[i]);
                            break;
                        }

                        //
                        // We've started a new token, if we've got one
                        // going, end it.
                        if (TokenString.Length > 0)
                        {
                            Token = new TokenItem(
                                TokenString.ToString().Trim(), 
                                TokenStart, i - 1);
                            m_TokenList.Add(Token);
                        }

                        // Start a new token string.
                        TokenString.Clear();

                        // Add the token symbol.
                        TokenString.Append(Expression[i]);

                        //
                        // Handle tokens with two characters.
                        if (i < (Expression.Length - 1))
                        {
                            switch (Expression[i])
                            {
                                case '=':
                                case '>':
                                    if (Expression[i + 1] == '=')
                                    {
                                        TokenString.Append(Expression[++i]);
                                    }
                                    break;
                                case '<':
                                    if ((Expression[i + 1] == '=') ||
                                        (Expression[i + 1] == '>'))
                                    {
                                        TokenString.Append(Expression[++i]);
                                    }
                                    break;
                                case '&':
                                    if (Expression[i + 1] == '&')
                                    {
                                        TokenString.Append(Expression[++i]);
                                    }
                                    break;
                                case '|':
                                    if (Expression[i + 1] == '|')
                                    {
                                        TokenString.Append(Expression[++i]);
                                    }
                                    break;
                            }
                            // The start position is that of the operator's first character: i - 1
                            // for a two-character operator, i for a single one.
                            if (i < 1)
                            {
                                TokenPos = 0;
                            }
                            else
                            {
                                TokenPos = i - TokenString.Length + 1;
                            }
                            // The operator token is only added when it is not the last character.
                            // A trailing operator is left in TokenString and picked up by the
                            // final flush after the loop.
                            Token = new TokenItem(
                                TokenString.ToString().Trim(), 
                                TokenPos, i);
                            m_TokenList.Add(Token);
                            TokenString.Clear();
                        }

                        bStartOfTokenString = true;
                        bVariableStringStarted = false;
                        break;

                    case '(':
                    case ')':
                    case '+':
                    case ',':
                    case '-':
                    case '/':
                        if (WithinQuotes)
                        {
                            TokenString.Append(Expression[i]);
                            break;
                        }

                        //
                        // We've found another token, so end the current
                        // token if there is one and add this one. Typically
                        // these symbols end a "token string" and there isn't
                        // a corresponding pair of symbols to look for, unlike
                        // quotes.
                        if (TokenString.Length > 0)
                        {
                            Token = new TokenItem(
                                TokenString.ToString().Trim(), 
                                TokenStart, i - 1);
                            m_TokenList.Add(Token);
                        }

                        // Start a new token string.
                        TokenString.Clear();

                        // Add the token symbol.
                        TokenString.Append(Expression[i]);
                        // Single-character delimiters get a span of exactly one character.
                        Token = new TokenItem(TokenString.ToString(), i, i);
                        m_TokenList.Add(Token);
                        TokenString.Clear();

                        bStartOfTokenString = true;
                        bVariableStringStarted = false;
                        break;

                    case '*':
                        if (WithinQuotes)
                        {
                            TokenString.Append(Expression[i]);
                            break;
                        }

                        //
                        // We've found another token, so end the current
                        // token if there is one and add this one. Typically
                        // these symbols end a "token string" and there isn't
                        // a corresponding pair of symbols to look for, unlike
                        // quotes.
                        if (TokenString.Length > 0)
                        {
                            Token = new TokenItem(
                                TokenString.ToString().Trim(), 
                                TokenStart, i - 1);
                            m_TokenList.Add(Token);
                        }

                        // Start a new token string.
                        TokenString.Clear();

                        // Add the token symbol.
                        TokenString.Append(Expression[i]);
                        // "**" is kept as one token. After ++i, the reported span starts and stops
                        // at the second '*'.
                        if ((i < Expression.Length - 1) && 
                            (Expression[i + 1] == '*'))
                        {
                            // Add this one too.
                            TokenString.Append(Expression[++i]);
                        }
                        Token = new TokenItem(TokenString.ToString(), i, i);
                        m_TokenList.Add(Token);
                        TokenString.Clear();

                        bStartOfTokenString = true;
                        bVariableStringStarted = false;
                        break;

                    default:
                        //
                        // Check for the beginning of a FORTRAN style boolean operator.
                        if (!IsFortranOperator(Expression, TokenString, TokenStart, ref i))
                        {
                            // TokenStart is recorded only at the first character, so a
                            // multi-character token keeps its start position.
                            if (TokenString.Length == 0)
                            {
                                TokenStart = i;
                            }

                            //
                            // Add the character to the token buffer.
                            TokenString.Append(Expression[i]);

                            // Now check if we've got a string token for
                            // a variable.
                            if (bStartOfTokenString)
                            {
                                // Only a token that begins with an ASCII letter turns on
                                // variable-name mode, so numbers like "1.5" still split on spaces.
                                bVariableStringStarted = 
                                    ((Expression[i] >= 'A') && (Expression[i] <= 'Z')) ||
                                    ((Expression[i] >= 'a') && (Expression[i] <= 'z'));
                            }

                            bStartOfTokenString = false;
                            break;
                        }
                        TokenString.Clear();
                        bStartOfTokenString = true;
                        bVariableStringStarted = false;
                        break;
                }
            }

            // This flushes the last token, whose stop position is the last index of the
            // expression.
            if (TokenString.Length > 0)
            {
                Token = new TokenItem(
                    TokenString.ToString().Trim(), 
                    TokenStart, i - 1);
                m_TokenList.Add(Token);
            }
        }

        /// <summary>
        /// Check for a FORTRAN style boolean operator.
        /// </summary>
        /// <param name="Expression"></param>
        /// <param name="Token"></param>
        /// <param name="StartIdx"></param>
        /// <param name="Index"></param>
        /// <returns></returns>
        private bool IsFortranOperator(string Expression, StringBuilder Token, 
            int StartIdx, ref int Index)
        {
            int i = Index;


            // '.' starts an operator only if a later '.' closes a known name. Otherwise the dot
            // stays part of the token, as in a number like "2.5".
            if (Expression[i] == '.')
            {
                int j = Expression.IndexOf('.', i + 1);
                // The closing dot is searched for anywhere ahead, so "1.5+x.y" takes ".5+x." as a
                // candidate and correctly rejects it, because only the exact operator names below
                // are accepted.
                if (j > 0)
                {
                    // The comparison ignores case; the operator token is stored in upper case.
                    Expression = Expression.ToUpper();
                    string OperToken = Expression.Substring(i, j - i + 1);
                    if ((OperToken == ".EQ.") || (OperToken == ".NE.") ||
                        (OperToken == ".LT.") || (OperToken == ".GT.") ||
                        (OperToken == ".LE.") || (OperToken == ".GE.") ||
                        (OperToken == ".OR.") || (OperToken == ".AND."))
                    {
                        TokenItem NewToken = null;
                        if (Token.Length > 0)
                        {
                            // The pending token ends just before the operator's first dot.
                            NewToken = new TokenItem(Token.ToString().Trim(), 
                                StartIdx, Index - 1);
                            m_TokenList.Add(NewToken);
                        }

                        NewToken = new TokenItem(OperToken, i, j);
                        m_TokenList.Add(NewToken);

                        // This leaves i on the closing dot, and the caller's loop increment moves
                        // past it.
                        Index = j;

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// This method checks the parsed/tokenized expression for symbolic
        /// names that aren't defined.
        /// </summary>
        private bool CheckSymbols()
        {
            bool InFuncParamList = false;
            return CheckSymbolsInExpression(
                m_Expressions.Expression,
                InFuncParamList);
        }

        /// <summary>
        /// This method recursively calls itself for nested expressions
        /// checking to make sure all the variable and function names
        /// are defined.
        /// </summary>
        /// <param name="ExprnObj"></param>
        /// <param name="InFuncParamList">This boolean indicates if we've
        /// already found a function name and we are checking its list
        /// of parameters.</param>
        /// <returns>False if an exception occurred while checking, otherwise
        /// true; symbol errors are recorded in the error property.</returns>
        private bool CheckSymbolsInExpression(ExpressionClass ExprnObj, bool InFuncParamList)
        {
            // Tokens are stored on a stack, so ToArray returns them newest first. Walking the
            // array from the end therefore visits tokens in source order.
            int Index = 0;
            int TokenIndex = 0;
            bool bTokenOK = true;
            string LastToken = string.Empty;
            TokenClass[] SymbolArray;
            ExprnBldrDataType SaveDataType = ExprnBldrDataType.Undefined;

            // m_Level tracks nesting depth. It is not decremented on the exception path.
            this.m_Level++;

            try
            {
                SymbolArray = ExprnObj.Tokens.ToArray();
                TokenIndex = SymbolArray.Length - 1;
                Index = TokenIndex;

                // Each nested expression starts with no expected type. The enclosing type is
                // restored after the loop so an inner sub-expression cannot narrow the outer one.
                SaveDataType = m_ExpectedDataType;
                m_ExpectedDataType = ExprnBldrDataType.Undefined;
                for (; Index >= 0 && bTokenOK != false; Index--)
                {
                    // A parenthesized sub-expression counts as an operand for the
                    // operator-adjacency check, so the previous token type is reset before it.
                    if (SymbolArray[Index].TokenType == TokenTypes.Expression)
                    {
                        m_LastTokenType = TokenTypes.Undefined;
                    }

                    // The first call has Index == TokenIndex, which marks the first token in
                    // source order; a binary operator is rejected there.
                    bTokenOK = CheckToken(ExprnObj,
                        SymbolArray[Index], LastToken, 
                        (Index == TokenIndex), InFuncParamList);

                    // LastToken is not updated for the final token, because nothing follows it.
                    if (Index > 0)
                    {
                        LastToken = SymbolArray[Index].Token;
                    }

                    // An expression with no type yet inherits the first type inferred among its
                    // tokens. Comparison and logical operators later overwrite it with Real.
                    if (ExprnObj.DataType == ExprnBldrDataType.Undefined)
                    {
                        ExprnObj.DataType = m_ExpectedDataType;
                    }
                }
                m_ExpectedDataType = SaveDataType;

                if (bTokenOK)
                {
                    if (!CheckDataType(ExprnObj.DataType))
                    {
                        SetErrorPosition(SymbolArray[0]);
                        bTokenOK = false;
                    }
                }

                // If the expression ends in an operator, Index + 1 is 0 after the loop, so the
                // error is placed on the last token in source order.
                if (bTokenOK && (m_LastTokenType == TokenTypes.Operator))
                {
                    m_Error = ExprnError.IllegalOper;
                    SetErrorPosition(SymbolArray[Index + 1]);
                    bTokenOK = false;
                }
            }
            catch (Exception e)
            {
                // Any exception, such as indexing an empty token string, is reported and ends the
                // check with false. m_Error is left unchanged.
                ELDENIA.ADK.UI.CReports.ReportError(e);
                return false;
            }

            this.m_Level--;
            return true;
        }

        /// <summary>
        /// This method checks the specified symbolic name.
        /// </summary>
        /// <param name="Token">Symbolic name to check.</param>
        /// <param name="LastToken">Last symbolic name checked.</param>
        /// <param name="InFuncParamList">This boolean indicates if we are
        /// currently checking the symbols in a function's argument list.</param>
        /// <returns>True if the symbol is ok, otherwise false.</returns>
        private bool CheckToken(ExpressionClass ExprnObj, TokenClass Token, 
            string LastToken, bool FirstToken, bool InFuncParamList)
        {
            bool bTokenOK = true;

            if (Token.TokenType == TokenTypes.Operator)
            {
                // Two operators in a row are allowed only when the second is a unary '-'. "a*-b"
                // passes, but "a--b" and "a*+b" fail.
                if (m_LastTokenType == TokenTypes.Operator)
                {
                    if (Token.Token[0] != '-') // negative sign is allowed.
                    {
                        m_Error = ExprnError.IllegalOper;
                        SetErrorPosition(Token);
                        bTokenOK = false;
                    }
                    else if ((Token.Token[0] == '-') && (LastToken.Length > 0) && (LastToken[0] == '-'))
                    {
                        // We have two negative signs in a row thats not
                        // valid.
                        m_Error = ExprnError.IllegalOper;
                        SetErrorPosition(Token);
                        bTokenOK = false;
                    }
                }
                else
                {
                    // Now datatype compatibility.
                    switch (Token.Token)
                    {
                        // Comparisons make the enclosing expression Real no matter what type the
                        // operands have.
                        case "<>":
                        case "==":
                        case ">=":
                        case "<=":
                        case ".EQ.":
                        case ".NE.":
                        case ".LT.":
                        case ".GT.":
                        case ".LE.":
                        case ".GE.":
                            // A binary operator cannot be the first token in an expression.
                            bTokenOK = CheckFirstToken(Token, FirstToken);
                            if (bTokenOK)
                            {
                                ExprnObj.DataType = ExprnBldrDataType.Real;
                            }
                            break;

                        case "&&":
                        case "||":
                        case ".OR.":
                        case ".AND.":
                            bTokenOK = CheckFirstToken(Token, FirstToken);
                            // Logical operators and "**" require the expected type to be Real. If
                            // no type is expected yet, CheckDataType sets it to Real.
                            if (bTokenOK && !(CheckDataType(ExprnBldrDataType.Real)))
                            {
                                SetErrorPosition(Token);
                                bTokenOK = false;
                            }
                            else if (bTokenOK)
                            {
                                ExprnObj.DataType = ExprnBldrDataType.Real;
                            }
                            break;

                        case "**":
                            bTokenOK = CheckFirstToken(Token, FirstToken);
                            if (bTokenOK && !(CheckDataType(ExprnBldrDataType.Real)))
                            {
                                SetErrorPosition(Token);
                                bTokenOK = false;
                            }
                            break;

                        default:
                            // The remaining operators are recognized by their first character
                            // only. '=' by itself, '(' and ')' reach the syntax-error branch.
                            switch (Token.Token[0])
                            {
                                case '+':
                                    bTokenOK = CheckFirstToken(Token, FirstToken);
                                    break;

                                case '<':
                                case '>':
                                    bTokenOK = CheckFirstToken(Token, FirstToken);
                                    if (bTokenOK)
                                    {
                                        ExprnObj.DataType = ExprnBldrDataType.Real;
                                    }
                                    break;

                                case '*':
                                case '/':
                                    bTokenOK = CheckFirstToken(Token, FirstToken);
                                    if (bTokenOK && !(CheckDataType(ExprnBldrDataType.Real)))
                                    {
                                        SetErrorPosition(Token);
                                        bTokenOK = false;
                                    }
                                    else
                                    {
                                        // This reset means a first-token error from
                                        // CheckFirstToken is not reported for '*' or '/' when the
                                        // type check passes. m_Error may still have been set.
                                        bTokenOK = true;
                                    }
                                    break;

                                case '-':
                                    // A leading '-' is allowed as the first token because it can
                                    // be a unary sign; only the type is checked.
                                    if (!(CheckDataType(ExprnBldrDataType.Real)))
                                    {
                                        SetErrorPosition(Token);
                                        bTokenOK = false;
                                    }
                                    else
                                    {
                                        bTokenOK = true;
                                    }
                                    break;

                                case ',':
                                case '.':
                                case '=':
                                default:
                                    m_Error = ExprnError.Syntax;
                                    SetErrorPosition(Token);
                                    bTokenOK = false;
                                    break;
                            }
                            break;
                    }
                }

                m_LastTokenType = TokenTypes.Operator;
                return bTokenOK;
            }
            else if (!InFuncParamList)
            {
                // Outside an argument list, two operands cannot be adjacent. Inside one, the
                // parser's TokenOrderOK already checked the order.
                if ((m_LastTokenType != TokenTypes.Operator) &&
                    (m_LastTokenType != TokenTypes.Undefined))
                {
                    m_Error = ExprnError.Syntax;
                    SetErrorPosition(Token);
                    bTokenOK = false;
                }
            }

            if (bTokenOK)
            {
                switch (Token.TokenType)
                {
                    case TokenTypes.Function:
                        bTokenOK = CheckFunction(Token);
                        break;
                    case TokenTypes.Number:
                        if (!CheckDataType(ExprnBldrDataType.Real))
                        {
                            SetErrorPosition(Token);
                            bTokenOK = false;
                        }
                        break;
                    case TokenTypes.String:
                        if (!CheckDataType(ExprnBldrDataType.String))
                        {
                            SetErrorPosition(Token);
                            bTokenOK = false;
                        }
                        break;
                    case TokenTypes.Variable:
                        bTokenOK = CheckVariable(Token);
                        break;
                    case TokenTypes.Expression:
                        // The sub-expression is checked recursively, and its resulting type
                        // becomes the expected type for the tokens that follow it.
                        bTokenOK = this.CheckSymbolsInExpression(Token.Expression, false);
                        if (bTokenOK)
                        {
                            this.m_ExpectedDataType = Token.Expression.DataType;
                        }
                        break;
                    case TokenTypes.Undefined:
                        m_Error = ExprnError.Syntax;
                        SetErrorPosition(Token);
                        bTokenOK = false;
                        break;
                    default:
                        break;
                }
            }

            // This is recorded even when the check failed, so the next token's adjacency test sees
            // the correct previous type.
            m_LastTokenType = Token.TokenType;
            return bTokenOK;
        }

        /// <summary>
        /// This method checks to see if the variable is valid.
        /// </summary>
        /// <param name="Token">Token to check.</param>
        /// <returns>True if the variable is ok, otherwise false.</returns>
        private bool CheckVariable(TokenClass Token)
        {
            // Only Arena and user variables count. A name that exists as a function is rejected
            // here with UndefVar.
            if (!m_ExprnSymbols.SymbolExists(Token.Token) ||
                ((Token.TokenType != TokenTypes.Variable)))
            {
                m_Error = ExprnError.UndefVar;
                SetErrorPosition(Token);
                return false;
            }

            ExprnBldrSymbol Variable = m_ExprnSymbols.GetVariableInfoByExprn(Token.Token);
            if ((Variable == null) || 
                ((Variable.SymbolType != ExprnBldrSymbolType.ArenaVariable) &&
                 (Variable.SymbolType != ExprnBldrSymbolType.UserVariable)))
            {
                m_Error = ExprnError.UndefVar;
                SetErrorPosition(Token);
                return false;
            }

            if (!CheckDataType(Variable.DataType))
            {
                SetErrorPosition(Token);
                return false;
            }

            return true;
        }

        /// <summary>
        /// This method checks to see if the function is valid.
        /// </summary>
        /// <param name="Token">Function token checked.</param>
        /// <returns>True if the function is ok, otherwise false.</returns>
        private bool CheckFunction(TokenClass Token)
        {
            int Index = 0;
            ExpressionClass Param = null;
            ExprnBldrFuncParam ModelParam;
            int MaxParamCount = 0;
            int RequiredArgCount = 0;
            int ActualArgCount = 0;

            // The symbol lookup and the function lookup are separate, so a name can exist without
            // function info. In that case UndefFunc is reported.
            if (!m_ExprnSymbols.SymbolExists(Token.Token))
            {
                m_Error = ExprnError.UndefFunc;
                SetErrorPosition(Token);
                return false;
            }

            ExprnBldrSymbol Func = m_ExprnSymbols.GetFunctionInfoByExprn(Token.Token);
            if ((Func == null) ||
                ((Func.SymbolType != ExprnBldrSymbolType.ArenaFunction) &&
                 (Func.SymbolType != ExprnBldrSymbolType.UserArray)))
            {
                m_Error = ExprnError.UndefFunc;
                SetErrorPosition(Token);
                return false;
            }

            // The function's return type is checked against the surrounding expected type before
            // the argument types replace it.
            if (!CheckDataType(Func.DataType))
            {
                SetErrorPosition(Token);
                return false;
            }

            ExprnBldrDataType SaveDataType = m_ExpectedDataType;

            Index = Func.Parameters.Count - 1;

            //
            // Put all model parameters from the function in an array for
            // easier traversing in the code below. This efficient, since
            // the maximum number of model parameters will only be a few.
            // Once it is in an array, we don't run the risk of messing up
            // the function model parameters list if changes are made to
            // the array values.
            ExprnBldrFuncParam[] ParameterList =
                new ExprnBldrFuncParam[Func.Parameters.Count];
            // The values are copied in the dictionary's enumeration order, which is treated as the
            // parameter order.
            Func.Parameters.Values.CopyTo(ParameterList, 0);

            if (Index >= 0)
            {
                // If the first model parameter repeats, the function takes any number of arguments
                // of that type. The loop then runs over the actual arguments instead of the model
                // list.
                if (ParameterList[0].Repeats == true)
                {
                    MaxParamCount = int.MaxValue;
                    // Only do this is the expression has an actual
                    // parameter.
                    if (Token.Parameters.ParameterCount > 0)
                    {
                        Param = Token.Parameters.GetParameter(0);
                        if (Param != null)
                        {
                            // Count the tokens in the repeating token to
                            // determine how many of them there are. This lets
                            // us stop parsing the function's arguments if there
                            // are more actual arguments than expected.
                            Index = Token.Parameters.ParameterCount - 1;
                        }
                    }
                }
                else
                {
                    MaxParamCount = Func.Parameters.Count;
                }
            }

            //
            // Keep track of required arguments count. This lets us
            // stop parsing the function's arguments if there are more
            // arguments than parameters.
            RequiredArgCount = MaxParamCount;

            // Arguments are checked from last to first. A missing or empty required argument stops
            // the loop, and the count check below reports FewParams.
            while (Index >= 0)
            {
                if (ParameterList[0].Repeats == true)
                {
                    // It's an unlimited number of additional parameters of a specific
                    // data type.
                    ModelParam = ParameterList[0];
                }
                else
                {
                    ModelParam = ParameterList[Index];
                }

                if (ModelParam.Optional)
                {
                    // Every optional model parameter lowers the required count. With 3 parameters
                    // of which 1 is optional, RequiredArgCount is 2.
                    --RequiredArgCount;
                }

                Param = Token.Parameters.GetParameter(Index);
                if ((Param == null) ||
                    (Param.Tokens.Count == 0))
                {
                    if (ModelParam.Optional == false)
                    {
                        break;
                    }
                    --Index;
                    continue;
                }

                ++ActualArgCount;

                // Each argument is checked against its model parameter type, and the caller's
                // expected type is restored at the end.
                m_ExpectedDataType = ModelParam.Type;
                if (!(CheckSymbolsInExpression(Param, true)))
                {
                    return false;
                }
                // A mismatch is only flagged when both types are defined. The error position
                // covers the function name, not the argument.
                if ((m_Error == ExprnError.NoError) &&
                    (ModelParam.Type != ExprnBldrDataType.Undefined) &&
                    (Param.DataType != ExprnBldrDataType.Undefined) &&
                    (ModelParam.Type != Param.DataType))
                {
                    m_Error = ExprnError.DataType;
                    SetErrorPosition(Token);
                    return false;
                }
                --Index;
            }

            // For a function with no parameters, MaxParamCount stays 0, so any argument gives
            // ManyParams.
            if (Token.Parameters.ParameterCount > MaxParamCount)
            {
                m_Error = ExprnError.ManyParams;
                SetErrorPosition(Token);
                return false;
            }

            // Repeating functions have no upper limit but need at least one argument.
            if (RequiredArgCount != int.MaxValue)
            {
                if (ActualArgCount < RequiredArgCount)
                {
                    m_Error = ExprnError.FewParams;
                    SetErrorPosition(Token);
                    return false;
                }
            }
            else
            {
                if (ActualArgCount == 0)
                {
                    m_Error = ExprnError.FewParams;
                    SetErrorPosition(Token);
                    return false;
                }
            }

            m_ExpectedDataType = SaveDataType;

            return true;
        }

        /// <summary>
        /// This method sets the error start/stop positions for the error
        /// string.
        /// </summary>
        /// <param name="Token"></param>
        private void SetErrorPosition(TokenClass Token)
        {
            m_ErrorStart = Token.StartPos;
            m_ErrorStop = Token.StopPos;
        }

        /// <summary>
        /// This method checks to see if a negative or positive sign should
        /// be an error or not based on the type of first token in the
        /// expression.
        /// </summary>
        /// <param name="Token">Current token being checked.</param>
        /// <param name="FirstToken">Boolean indicating if this is the first
        /// token in the expression - true if it is the first token.</param>
        /// <returns></returns>
        private bool CheckFirstToken(TokenClass Token, bool FirstToken)
        {
            // This is used for binary operators, which need an operand on their left.
            if (FirstToken)
            {
                // First token can't be binary operator.
                m_Error = ExprnError.IllegalOper;
                SetErrorPosition(Token);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Once we've found the desired data type of an expression based on the
        /// first token, we need to see if the subsequent tokens are okay to use
        /// within the same expression. This method checks for compatible data
        /// types.
        /// </summary>
        /// <param name="SymbolDataType">New data type encountered within the expression.</param>
        /// <returns>True if the data type okay, otherwise false.</returns>
        private bool CheckDataType(ExprnBldrDataType SymbolDataType)
        {
            // The first defined type becomes the expected one; Undefined on either side always
            // matches. This method sets m_Error but not the error position, which callers set.
            if (m_ExpectedDataType == ExprnBldrDataType.Undefined)
            {
                m_ExpectedDataType = SymbolDataType;
            }
            else if ((m_ExpectedDataType != ExprnBldrDataType.Undefined) &&
                (SymbolDataType != ExprnBldrDataType.Undefined) &&
                (m_ExpectedDataType != SymbolDataType))
            {
                m_Error = ExprnError.DataType;
                return false;
            }
            return true;
        }

        /// <summary>
        /// This duplicate does not recognize "**" or the FORTRAN operators, and nothing in this
        /// class calls it.
        /// </summary>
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
                if (Token == "<>" || Token == "==" || Token == "<=" || Token == ">=" || 
                    Token == "&&" || Token == "||")
                {
                    return TokenTypes.Operator;
                }
            }

            if ((Token.Length > 1) && (Token[0] == '\x22') && (Token[Token.Length - 1] == '\x22'))
            {
                return TokenTypes.String;
            }

            bool IsNumeric = true;

            // Any string of digits and dots, such as "1.2.3" or ".", counts as a number.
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
            // we know for sure what they are in the evaluation
            // part of the tokenization process.
            return TokenTypes.Variable;
        }
        #endregion

        #region Private Members
        private List<TokenItem> m_TokenList;
        private ExpressionStorage m_Expressions;
        private ExpressionSymbols m_ExprnSymbols;
        private ExprnBldrDataType m_ExpectedDataType;
        private ExprnError m_Error;
        private int m_ErrorStart;
        private int m_ErrorStop;
		private TokenTypes m_LastTokenType;
        private int m_Level;
        #endregion
    }
}
