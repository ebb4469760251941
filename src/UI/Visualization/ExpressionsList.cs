/*
 * Holds the simulation expressions to watch, each with a display name, a last value, a tag and a
 * trimmed form used as its key. Expression computes that key lazily in GetSimanExpression and
 * clears the cached key whenever Name is set. Expressions keeps a dictionary keyed by the trimmed
 * form for lookup and a list for order and indexed access. Add, RemoveAt and Clear update both
 * together, which keeps the two in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELDENIA.Arena.SimanDataProvider;

namespace ELDENIA.Arena.UI.Visualization
{
	public class Expression
	{
		public Expression()
		{
			Name = string.Empty;
			m_value = 0d;
		}

		public Expression(string expression)
		{
			Name = expression;
			m_value = 0d;
		}

		public string Name
		{
			get { return m_expression; }
			// Dropping the cached key makes the next GetSimanExpression call recompute it from the
			// new name.
			protected set { m_expression = value; m_smExpression = null; }
		}

		public object Value
		{
			get { return m_value; }
			set { m_value = value; }
		}

		public object Tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

		public StatusExpression RuntimeExpression
		{
			get;
			set;
		}

		public string GetSimanExpression()
		{
			if (m_smExpression == null)
				m_smExpression = GetExpressionFromName(m_expression);

			return m_smExpression;
		}

		/// <summary>
		/// Trims spaces, '=' and line breaks from both ends only, so " = x + 1\r\n" becomes "x +
		/// 1". Null or empty input gives an empty string.
		/// </summary>
		public static string GetExpressionFromName(string name)
		{
			if (string.IsNullOrEmpty(name))
				return string.Empty;

			return name.Trim(new[] { ' ', '=', '\r', '\n' });
		}

		private string m_expression;
		private string m_smExpression;
		private object m_value;
		private object m_tag;
	}

	/// <summary>
	/// Maintains a list of Simulation expressions to monitor. Returns the current value
	/// for each expression.
	/// </summary>
	public class Expressions : IEnumerable<Expression>
	{
		public Expressions()
		{
			m_dictionary = new Dictionary<string, Expression>();
			m_list = new List<Expression>();
		}

		public override string ToString()
		{
			return "(Collection)";
		}

		public string[] GetSimanExpressions()
		{
			return m_dictionary.Keys.ToArray();
		}

		public Expression GetExpressionByName(string name)
		{
			return this[Expression.GetExpressionFromName(name)];
		}

		/// <summary>
		/// Expects a key that is already trimmed. Returns null when the key is absent; a null key
		/// makes the dictionary throw ArgumentNullException.
		/// </summary>
		public Expression this[string smExpression]
		{
			get
			{
				if (m_dictionary.ContainsKey(smExpression))
					return m_dictionary[smExpression];

				return null;
			}
		}

		public Expression this[int index]
		{
			get
			{
				return m_list[index];
			}
		}

		public int IndexOf(Expression item)
		{
			return m_list.IndexOf(item);
		}

		public bool ContainsName(string name)
		{
			return m_dictionary.ContainsKey(Expression.GetExpressionFromName(name));
		}

		/// <summary>
		/// Read from the dictionary; it matches the list's count because both are changed together.
		/// </summary>
		public int Count
		{
			get
			{
				return m_dictionary.Count;
			}
		}

		public void Clear()
		{
			m_dictionary.Clear();
			m_list.Clear();
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException on a duplicate key before the list is touched,
		/// so two expressions that trim to the same text cannot both be added.
		/// </summary>
		public void Add(Expression item)
		{
			m_dictionary.Add(item.GetSimanExpression(), item);
			m_list.Add(item);
		}

		/// <summary>
		/// Indices outside the list are ignored without an error.
		/// </summary>
		public void RemoveAt(int index)
		{
			if (index > -1 && index < m_list.Count)
			{
				Expression item = m_list[index];
				m_dictionary.Remove(item.GetSimanExpression());
				m_list.RemoveAt(index);
			}
		}

		public IEnumerator<Expression> GetEnumerator()
		{
			return m_list.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return m_list.GetEnumerator();
		}

		private Dictionary<string, Expression> m_dictionary;
		private List<Expression> m_list;
	}
}
