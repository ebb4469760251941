using System;

namespace ELDENIA.Arena.UI.Visualization
{
	/// <summary>
	/// The distance ratio of a split container before and after a splitter move.
	/// </summary>
	public class DistanceRatioEventArgs : EventArgs
	{
		private readonly double m_oldRatio;
		private readonly double m_currentRatio;

		public DistanceRatioEventArgs(double oldRatio, double currentRatio)
		{
			m_oldRatio = oldRatio;
			m_currentRatio = currentRatio;
		}

		public double OldRatio
		{
			get { return m_oldRatio; }
		}

		public double CurrentRatio
		{
			get { return m_currentRatio; }
		}
	}
}
