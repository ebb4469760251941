using System;

namespace ELDENIA.Arena.UI.Visualization
{
	/// <summary>
	/// Class used to mark a collection property as property with expression.
	/// Use this class to wrap an expression that has got more than one
	/// values in the bag.
	/// </summary>
	public class ExpressionIndex : Attribute
	{
		/// <summary>
		/// Field storing the index of the expression (to de-conflict multiple attributes with names which contain this expression string = collection index)
		/// </summary>
		private readonly int m_index;

		/// <summary>
		/// Creates a new instance. Index is a auto-incremented index of the occurence in the bag.
		/// </summary>
		/// <param name="index">Index the property occurs in the source file (collection index)</param>
		public ExpressionIndex(int index)
		{
			// The index tells apart several entries in one property bag that carry the same
			// expression name.
			m_index = index;
		}

		/// <summary>
		/// Gets the index of the expression (collection index)
		/// </summary>
		public int Index
		{
			get
			{
				return m_index;
			}
		}
	}
}
