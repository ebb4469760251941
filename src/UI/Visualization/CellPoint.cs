using System;

namespace ELDENIA.Arena.UI.Visualization
{
	/// <summary>
	/// Stores a cell location as a row and a column.
	/// </summary>
	public struct CellPoint : IEquatable<CellPoint>
	{

		/// <summary>
		/// Creates a new point with the given row and column values.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="col"></param>
		public CellPoint(int row, int col)
			: this()
		{
			// The this() initializer zeroes the hidden backing fields first; without it, assigning
			// the auto-properties here would not compile.
			this.Row = row;
			this.Column = col;
		}

		#region IEquatable<CellPoint> Members

		/// <summary>
		/// Evaluates points for equality.
		/// </summary>
		public bool Equals(CellPoint other)
		{
			// Any point at (-1, -1) equals Empty, while default(CellPoint) is (0, 0), a real cell
			// rather than Empty.
			return ((this.Column == other.Column) && (this.Row == other.Row));
		}

		/// <summary>
		/// Evaluates points for equality.
		/// </summary>
		public static bool operator ==(CellPoint left, CellPoint right)
		{
			return left.Equals(right);
		}

		/// <summary>
		/// Evaluates points for inequality.
		/// </summary>
		public static bool operator !=(CellPoint left, CellPoint right)
		{
			return !left.Equals(right);
		}

		/// <summary>
		/// Evaluates points for equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is CellPoint)
				return Equals((CellPoint)obj);

			// Null or any other type reaches ValueType.Equals, which returns false.
			return base.Equals(obj);
		}

		/// <summary>
		/// Returns a hash code for this point.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion


		/// <summary>
		/// The row located at this point.
		/// </summary>
		public int Row { get; private set; }

		/// <summary>
		/// The column located at this point.
		/// </summary>
		public int Column { get; private set; }

		/// <summary>
		/// Represents a CellPoint that is not defined or contains no values.
		/// </summary>
		public static readonly CellPoint Empty = new CellPoint(-1, -1);
	}
}
