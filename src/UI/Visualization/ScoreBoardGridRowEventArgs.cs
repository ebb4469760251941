/*
 * Carries a grid row event together with an integer OldValue supplied by the raiser, keeping the
 * original event's row.
 */
using System.Windows.Forms;

namespace ELDENIA.Arena.UI.Visualization
{
	public class ScoreBoardGridRowEventArgs : DataGridViewRowEventArgs
	{
		private readonly int m_oldValue;

		public ScoreBoardGridRowEventArgs(DataGridViewRowEventArgs args, int oldValue)
			: base(args.Row)
		{
			m_oldValue = oldValue;
		}

		public int OldValue
		{
			get { return m_oldValue; }
		}
	}
}
