/*
 * Stores a token's text with its start and stop positions, all set once in the constructor and
 * exposed read-only.
 */
using ELDENIA.ADK.UI;

namespace ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib
{
	/// <summary>
	/// A class to hold data about a token.
	/// </summary>
	public class TokenItem
	{
		/// <summary>
		/// Positions are stored exactly as passed; no range checks are made.
		/// </summary>
		public TokenItem(string TokenStr, int Start, int Stop)
		{
			m_Token = TokenStr;
			m_StartPos = Start;
			m_StopPos = Stop;
		}

		public string Token
		{
			get
			{
				return m_Token;
			}
		}

		public int StartPos
		{
			get
			{
				return m_StartPos;
			}
		}
		public int StopPos
		{
			get
			{
				return m_StopPos;
			}
		}

		private string m_Token;
		private int m_StartPos;
		private int m_StopPos;		
	}


}
