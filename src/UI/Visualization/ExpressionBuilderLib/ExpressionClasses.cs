using System;
using System.Collections.Generic;

namespace ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib
{
    /// <summary>
    /// This class represents a single token within an Expression object.
    /// </summary>
    public class TokenClass
    {
        #region Public Methods
        /// <summary>
        /// Class constructor.
        /// </summary>
        public TokenClass()
        {
            // A new token is Undefined, and CheckToken rejects an Undefined token as a syntax
            // error until a type is assigned.
            m_TokenType = TokenTypes.Undefined;
            m_StartPos = 0;
            m_StopPos = 0;
            m_TokenString = string.Empty;
            m_TokenExprn = null;
            m_TokenParam = null;
        }
        #endregion
        
        #region Public Properties
        /// <summary>
        /// Type of token.
        /// </summary>
        public TokenTypes TokenType
        {
            get { return m_TokenType; }
            set { m_TokenType = value; }
        }

        /// <summary>
        /// The token string.
        /// </summary>
        public string Token
        {
            get { return m_TokenString; }
            set { m_TokenString = value; }
        }

        /// <summary>
        /// The expression's beginning character position.
        /// </summary>
        public int StartPos
        {
            get { return m_StartPos; }
            set { m_StartPos = value; }
        }

        /// <summary>
        /// The expression's ending character position.
        /// </summary>
        public int StopPos
        {
            get { return m_StopPos; }
            set { m_StopPos = value; }
        }

        /// <summary>
        /// Access to the argument/parameter list in the token - if
        /// the token doesn't have a parameter list the return
        /// value could be null.
        /// </summary>
        public ParameterClass Parameters
        {
            get { return m_TokenParam; }
        }

        /// <summary>
        /// Access to an expression within the token. If the token
        /// doesn't have an expression, the return value may be null.
        /// </summary>
        public ExpressionClass Expression
        {
            get { return m_TokenExprn; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This method creates a new expression within the token. It
        /// sets the token type as well.
        /// </summary>
        /// <returns>New Expression class.</returns>
        public ExpressionClass NewExpression()
        {
            // Making an expression also changes the token type to Expression. Any previous
            // sub-expression is replaced.
            m_TokenExprn = new ExpressionClass();
            m_TokenType = TokenTypes.Expression;
            return m_TokenExprn;
        }

        /// <summary>
        /// This method adds a new ParameterClass object to the token,
        /// overwriting the existing one.
        /// </summary>
        /// <returns>New ParameterClass instance.</returns>
        public ParameterClass NewParameter()
        {
            m_TokenParam = new ParameterClass();
            return m_TokenParam;
        }
        #endregion

        #region Private Members
        private TokenTypes m_TokenType;
        private int m_StartPos;
        private int m_StopPos;
        private string m_TokenString;
        private ExpressionClass m_TokenExprn;
        private ParameterClass m_TokenParam;
        #endregion
    }

    /// <summary>
    /// This class represents the tokenized equivalent of the
    /// expression string stored within an ExpressionStorage
    /// object.
    /// </summary>
    public class ExpressionClass
    {
        #region Public Methods
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ExpressionClass()
        {
            // A stack is used, so enumeration and ToArray return the tokens newest first; the
            // checker walks them in reverse.
            m_Tokens = new Stack<TokenClass>();
            m_ExprnDataType = ExprnBldrDataType.Undefined;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Access to the token stack.
        /// </summary>
        public Stack<TokenClass> Tokens
        {
            get { return m_Tokens; }
            set { m_Tokens = value; }
        }

        /// <summary>
        /// Overall data type property.
        /// </summary>
        public ExprnBldrDataType DataType
        {
            get { return m_ExprnDataType; }
            set { m_ExprnDataType = value; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// This class clears the token stack.
        /// </summary>
        public void Clear()
        {
            m_Tokens.Clear();
            m_ExprnDataType = ExprnBldrDataType.Undefined;
        }

        /// <summary>
        /// This method is called to add a new token to the expression
        /// storage class.
        /// </summary>
        /// <returns>TokenClass instance added.</returns>
        public TokenClass AddToken()
        {
            TokenClass Token = new TokenClass();
            // The new token goes on top of the stack, which AddParameter relies on.
            m_Tokens.Push(Token);
            return Token;
        }

        /// <summary>
        /// This method is called to add an expression token to the
        /// token stack.
        /// </summary>
        /// <returns>ExpressionClass instance added.</returns>
        public ExpressionClass AddExpression()
        {
            return AddToken().NewExpression();
        }

        /// <summary>
        /// This method is called to add a new parameter token to the
        /// the token stack in the expression storage class.
        /// </summary>
        /// <returns>ParameterClass instance added.</returns>
        public ParameterClass AddParameter()
        {
            // The parameter list attaches to the most recently added token, which is the function
            // name when called from the parser. Peek throws on an empty stack.
            return m_Tokens.Peek().NewParameter();
        }
        #endregion

        #region Private Members
        private Stack<TokenClass> m_Tokens;
        private ExprnBldrDataType m_ExprnDataType;
        #endregion
    }

    /// <summary>
    /// This class represents the function parameter analog within
    /// the TokenClass. Due to the recursive nature of expression
    /// strings and the desire to store them in a stack-like variable
    /// (e.g., expression structures), we can't just store a list of
    /// expression types. Therefore, we use our own
    /// class that then stores a list of recursive ExpressionClass
    /// objects.
    /// </summary>
    public class ParameterClass
    {
        #region Public Methods
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ParameterClass()
        {
            m_Parameters = new List<ExpressionClass>();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Access to the number of parameters within a token.
        /// </summary>
        public int ParameterCount
        {
            get { return m_Parameters.Count; }
        }
         #endregion

        #region Public Methods
        /// <summary>
        /// This method returns the parameter at the specified
        /// index - 0-based.
        /// </summary>
        /// <param name="Number">Number of the token to return.</param>
        public ExpressionClass GetParameter(int Number)
        {
            // Indexes out of range give null rather than throwing, and CheckFunction treats null
            // as a missing argument.
            if ((Number < m_Parameters.Count) && (Number > -1))
            {
                return m_Parameters[Number];
            }

            return null;
        }

        /// <summary>
        /// This method is called to add an additional function parameter
        /// to the function.
        /// </summary>
        /// <returns></returns>
        public ExpressionClass AddParameter()
        {
            ExpressionClass Parameter = new ExpressionClass();
            // Arguments are stored in source order, so index 0 is the first argument.
            m_Parameters.Add(Parameter);

            return Parameter;
        }
        #endregion

        #region Private Members
        private List<ExpressionClass> m_Parameters;
        #endregion
    }
}
