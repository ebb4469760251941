/*
 * Immutable event data carrying an Expression, the simulation time at which it changed and the
 * value it held before the change, all set once by the constructor.
 */
using System;

namespace ELDENIA.Arena.UI.Visualization
{
	public class ExpressionEventArgs : EventArgs
	{
		private readonly Expression m_expression;
		private readonly double m_changeTime;
		private readonly object m_oldValue;

		public ExpressionEventArgs(Expression expr, double changeTime, object oldValue)
		{
			m_expression = expr;
			m_changeTime = changeTime;
			m_oldValue = oldValue;
		}

		public Expression Expression
		{
			get
			{
				return m_expression;
			}
		}

		public object OldValue
		{
			get
			{
				return m_oldValue;
			}
		}

		public double ChangeTime
		{
			get
			{
				return m_changeTime;
			}
		}
	}
}
