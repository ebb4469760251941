using System;
using System.Drawing;
using System.Windows.Forms;


namespace ELDENIA.Arena.UI.Visualization
{
	/// <summary>
	/// Custom implementation of <see cref="SplitContainer" />
	/// overriding default behavior to keep a distance ratio on
	/// parent resizing events.
	/// </summary>
	public class LayoutSplitContainer : SplitContainer
	{
		/// <summary>
		/// Local flag that suppresses normal event behavior during a resize event.
		/// </summary>
		private bool m_resizeCalled;

		/// <summary>
		/// Flag that marks the splitter with a highlight color
		/// </summary>
		private bool m_highlightSplitter;

		/// <summary>
		/// This field holds the distance ratio for this split container
		/// </summary>
		protected double m_distanceRatio = 0;

		/// <summary>
		/// Flag that determines wether to suppress normal event handling
		/// </summary>
		private bool m_quietMode = false;

		/// <summary>
		/// Delegate implementation for notifications on changed distance ratios
		/// </summary>
		public event DistanceRatioEventHandler DistanceRatioChanged;

		public LayoutSplitContainer()
		{
			SplitterMoved += new SplitterEventHandler(LayoutSplitContainer_SplitterMoved);
		}

		/// <summary>
		/// Gets or sets the distance ratio between the start panel and the entire container.
		/// This value is calulated as follows:
		/// (the entire control size) / (the start panel size)
		/// </summary>
		public double DistanceRatio
		{
			get
			{
				int ctrlSize = Orientation == Orientation.Horizontal ? Height : Width;
				int panelSize = Orientation == Orientation.Horizontal ? Panel1.Height : Panel1.Width;

				// When Panel1 has a size of zero the division yields infinity or NaN; the positive
				// check keeps infinity, and NaN leaves the previous ratio in place.
				if (((double)ctrlSize/panelSize) > 0)
					m_distanceRatio = (double)ctrlSize / panelSize;

				return m_distanceRatio;
			}
			set
			{
				// Quiet mode keeps splitter moves triggered by setting the ratio in code from
				// being reported back as user changes.
				m_quietMode = true;
				try
				{
					// The distance is the container size divided by the ratio, rounded down and
					// never less than Panel1MinSize, e.g. 400 / 4.0 gives 100.
					SplitterDistance = Math.Max((int)Math.Floor((Orientation == Orientation.Horizontal ? Height : Width) / value), Panel1MinSize);
				}
				finally
				{
					m_quietMode = false;
				}
			}
		}

		/// <summary>
		/// Event handler for the Splitter moved event. In addition to our DistanceRatioChanged event it behaves like the standard SplitContainer Implementation.
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		private void LayoutSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
		{
			double oldRatio = m_distanceRatio;
			// During layout or dock changes the stored ratio is not recalculated, so a resize does
			// not count as a ratio change.
			if (!m_resizeCalled)
			{
				_ = DistanceRatio;
			}
			if (oldRatio != m_distanceRatio)
				OnDistanceRatioChanged(new DistanceRatioEventArgs(oldRatio, m_distanceRatio));
		}

		/// <summary>
		/// Triggers the DistanceRatioChanged event.
		/// </summary>
		/// <param name="args">
		/// Event arguments already containing the old and new distance ratios
		/// </param>
		protected virtual void OnDistanceRatioChanged(DistanceRatioEventArgs args)
		{
			// The parent LayoutPanel is notified before other subscribers, and only when the
			// change is not caused by code.
			if (!m_quietMode)
			{
				//notify the parent layout panel of the changed distance ratio
				if (Parent is LayoutPanel)
				{
					((LayoutPanel)Parent).ActionChangeDistanceRatio(args.OldRatio, args.CurrentRatio);
				}

				if (DistanceRatioChanged != null)
				{
					DistanceRatioChanged(this, args);
				}
			}
		}

		/// <summary>
		/// Sets the resize flag and calls the base implementation of onlayout
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLayout(LayoutEventArgs e)
		{
			// The flag stays set only for the base layout pass; finally clears it even if layout
			// throws.
			m_resizeCalled = true;
			try
			{
				base.OnLayout (e);
			}
			finally
			{
				m_resizeCalled = false;
			}
		}

		/// <summary>
		/// Sets the resize flag and calls the base implementation of OnDockChanged
		/// </summary>
		/// <param name="e"></param>
		protected override void OnDockChanged(EventArgs e)
		{
			m_resizeCalled = true;
			try
			{
				base.OnDockChanged (e);
			}
			finally
			{
				m_resizeCalled = false;
			}
		}

		/// <summary>
		/// Toggles the highlight splitter flag if neccesary
		/// </summary>
		/// <param name="highlight">
		/// New highlight state
		/// </param>
		protected void ToggleHighlightSplitter(bool highlight)
		{
			bool oldHighlight = m_highlightSplitter;

			if (highlight)
			{
				//highlight splitter rectangle
				m_highlightSplitter = true;
				// The control is redrawn only when the highlight state actually changes, so moving
				// over the splitter does not repaint on every mouse move.
				if (!oldHighlight)
					this.Invalidate();
			}
			else
			{
				m_highlightSplitter = false;
				if (oldHighlight)
					this.Invalidate();
			}

		}

		/// <summary>
		/// if the mouse is moving, increase or decrease the highlight rectangle
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);
			this.ToggleHighlightSplitter(this.SplitterRectangle.Contains(e.Location));
			
		}

		/// <summary>
		/// if the mouse has left the control, reset the highlight
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			this.ToggleHighlightSplitter(false);
		}

		/// <summary>
		/// Increase the rectangle if the mouse is over the splitter
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			//decrease painting time and only paint the splitter rectangle
			if (m_highlightSplitter && !IsSplitterFixed)
			{
				// This is a semi-transparent blue fill with alpha 80 of 255.
				using (SolidBrush b = new SolidBrush(Color.FromArgb(80,0,65,255)))
				{
					e.Graphics.FillRectangle(
						b,
						SplitterRectangle);
				}
			}
			else
			{
				using (SolidBrush b = new SolidBrush(Color.FromKnownColor(KnownColor.Control)))
				{
					e.Graphics.FillRectangle(
						b,
						SplitterRectangle);
				}
			}

			base.OnPaint (e);
		}

	}
}
