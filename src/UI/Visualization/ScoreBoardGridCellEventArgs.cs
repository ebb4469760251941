/*
 * Cell event args that also carry a value from before the change; the grid fills it with the
 * cell's OldValue, or null when there is none.
 */
using System.Windows.Forms;

namespace ELDENIA.Arena.UI.Visualization
{
    public class ScoreBoardGridCellEventArgs : DataGridViewCellEventArgs
    {
        private readonly object m_oldValue;

        public ScoreBoardGridCellEventArgs(int columnIndex, int rowIndex, object oldValue)
            : base(columnIndex, rowIndex)
        {
            m_oldValue = oldValue;
        }

        /// <summary>
        /// Copies only the column and row indexes from the wrapped args.
        /// </summary>
        public ScoreBoardGridCellEventArgs(DataGridViewCellEventArgs args, object oldValue)
            : base(args.ColumnIndex, args.RowIndex)
        {
            m_oldValue = oldValue;
        }


        public object OldValue
        {
            get { return m_oldValue; }
        }
    }
}
