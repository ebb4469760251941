/*
 * Column event args with an extra integer; the grid passes the column's width from its last
 * mouse-down snapshot, or 0 when there is none.
 */
using System.Windows.Forms;

namespace ELDENIA.Arena.UI.Visualization
{
    public class ScoreBoardGridColumnEventArgs : DataGridViewColumnEventArgs
    {
        private readonly int m_oldValue;

        public ScoreBoardGridColumnEventArgs(DataGridViewColumnEventArgs args, int oldValue)
            : base(args.Column)
        {
            m_oldValue = oldValue;
        }


        public int OldValue
        {
            get { return m_oldValue; }
        }
    }
}
