/*
 * Keeps a tree of nested panels and edits it through drag-and-drop and undoable actions. Each
 * panel holds one LayoutControl, a split container of two child panels, or a table of cell panels.
 * Every panel made through GetLayoutPanel points at the root, which owns the shared lock flag and
 * the layout-changed, control-instance and context-changed events, so subscribing on any panel
 * reaches the root. StoreLayout writes the tree recursively into IPanel, IContainer and IControl
 * data, and LoadLayout rebuilds it, asking the GetControlInstance handlers for control instances.
 * Each Action method records a do and undo delegate pair with the form's ActionHistory and finds
 * panels by a comma-separated path of 1-based child positions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;

using ELDENIA.ADK.UI;
using ELDENIA.Arena3D.Design;
using System.Linq;
using ELDENIA.Arena3D.Design.Layout;

namespace ELDENIA.Arena.UI.Visualization
{
	/// <summary>
	/// The container that manages the layout of the LayoutControl.
	/// </summary>
	public class LayoutPanel : SelectControl, IActionHistoryContext, IDataSourceControl, IDataTargetControl, IDataTargetItem
	{
		string m_id;

		#region Singleton Props
		/// <summary>
		/// Backing store for LayoutChanged; the public accessors forward to RootPanel, so only the
		/// root's copy is ever subscribed to or raised.
		/// </summary>
		event Action<LayoutPanel, LayoutChangeType> m_rootLayoutChanged;
		/// <summary>
		/// Set while placing defaults or loading stored layout; OnLayoutChanged checks only the
		/// root's copy, while IsLoadingLayout reports this panel's own.
		/// </summary>
		bool m_suspendLayoutChangedEvent;
		/// <summary>
		/// Read and written only on the root, through the Locked property.
		/// </summary>
		bool m_locked;
		/// <summary>
		/// Starts as this panel; GetLayoutPanel overwrites it on each child, so the whole tree
		/// shares one root.
		/// </summary>
		LayoutPanel m_rootPanel;
		#endregion

		/// <summary>
		/// Copied onto every LayoutControl in the tree whenever CanBeSelected changes.
		/// </summary>
		bool m_canBeSelected = true;



		public LayoutPanel()
		{
			// Painting in WM_PAINT with optimized double buffering reduces flicker while nested
			// panels redraw.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			m_rootPanel = this;
			InitLayoutPanel();
		}

		public string ID
		{
			get
			{
				return m_id;
			}

			set
			{
				m_id = value;
			}
		}

		/// <summary>
		/// Docks the panel to fill and runs the designer setup, then restores the client size
		/// measured beforehand, so the fixed 349 by 283 Size set in InitializeComponent does not
		/// stick. CleanupPanel and MovePanel rerun it to reset a panel.
		/// </summary>
		private void InitLayoutPanel()
		{
			// store the current composition to restore after InitComponent
			this.SuspendLayout();
			Size size = this.ClientSize;
			// set the new coordinator
			this.Dock = DockStyle.Fill;
			this.ResumeLayout();

			// cannot suspend layout as some things, specifically the TreeView, do not layout when designed
			InitializeComponent(); // <--- this forces InitComponent!!
			this.SuspendLayout();
			// restore the old composition
			this.ClientSize = size;
			this.ResumeLayout();
		}

		/// <summary>
		/// This guy sas when we replace the single control in a panel with a container split we
		/// have to move the control to one of the panels in the container split.  We need to reuse
		/// the same control instance so that things like select stuff work.
		/// </summary>
		private void MovePanelControls(LayoutPanel to)
		{
			// Both panels suspend layout so the control is detached and re-added without
			// intermediate layouts; they resume in reverse order.
			this.SuspendLayout();
			to.SuspendLayout();

			// we can only have at most one control in this panel
			if (Controls.Count > 0)
			{
				// now lets move out of this panel to the target panel since oure here...
				Control c = Controls[0];
				// Skips the move when this panel's control is the split container that holds the
				// target, since that would put a container inside its own child panel.
				if (c != to.Parent.Parent)
				{
					Controls.Clear(); // don't want to dispose it
					to.AddPanelControl(c);
				}
			}
			to.ResumeLayout();
			this.ResumeLayout();
		}

		/// <summary>
		/// Replaces whatever this panel holds with c. The previous control is disposed, not moved,
		/// so a caller that wants to keep it must detach it first, as MovePanelControls does. A
		/// selected LayoutControl passes its Selected state on to the LayoutControl the panel now
		/// hosts.
		/// </summary>
		private void AddPanelControl(Control c)
		{
			bool wasSelected = false;
			if (Controls.Count > 0)
			{
				Control oldControl = Controls[0];
				if (oldControl is LayoutControl)
				{
					wasSelected = ((LayoutControl)oldControl).Selected;
				}

				oldControl.Dispose();
				Controls.Clear();
			}
			c.Dock = DockStyle.Fill;
			Controls.Add(c);
			// A hosted control gets a 2-pixel border; split and table containers set this panel's
			// Padding back to 0.
			Padding = new Padding(2);

			if (wasSelected)
			{
                Control.Selected = wasSelected;
			}
		}

		/// <summary>
		/// Every child panel is created here so that it shares this tree's root, and with it the
		/// lock flag and the event handlers.
		/// </summary>
		private LayoutPanel GetLayoutPanel()
		{
			LayoutPanel panel = CreatePanel();
			panel.RootPanel = RootPanel;
			return panel;
		}

		/// <summary>
		/// Override point for derived panels; GetLayoutPanel calls it for every child.
		/// </summary>
		protected virtual LayoutPanel CreatePanel()
		{
			return new LayoutPanel();
		}

		/// <summary>
		/// Gets or sets a value indicating whether the layout panel is locked such that the splitters cannot be moved
		/// and controls cannot be deleted or added.
		/// </summary>
		public bool Locked
		{
			get
			{
				return RootPanel.m_locked;
			}

			set
			{
				// Only a real change reaches OnLockedChanged, so setting the same value twice does
				// no work.
				if (value != RootPanel.m_locked)
				{
					RootPanel.m_locked = value;
					RootPanel.OnLockedChanged();
				}
			}
		}

		/// <summary>
		/// Invoked when the Locked state changes.
		/// </summary>
		protected virtual void OnLockedChanged()
		{
			// Fixed splitters can no longer be dragged; each control then refreshes its own state
			// from the new Locked value.
			foreach (SplitContainer sc in RootPanel.AllContainers)
			{
				sc.IsSplitterFixed = Locked;
			}

			foreach (LayoutControl ctrl in RootPanel.AllControls)
			{
				ctrl.UpdateState();
			}
		}

		/// <summary>
		/// Placeholder type for empty slots; GetNewControl recognises an empty slot by the
		/// LabelControl type.
		/// </summary>
		protected virtual LayoutControl CreateEmptyControl()
		{
			return new LabelControl();
		}

		protected LayoutControl GetEmptyControl()
		{
			// Marks the placeholder through ILayoutControl.IsEmpty so it can be told apart from a
			// control placed on purpose.
			LayoutControl ctrl = CreateEmptyControl();
			((ILayoutControl)ctrl).IsEmpty = true;
			return ctrl;
		}

		/// <summary>
		/// This sucker actually inserts the container into layout framework.
		/// </summary>
		public void AddNewSplitContainer(Orientation orientation)
		{
			// The public split uses the default ratio, keeps the existing content in the first
			// child and places a default control in the second.
			AddNewSplitContainer(orientation, -1, true, true);
		}

		private SplitContainer AddNewSplitContainer(Orientation orientation, double distanceRatio)
		{
			// Used while loading: no default control is placed, because LoadLayout fills both
			// child panels right afterwards.
			return AddNewSplitContainer(orientation, distanceRatio, true, false);
		}

		/// <summary>
		/// Replaces this panel's content with a LayoutSplitContainer of two new child panels. The
		/// old content moves into panel1, which goes into Panel1 when usePanel1 is true and into
		/// Panel2 otherwise.
		/// </summary>
		private SplitContainer AddNewSplitContainer(Orientation orientation, double distanceRatio, bool usePanel1, bool initDefault)
		{
			this.SuspendLayout();
			LayoutSplitContainer sc = new LayoutSplitContainer();
			sc.Orientation = orientation;
			sc.Dock = DockStyle.Fill;

			LayoutPanel panel1 = GetLayoutPanel();
			LayoutPanel panel2 = GetLayoutPanel();
			if (initDefault)
			{
				panel2.PlaceDefaultControl();
			}

			if (usePanel1)
			{
				sc.Panel1.Controls.Add(panel1);
				sc.Panel2.Controls.Add(panel2);
			}
			else
			{
				sc.Panel1.Controls.Add(panel2);
				sc.Panel2.Controls.Add(panel1);
			}

			// MovePanelControls runs before the container is added, so Controls[0] is still the
			// old content and it moves into panel1 rather than being disposed.
			this.Padding = new System.Windows.Forms.Padding(0);
			MovePanelControls(panel1);
			this.Controls.Add(sc);

			this.ResumeLayout();

			// Any negative ratio, such as the -1 from the public overload, takes the default
			// branch.
			if (distanceRatio >= 0)
			{
				sc.DistanceRatio = distanceRatio;
			}
			else
			{
				sc.DistanceRatio = 2; // 50% mark
			}

			OnLayoutChanged(LayoutChangeType.Add);

			return sc;
		}

		/// <summary>
		/// Builds a fixed rows by cols table of new child panels, moves this panel's content into
		/// the first panel added at useCell, and fills the remaining cells with placeholders when
		/// initDefault is set.
		/// </summary>
		private TableLayoutPanel AddNewTableContainer(int rows, int cols, Point useCell, bool initDefault)
		{
			this.SuspendLayout();

			TableLayoutPanel tlp = new TableLayoutPanel();
			tlp.RowCount = rows;
			for (int row = 0; row < rows; row++)
			{
				// Integer division: 2 rows give 50 each and 3 rows give 33 each.
				tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 100 / rows));
			}

			tlp.ColumnCount = cols;
			for (int col = 0; col < cols; col++)
			{
				tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100 / cols));
			}

			// FixedSize makes the table refuse controls beyond rows times cols instead of growing.
			tlp.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
			tlp.Dock = DockStyle.Fill;

			LayoutPanel panel0 = GetLayoutPanel();
			tlp.Controls.Add(panel0, useCell.X, useCell.Y);

			for (int row = 0; row < rows; row++)
			{
				for (int col = 0; col < cols; col++)
				{
					if (row != useCell.X || col != useCell.Y)
					{
						LayoutPanel panel = GetLayoutPanel();
						if (initDefault)
						{
							panel.PlaceDefaultControl();
						}
						tlp.Controls.Add(panel, col, row);
					}
				}
			}

			this.Padding = new System.Windows.Forms.Padding(0);
			MovePanelControls(panel0);
			this.Controls.Add(tlp);

			this.ResumeLayout();

			OnLayoutChanged(LayoutChangeType.Add);

			return tlp;
		}


		/// <summary>
		/// Sets the ratio directly and raises Update, with no history entry; it throws when this
		/// panel holds no split container, because GetContainer then returns null.
		/// </summary>
		public void ChangeDistanceRatio(double ratio)
		{
			GetContainer().DistanceRatio = ratio;
			OnLayoutChanged(LayoutChangeType.Update);
		}

		/// <summary>
		/// This would be called from a root containter.  We blow away the layout and reformat
		/// to a default empty container... that is after cleaning up this (non-root) panel.
		/// </summary>
		public void CleanupPanel()
		{
			// Unhooks and disposes every LayoutControl below this panel, reruns InitLayoutPanel,
			// then places a placeholder, and AddPanelControl disposes any container still held.
			RemoveControl();
			InitLayoutPanel();
			PlaceDefaultControl();
			OnLayoutChanged(LayoutChangeType.Remove);
		}

		/// <summary>
		/// Moves this panel's content into toPanel, which disposes what toPanel held, then resets
		/// this panel to a placeholder; one Remove notification and one Add notification follow.
		/// </summary>
		public void MovePanel(LayoutPanel toPanel)
		{
			MovePanelControls(toPanel);
			InitLayoutPanel();
			PlaceDefaultControl();
			OnLayoutChanged(LayoutChangeType.Remove);
			toPanel.OnLayoutChanged(LayoutChangeType.Add);
		}

		public void RemovePanel()
		{
			// The root has no ParentPanel, so removing it does nothing here; ActionRemove cleans
			// the root up instead.
			LayoutPanel panel = ParentPanel;
			if (panel != null)
			{
				panel.RemovePanel(this);
			}
		}

		/// <summary>
		/// Unsubscribes each control from the root's handlers before disposing it, so disposed
		/// controls stop reporting into the tree.
		/// </summary>
		private void RemoveControl()
		{
			foreach (LayoutControl ctrl in AllControls)
			{
				ctrl.SelectedChanged -= RootPanel.LayoutControl_SelectedChanged;
				if (ctrl.Properties != null)
				{
					ctrl.Properties.LayoutControlPropertyChanged -= RootPanel.LayoutControlProperties_PropertyChanged;
				}

				ctrl.Dispose();
			}
		}

		/// <summary>
		/// Collapses this panel's split: the content of the child being kept moves up into this
		/// panel and the removed child's controls are disposed. The move goes through
		/// AddPanelControl, which disposes the split container this panel held. Without a split
		/// container it only raises Remove.
		/// </summary>
		private void RemovePanel(LayoutPanel panel)
		{
			this.SuspendLayout();
			SplitContainer sc = GetContainer();
			if (sc != null)
			{
				LayoutPanel lp1 = GetPanel1(sc);
				LayoutPanel lp2 = GetPanel2(sc);
				if (lp1 == panel)
				{
					lp2.MovePanelControls(this);
					lp1.RemoveControl();
					sc.Dispose();
				}
				else
				{
					// no need to check since it MUST be the other way around
					lp1.MovePanelControls(this);
					lp2.RemoveControl();
					sc.Dispose();
				}
			}
			this.ResumeLayout();

			OnLayoutChanged(LayoutChangeType.Remove);
		}

		protected List<SplitContainer> AllContainers
		{
			get
			{
				// Builds a fresh list on each call, in depth-first order: a container comes before
				// those in its Panel1, then those in its Panel2.
				List<SplitContainer> list = new List<SplitContainer>();
				GetContainers(list);
				return list;
			}
		}

		private void GetContainers(List<SplitContainer> containers)
		{
			SplitContainer sc = GetContainer();
			if (sc != null)
			{
				containers.Add(sc);
				LayoutPanel panel = GetPanel1(sc);
				if (!panel.IsEmptyPanel)
				{
					panel.GetContainers(containers);
				}
				panel = GetPanel2(sc);
				if (!panel.IsEmptyPanel)
				{
					panel.GetContainers(containers);
				}
			}
		}
		/// <summary>
		/// A split child sits under SplitterPanel, then SplitContainer, then the owning
		/// LayoutPanel; a table cell sits under TableLayoutPanel, then the owning LayoutPanel. Any
		/// other parent, a form included, gives null.
		/// </summary>
		public LayoutPanel ParentPanel
		{
			get
			{
				if (Parent != null)
				{
					if (Parent is SplitterPanel)
					{
						if (Parent.Parent != null && Parent.Parent is SplitContainer)
						{
							return Parent.Parent.Parent as LayoutPanel;
						}
					}
					else if (Parent is TableLayoutPanel)
					{
						return Parent.Parent as LayoutPanel;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// True for any panel not created through GetLayoutPanel, since only there is RootPanel
		/// reassigned.
		/// </summary>
		public bool IsRootPanel
		{
			get
			{
				return RootPanel == this;
			}
		}

		/// <summary>
		/// This is inherited from.
		/// </summary>
		public LayoutPanel RootPanel
		{
			get
			{
				return m_rootPanel;
			}

			private set
			{
				m_rootPanel = value;
			}
		}

		/// <summary>
		/// Returns the one (and only) control in this layout optionally hosted in
		/// a SplitContainer.
		/// </summary>
		public LayoutControl Control
		{
			// The first LayoutControl among this panel's direct children, or null when the panel
			// holds a container instead.
			get
			{
				return GetControl<LayoutControl>();
			}
		}

		private void GetControls(List<LayoutControl> list)
		{
			// NOTE: if we have a container then we have to traverse its panels... if we have
			// a control, then its just the one we have to return...
			SplitContainer sc = GetContainer();
			if (sc != null)
			{
				// Empty child panels are skipped, so the list holds only placed controls, in
				// depth-first order with Panel1 before Panel2.
				LayoutPanel panel = GetPanel1(sc);
				if (!panel.IsEmptyPanel)
				{
					panel.GetControls(list);
				}
				panel = GetPanel2(sc);
				if (!panel.IsEmptyPanel)
				{
					panel.GetControls(list);
				}
			}
			else
			{
				LayoutControl ctrl = Control;
				if (ctrl != null)
				{
					list.Add(ctrl);
				}
			}
		}
		public List<LayoutControl> AllControls
		{
			get
			{
				List<LayoutControl> ctrls = new List<LayoutControl>();
				GetControls(ctrls);
				return ctrls;
			}
		}

		public bool CanBeSelected
		{
			get
			{
				return m_canBeSelected;
			}

			set
			{
				// all LayoutControls in the tree shoudl have the same value...us included
				if (value != m_canBeSelected)
				{
					m_canBeSelected = value;
					foreach (LayoutControl ctrl in AllControls)
					{
						ctrl.CanBeSelected = m_canBeSelected;
					}
				}
			}
		}

		/// <summary>
		/// The getter returns the first selected control in depth-first order, or null. The setter
		/// selects value only if it belongs to this tree; null deselects the current control, and
		/// any other value is ignored.
		/// </summary>
		public LayoutControl SelectedControl
		{
			get
			{
				foreach (LayoutControl ctrl in AllControls)
				{
					if (ctrl.Selected)
					{
						return ctrl;
					}
				}

				return null;
			}
			set
			{
				if (value != null)
				{
					foreach (LayoutControl ctrl in AllControls)
					{
						if (ctrl == value)
						{
							ctrl.Selected = true;
							break;
						}
					}
				}
				else if (SelectedControl != null)
				{
					SelectedControl.Selected = false;
				}
			}
		}

		/// <summary>
		/// Subscribing on any panel lands on the root's event, so one handler sees changes from the
		/// whole tree, with the changed panel as sender.
		/// </summary>
		public event Action<LayoutPanel, LayoutChangeType> LayoutChanged
		{
			add
			{
				RootPanel.m_rootLayoutChanged += value;
			}

			remove
			{
				RootPanel.m_rootLayoutChanged -= value;
			}
		}

		event GetControlInstanceEventHandler m_GetControlInstance;
		/// <summary>
		/// Handlers turn a LayoutControlType into a control instance; OnGetControlInstance consults
		/// only the root's field.
		/// </summary>
		public event GetControlInstanceEventHandler GetControlInstance
		{
			add
			{
				RootPanel.m_GetControlInstance += value;
			}

			remove
			{
				RootPanel.m_GetControlInstance -= value;
			}
		}
		/// <summary>
		/// Places ctrl here, optionally taking over settings from propertiesTemplate. ConvertFrom
		/// runs before PlaceLayoutControlCore because placing disposes the previous control, whose
		/// Properties the template may be. Without a successful conversion the control's layout is
		/// reset; ctrl must not be null.
		/// </summary>
		public void PlaceLayoutControl(LayoutControl ctrl, LayoutControlProperties propertiesTemplate,
			bool initNew)
		{
			bool convertedProps = false;
			if (ctrl != null && ctrl.Properties != null && propertiesTemplate != null)
			{
				convertedProps = ctrl.Properties.ConvertFrom(propertiesTemplate);
			}
			this.SuspendLayout();
			PlaceLayoutControlCore(ctrl);
			if (!convertedProps)
			{
				ctrl.ResetLayout();
			}
			if (initNew)
			{
				// A converted control gets its converted settings back over the new control's
				// defaults.
				string converted = convertedProps ? ctrl.Properties.GetControlProperties() : null;
				ctrl.InitNewControl();
				if (converted != null)
				{
					ctrl.Properties.SetControlProperties(converted);
				}
			}
			this.ResumeLayout();

			OnLayoutChanged(LayoutChangeType.Add);
		}
		/// <summary>
		/// Hooks the control to the root's handlers rather than this panel's, so selection and
		/// property events are handled in one place; RemoveControl unhooks the same handlers.
		/// </summary>
		private void PlaceLayoutControlCore(LayoutControl ctrl)
		{
			AddPanelControl(ctrl);
			ctrl.SelectedChanged += RootPanel.LayoutControl_SelectedChanged;
			if (ctrl.Properties != null)
			{
				ctrl.Properties.LayoutControlPropertyChanged += RootPanel.LayoutControlProperties_PropertyChanged;
			}
		}
		/// <summary>
		/// Places a fresh placeholder while this panel's loading flag is set, and clears the flag
		/// in finally even if placement throws.
		/// </summary>
		private void PlaceDefaultControl()
		{
			m_suspendLayoutChangedEvent = true;

			try
			{
				this.SuspendLayout();
				LayoutControl ctrl = GetEmptyControl();
				PlaceLayoutControlCore(ctrl);
				this.ResumeLayout(true);
				this.Invalidate();
			}
			finally
			{
				m_suspendLayoutChangedEvent = false;
			}
		}
		/// <summary>
		/// The GetControlInstance handlers supply an instance for the stored type, with a
		/// placeholder as fallback; the stored layout is loaded into it before it is placed without
		/// a template.
		/// </summary>
		private void PlaceLayoutControl(IControl control)
		{
			m_suspendLayoutChangedEvent = true;
			try
			{
				LayoutControl ctrl = OnGetControlInstance(new LayoutControlType(control.Type));
				if (ctrl == null)
				{
					ctrl = GetEmptyControl();
				}
				ctrl.LoadLayout(control);
				PlaceLayoutControl(ctrl, null, false);
			}
			finally
			{
				m_suspendLayoutChangedEvent = false;
			}
		}
		/// <summary>
		/// The split is created without default controls, then each child panel loads its own
		/// stored panel, recursing through LoadLayout.
		/// </summary>
		private void PlaceLayoutContainer(IContainer container)
		{
			m_suspendLayoutChangedEvent = true;
			try
			{
				SplitContainer sc = AddNewSplitContainer(container.Orientation, container.DistanceRatio);
				GetPanel1(sc).LoadLayout(container.Panel1);
				GetPanel2(sc).LoadLayout(container.Panel2);
			}
			finally
			{
				m_suspendLayoutChangedEvent = false;
			}
		}

		/// <summary>
		/// When a layout's Selected state changes, the root raises its context changed event
		/// so that listeners can update to the newly selected control.
		/// </summary>
		private void LayoutControl_SelectedChanged(LayoutControl sender)
		{
			// SourceContextChanged and TargetContextChanged both subscribe to this same root
			// field.
			if (RootPanel.m_contextChanged != null)
			{
				RootPanel.m_contextChanged(RootPanel, EventArgs.Empty);
			}
		}

		/// <summary>
		/// A property change on any placed control becomes an Update notification from the panel
		/// that hosts it.
		/// </summary>
		private void LayoutControlProperties_PropertyChanged(LayoutControl sender)
		{
			if (sender != null && sender.LayoutPanel != null)
			{
				sender.LayoutPanel.OnLayoutChanged(LayoutChangeType.Update);
			}
		}
		
		/// <summary>
		/// The caller owns the returned bitmap; a client area of zero width or height makes the
		/// Bitmap constructor throw ArgumentException.
		/// </summary>
		public Bitmap GetLayoutBitmap()
		{
			Bitmap layoutBmp;
			layoutBmp = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
			DrawToBitmap(layoutBmp, this.ClientRectangle);
			return layoutBmp;
		}

        /// <summary>
        /// Returns a new PanelLayout filled by the recursive overload.
        /// </summary>
        public IPanel StoreLayout()
		{
			PanelLayout layout = new PanelLayout();
			StoreLayout(layout);
			return layout;
		}

		/// <summary>
		/// Stores the layout of this Panel into the IPanel.  This will reccurssively get all the
		/// layout data for this LayoutPanel, its children, and its children's children...
		/// </summary>
		public void StoreLayout(IPanel panel)
		{
			LayoutSplitContainer sc = GetContainer();
			// A split panel records ratio and orientation and recurses into its non-empty children
			// only; a control panel hands off to the control; a panel holding neither, or only a
			// table, writes nothing.
			if (sc != null)
			{
				IContainer container = panel.SetComponentContainer();
				container.DistanceRatio = sc.DistanceRatio;
				container.Orientation = sc.Orientation;
				LayoutPanel childPanel = GetPanel1(sc);
				if (!childPanel.IsEmptyPanel)
				{
					childPanel.StoreLayout(container.SetPanel1Panel());
				}
				childPanel = GetPanel2(sc);
				if (!childPanel.IsEmptyPanel)
				{
					childPanel.StoreLayout(container.SetPanel2Panel());
				}
			}
			else
			{
				LayoutControl ctrl = Control;
				if (ctrl != null)
				{
					IControl control = panel.SetComponentControl();
					ctrl.StoreLayout(control);
				}
			}
		}

		/// <summary>
		/// ActionChangeDistanceRatio checks this flag, so ratio changes made while loading are not
		/// recorded as history.
		/// </summary>
		public bool IsLoadingLayout
		{
			get
			{
				return m_suspendLayoutChangedEvent;
			}
		}

		/// <summary>
		/// Null data or a null component gives a placeholder; a container recurses through
		/// PlaceLayoutContainer; any other component is cast to IControl, and a type that is
		/// neither throws InvalidCastException.
		/// </summary>
		public void LoadLayout(IPanel panel)
		{
			if (panel != null && panel.Component != null)
			{
				if (panel.Component is IContainer)
				{
					PlaceLayoutContainer((IContainer)panel.Component);
				}
				else
				{
					PlaceLayoutControl((IControl)panel.Component);
				}
			}
			else
			{
				PlaceDefaultControl();
			}
		}

		/// <summary>
		/// Searches only this panel's direct Controls and returns the first child of type T, or
		/// null.
		/// </summary>
		protected T GetControl<T>() where T : Control
		{
			foreach (Control ctrl in Controls)
			{
				if (ctrl is T)
				{
					return (T)ctrl;
				}
			}

			return null;
		}

		/// <summary>
		/// Recusrrive until LabelControl(no control) hit.
		/// </summary>
		protected LayoutControl GetNewControl()
		{
			LayoutControl ctrl = GetControl<LayoutControl>();
			if (ctrl is LabelControl)
			{
				// nothing if the Label is here (default)
				return ctrl;
			}

			// When Panel1 yields no placeholder, Panel2's result is returned even if it is not a
			// LabelControl; a panel with a placed control and no split returns that control, and a
			// table panel returns null.
			SplitContainer sc = GetContainer();
			if (sc != null)
			{
				ctrl = GetPanel1(sc).GetNewControl();
				if (ctrl is LabelControl)
				{
					// nothing if the Label is here (default)
					return ctrl;
				}
				ctrl = GetPanel2(sc).GetNewControl();
				if (ctrl is LabelControl)
				{
					// nothing if the Label is here (default)
					return ctrl;
				}
			}

			return ctrl;
		}

		public bool IsControlPanel
		{
			get
			{
				return GetControl<LayoutControl>() != null;
			}
		}

		public bool IsContainerPanel
		{
			get
			{
				return GetContainer() != null;
			}
		}
		/// <summary>
		/// (Orientation)(-1) is not a defined Orientation value; it marks a panel without a split
		/// container.
		/// </summary>
		public Orientation Orientation
		{
			get
			{
				LayoutSplitContainer sc = GetContainer();
				if (sc != null)
				{
					return sc.Orientation;
				}
				return (Orientation)(-1);
			}
		}

		/// <summary>
		/// Will get the child panels if this panel is a container,
		/// if the panel is a control, no child panels are retured.
		/// </summary>
		public List<LayoutPanel> Panels
		{
			get
			{
				List<LayoutPanel> panels = new List<LayoutPanel>();
				SplitContainer sc = GetContainer();
				if (sc != null)
				{
					panels.Add(GetPanel1(sc));
					panels.Add(GetPanel2(sc));
				}
				else
				{
					// Table cells come in the table's Controls order, so the cell holding the
					// moved content is first; unlike GetControls and GetContainers, this covers
					// tables.
					TableLayoutPanel tlp = GetControl<TableLayoutPanel>();
					if (tlp != null)
					{
						foreach (LayoutPanel panel in tlp.Controls)
						{
							panels.Add(panel);
						}
					}
				}
				return panels;
			}
		}

		private LayoutSplitContainer GetContainer()
		{
			return GetControl<LayoutSplitContainer>();
		}
		/// <summary>
		/// Each SplitterPanel must hold exactly one LayoutPanel at index 0; the cast or the index
		/// throws otherwise.
		/// </summary>
		private LayoutPanel GetPanel1(SplitContainer sc)
		{
			return (LayoutPanel)sc.Panel1.Controls[0];
		}
		private LayoutPanel GetPanel2(SplitContainer sc)
		{
			return (LayoutPanel)sc.Panel2.Controls[0];
		}
		public bool IsEmptyPanel
		{
			// A panel holding only a TableLayoutPanel also counts as empty here.
			get
			{
                // only physically empty if no control or container here...
                return GetContainer() == null && GetControl<LayoutControl>() == null;
			}
		}
		/// <summary>
		/// Allows the LayoutPanel to raise a LayoutChanged event.
		/// </summary>
		public void InvokeLayoutChanged(LayoutChangeType change)
		{
			OnLayoutChanged(change);
		}

		/// <summary>
		/// Called when this layout changes to ensure the correct
		/// view buttons are enabled/disabled.
		/// </summary>
		protected virtual void OnLayoutChanged(LayoutChangeType change)
		{
			// A change anywhere reports through the root's subscribers with the changed panel as
			// sender, and nothing is raised while the root's loading flag is set.
			LayoutPanel root = RootPanel;
			if (!root.m_suspendLayoutChangedEvent
				&& root.m_rootLayoutChanged != null)
			{
				root.m_rootLayoutChanged(this, change);
			}
		}

		/// <summary>
		/// Returns null when no handler is attached; PlaceLayoutControl then falls back to a
		/// placeholder, while ActionInsertControl throws.
		/// </summary>
		protected virtual LayoutControl OnGetControlInstance(LayoutControlType controlType)
		{
			LayoutPanel root = RootPanel;
			if (root.m_GetControlInstance != null)
			{
				return root.m_GetControlInstance(this, controlType);
			}
			return null;
		}

		/// <summary>
		/// True only when this panel directly hosts a selected LayoutControl; split panels report
		/// false.
		/// </summary>
		public override bool IsControlSelected
		{
			get
			{
				LayoutControl layout = GetControl<LayoutControl>();
				return (layout != null && layout.Selected);
			}
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			// The drop effect is set only over a panel that directly hosts a LayoutControl, and
			// only while unlocked. The roots of the dragged and target controls decide whether
			// both are in the same grid. Precedence: Shift with Move allowed, then Ctrl with Copy
			// allowed, then Move within one grid, then Copy across grids.
			if (!Locked)
			{
				LayoutControl dragCtrl = null;
				LayoutPanel fromPanel = null;
				LayoutControl dropCtrl = GetControl<LayoutControl>();
				if (dropCtrl != null)
				{
					LayoutPanel toPanel = ((LayoutPanel)dropCtrl.Parent).RootPanel;
					if (drgevent.Data.GetDataPresent(typeof(LayoutControlType)))
					{
						dragCtrl = (LayoutControl)((LayoutControlType)drgevent.Data.GetData(typeof(LayoutControlType))).Data;
						fromPanel = ((LayoutPanel)dragCtrl.Parent).RootPanel;
					}

					// Toolbox items have no dragged control, so fromPanel stays null and, without
					// modifier keys, they take the cross-grid Copy branch.
					if ((dragCtrl != null && dragCtrl != dropCtrl)
						|| drgevent.Data.GetDataPresent(typeof(ToolboxType)))
					{
						// moving (no ctrl) takes precendence over copying (ctrl),
						// but dragging within same grid prefers move (no cntrl)
						// over any copying.
						if ((drgevent.KeyState & 4) == 4 && (drgevent.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
						{
							// shift key means move it... if allowed
							drgevent.Effect = DragDropEffects.Move;
						}
						else if ((drgevent.KeyState & 8) == 8 && (drgevent.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
						{
							// ctrl key means copy it... if allowed
							drgevent.Effect = DragDropEffects.Copy;
						}
						else if (toPanel == fromPanel
							&& (drgevent.AllowedEffect & drgevent.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
						{
							// when coming from the same panel, we move the control unless told otherwise
							// by the ctrl key press it.
							drgevent.Effect = DragDropEffects.Move;
						}
						else if (toPanel != fromPanel
							&& (drgevent.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
						{
							// when entering a new grid, we copy unless told otherwise
							// by the ctrl key press it.
							drgevent.Effect = DragDropEffects.Copy;
						}
					}
					else
					{
						// Dropping a control onto its own panel, or dragging unknown data, is
						// refused.
						drgevent.Effect = DragDropEffects.None;
					}
				}
			}

			base.OnDragOver(drgevent);
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			if (!Locked)
			{
				// Toolbox names pick a split, table or insert action; any other name is a control
				// type to insert, carrying over the current control's properties when the effect
				// includes Copy. Dragged controls move or copy according to the effect chosen in
				// OnDragOver.
				if (drgevent.Data.GetDataPresent(typeof(ToolboxType)))
				{
					ToolboxType toolType = drgevent.Data.GetData(typeof(ToolboxType)) as ToolboxType;
					switch (toolType.Type)
					{
						case "SplitHorizontally":
							ActionSplitPanel(Orientation.Horizontal);
							break;
						case "SplitVertically":
							ActionSplitPanel(Orientation.Vertical);
							break;
						case "InsertTablePanel":
							ActionInsertTablePanel();
							break;
						default:
							ActionInsertControl(new LayoutControlType(toolType.Type, toolType.Parameters), drgevent.Effect.HasFlag(DragDropEffects.Copy));
							break;
					}
				}
				else if (drgevent.Data.GetDataPresent(typeof(LayoutControlType)))
				{
					//using same type because my main drag/drop over func in panel applies for all. 
					LayoutControl dragCtrl = (LayoutControl)((LayoutControlType)drgevent.Data.GetData(typeof(LayoutControlType))).Data;
					if (drgevent.Effect == DragDropEffects.Move)
					{
						ActionMove(dragCtrl);
					}
					else if (drgevent.Effect == DragDropEffects.Copy)
					{
						ActionCopy(dragCtrl);
					}
				}

				// Afterwards the first placeholder found depth-first, or else the control
				// GetNewControl settles on, gets focus.
				LayoutControl ctrl = GetNewControl();
				if (ctrl != null)
				{
					ctrl.Select();
				}
			}

			base.OnDragDrop(drgevent);
		}

		DataObject IDataSourceControl.CreateDataObject(DragDropEffects requestedOperation)
		{
			// Drag source and target calls go to the selected control of the whole tree; with
			// nothing selected the panel offers no data and no effects.
			LayoutControl ctrl = RootPanel.SelectedControl;
			if (ctrl != null)
			{
				return ctrl.CreateDataObject(requestedOperation);
			}
			return null;
		}

		DragDropEffects IDataSourceControl.GetSourceEffects()
		{
			LayoutControl ctrl = RootPanel.SelectedControl;
			if (ctrl != null)
			{
				return ctrl.GetSourceEffects();
			}
			return DragDropEffects.None;
		}

		/// <summary>
		/// Shared backing field for both context-changed interface events; only the root's copy is
		/// used.
		/// </summary>
		event DTOContextChangedEventHandler m_contextChanged;
		event DTOContextChangedEventHandler IDataSourceControl.SourceContextChanged
		{
			add
			{
				RootPanel.m_contextChanged += value;
			}

			remove
			{
				RootPanel.m_contextChanged -= value;
			}
		}

		event DTOContextChangedEventHandler IDataTargetControl.TargetContextChanged
		{
			add
			{
				RootPanel.m_contextChanged += value;
			}

			remove
			{
				RootPanel.m_contextChanged -= value;
			}
		}

		void IDataTargetItem.TransferData(TransferDataDTArgs tda)
		{
			LayoutControl ctrl = RootPanel.SelectedControl;
			if (ctrl != null)
			{
				ctrl.TransferData(tda);
			}
		}

		DragDropEffects IDataTargetItem.GetTargetEffects(System.Windows.Forms.IDataObject data)
		{
			LayoutControl ctrl = RootPanel.SelectedControl;
			if (ctrl != null)
			{
				return ctrl.GetTargetEffects(data);
			}
			return DragDropEffects.None;
		}
		public bool IsHistoryEnabled
		{
			get
			{
				// History comes from the hosting form, which must implement IActionHistoryContext;
				// the cast throws when it does not.
				return ((IActionHistoryContext)ParentForm).IsHistoryEnabled;
			}
		}

		public ActionHistory History
		{
			get
			{
				return ((IActionHistoryContext)ParentForm).History;
			}
		}

		public ActionHistoryPath GetRootPath()
		{
			return new ActionHistoryPath(GetPanelRootPath());
		}

		/// <summary>
		/// objName is not used; the path alone picks the panel, starting from the root.
		/// </summary>
		public object GetContextByRootPath(ActionHistoryPath path, string objName = null)
		{
			return GetPanelByRootPath(path.Path);
		}

		/// <summary>
		/// Builds comma-separated 1-based child positions from the root down: the root gives an
		/// empty string, and the second child of the root's first child gives "1,2".
		/// </summary>
		private string GetPanelRootPath()
		{
			if (IsRootPanel)
			{
				return "";
			}

			int position = 0;
			List<LayoutPanel> siblings = ParentPanel.Panels;
			for (int i = 0; i < siblings.Count; i++)
			{
				LayoutPanel panel = siblings[i];
				if (panel == this)
				{
					position = i + 1;
					break;
				}
			}

			string parentPath = ParentPanel.GetPanelRootPath();
			if (!string.IsNullOrEmpty(parentPath))
			{
				return parentPath + "," + position.ToString();
			}

			return position.ToString();
		}

		/// <summary>
		/// Reverses GetPanelRootPath: "1,2" takes Panels[0] of the root, then Panels[1] of that
		/// panel; an empty path gives the root.
		/// </summary>
		private LayoutPanel GetPanelByRootPath(string rootPath)
		{
			LayoutPanel panel = RootPanel;
			if (!string.IsNullOrEmpty(rootPath))
			{
				string[] paths = rootPath.Split(new char[] { ',' });
				foreach (string path in paths)
				{
					// Each segment must be a number from 1 to the child count. int.Parse throws on
					// anything else, and Panels[position - 1] throws when the index is out of range.
					int position = int.Parse(path);
					panel = panel.Panels[position - 1];
				}
			}

			return panel;
		}

		/// <summary>
		/// Records a 2 by 2 table insert; the current content goes to cell (0,0) and the other
		/// three cells get placeholders.
		/// </summary>
		public void ActionInsertTablePanel()
		{
			if (!Locked)
			{
				// The path is captured instead of the panel because do, undo and redo dispose and
				// recreate panels; each delegate looks the panel up again when it runs.
				string panelPath = GetPanelRootPath();
				History.DoAction(
					delegate
					{
						LayoutPanel panel = GetPanelByRootPath(panelPath);
						panel.AddNewTableContainer(2, 2, Point.Empty, true);
						return true;
					},
					delegate
					{
						LayoutPanel panel = GetPanelByRootPath(panelPath);
						List<LayoutPanel> cells = panel.Panels;
						TableLayoutPanel tlp = panel.GetControl<TableLayoutPanel>();
						// Undo clears every cell after the first, then moves the first cell's
						// content back into this panel and drops the table.
						for (int i = 1; i < cells.Count; i++)
						{
							cells[i].RemoveControl();
						}
						if (tlp != null)
						{
							cells[0].MovePanelControls(panel);
							tlp.Dispose();
						}
						panel.OnLayoutChanged(LayoutChangeType.Remove);
						return true;
					}
				);
			}
		}

		public void ActionSplitPanel(Orientation orientation)
		{
			if (!Locked)
			{
				string panelPath = GetPanelRootPath();
				History.DoAction(
					delegate
					{
						LayoutPanel panel = GetPanelByRootPath(panelPath);
						panel.AddNewSplitContainer(orientation);
						return true;
					},
					delegate
					{
						// Removing the second child, the one that got the placeholder, pulls the
						// original content back up from the first.
						LayoutPanel panel = GetPanelByRootPath(panelPath);
						panel.RemovePanel(panel.Panels[1]);
						return true;
					}
				);
			}
		}

		/// <summary>
		/// Takes the live ratio as the undo value; does nothing when this panel has no split
		/// container.
		/// </summary>
		public void ActionChangeDistanceRatio(double newRatio)
		{
			LayoutSplitContainer sc = GetContainer();
			if (sc != null)
			{
				ActionChangeDistanceRatio(sc.DistanceRatio, newRatio);
			}
		}

		public void ActionChangeDistanceRatio(double oldRatio, double newRatio)
		{
			if (!Locked
				&& !IsLoadingLayout)
			{
				string panelPath = GetPanelRootPath();
				History.DoAction(
					delegate
					{
						LayoutPanel panel = GetPanelByRootPath(panelPath);
						panel.ChangeDistanceRatio(newRatio);
						return true;
					},
					delegate
					{
						LayoutPanel panel = GetPanelByRootPath(panelPath);
						panel.ChangeDistanceRatio(oldRatio);
						return true;
					}
				);
			}
		}

		/// <summary>
		/// Insert a NEW control type into Layout... no properties or anything...
		/// </summary>
		public void ActionInsertControl(LayoutControlType type)
		{
			// Defaults to carrying over the current control's properties.
			ActionInsertControl(type, true);
		}

		public void ActionInsertControl(LayoutControlType type, bool convert)
		{
			if (!Locked)
			{
				string panelPath = GetPanelRootPath();
				PanelLayout layout = new PanelLayout();
				// The whole panel is stored before DoAction, so undo reloads exactly what was
				// there, whether a split or a control.
				StoreLayout(layout);
				History.DoAction(
					delegate
					{
						LayoutPanel panel = GetPanelByRootPath(panelPath);
						LayoutControl ctrl = panel.OnGetControlInstance(type);
						if (ctrl == null)
						{
							throw new ArgumentException("Unknown LayoutControl type \"" + type.Type + "\".");
						}
						// A template is passed only with convert set and a control present;
						// otherwise the new control starts from ResetLayout and InitNewControl.
						panel.PlaceLayoutControl(ctrl, (convert && panel.Control != null) ? panel.Control.Properties : null, true);
						panel.SelectedControl = ctrl;
						return true;
					},
					delegate
					{
						LayoutPanel panel = GetPanelByRootPath(panelPath);
						panel.LoadLayout(layout);
						panel.OnLayoutChanged(LayoutChangeType.Add);
						panel.Invalidate();
						return true;
					}
				);
			}
		}

		/// <summary>
		/// Within one tree a move is a single history entry addressed by both panels' paths. Across
		/// trees the control's layout is captured, its source panel is cleaned up as one entry, and
		/// a copy is placed here as a second entry.
		/// </summary>
		public void ActionMove(LayoutControl dropCtrl)
		{
			if (!Locked)
			{
				if (RootPanel == dropCtrl.LayoutPanel.RootPanel)
				{
					string panelPath = GetPanelRootPath();
					// The source panel is the dragged control's direct parent.
					string oldPanelPath = ((LayoutPanel)dropCtrl.Parent).GetPanelRootPath();
					PanelLayout panelLayout = new PanelLayout();
					History.DoAction(
						delegate
						{
							LayoutPanel panel = GetPanelByRootPath(panelPath);
							LayoutPanel old = GetPanelByRootPath(oldPanelPath);
							// The target's layout is stored inside the do delegate, so each redo
							// saves afresh what it is about to overwrite.
							panel.StoreLayout(panelLayout);
							old.MovePanel(panel);
							panel.Invalidate();
							old.Invalidate();
							return true;
						},
						delegate
						{
							LayoutPanel panel = GetPanelByRootPath(panelPath);
							LayoutPanel old = GetPanelByRootPath(oldPanelPath);
							// Moving the control back disposes the placeholder left at the source;
							// the target's saved layout is then reloaded.
							panel.MovePanelControls(old);
							panel.LoadLayout(panelLayout);
							old.OnLayoutChanged(LayoutChangeType.Add);
							panel.OnLayoutChanged(LayoutChangeType.Add);
							panel.Invalidate();
							old.Invalidate();
							return true;
						}
					);
				}
				else
				{
					IControl newCtrlLayout = dropCtrl.StoreLayout();
					dropCtrl.LayoutPanel.ActionCleanup();
					ActionCopy(newCtrlLayout);
				}
			}
		}

		public void ActionCopy(LayoutControl dropCtrl)
		{
			// Copies by serialising the control's layout, so the target panel gets its own new
			// instance.
			ActionCopy(dropCtrl.StoreLayout());
		}

		public void ActionCopy(IControl ctrlLayout)
		{
			if (!Locked)
			{
				string panelPath = GetPanelRootPath();
				PanelLayout panelLayout = new PanelLayout();
				History.DoAction(
					delegate
					{
						LayoutPanel panel = GetPanelByRootPath(panelPath);
						panel.StoreLayout(panelLayout);
						// A new control is built from the stored layout, and
						// RefreshUniqueProperties then runs on that copy.
						panel.PlaceLayoutControl(ctrlLayout);
						panel.Control.RefreshUniqueProperties();
						panel.OnLayoutChanged(LayoutChangeType.Add);
						panel.Invalidate();
						return true;
					},
					delegate
					{
						LayoutPanel panel = GetPanelByRootPath(panelPath);
						panel.LoadLayout(panelLayout);
						panel.OnLayoutChanged(LayoutChangeType.Add);
						panel.Invalidate();
						return true;
					}
				);
			}
		}

		/// <summary>
		/// Replaces this panel's content, split or control, with a placeholder; undo reloads the
		/// layout stored before the action.
		/// </summary>
		public void ActionCleanup()
		{
			if (!Locked)
			{
				string panelPath = GetPanelRootPath();
				PanelLayout layout = new PanelLayout();
				StoreLayout(layout);
				History.DoAction(
					delegate
					{
						LayoutPanel panel = GetPanelByRootPath(panelPath);
						panel.CleanupPanel();
						panel.Invalidate();
						return true;
					},
					delegate
					{
						LayoutPanel panel = GetPanelByRootPath(panelPath);
						panel.LoadLayout(layout);
						panel.OnLayoutChanged(LayoutChangeType.Add);
						panel.Invalidate();
						return true;
					}
				);
			}
		}

		/// <summary>
		/// A child is removed by collapsing its parent's split, so the parent's layout is what gets
		/// stored for undo; the root has no parent and is cleaned up instead.
		/// </summary>
		public void ActionRemove()
		{
			if (!Locked)
			{
				if (ParentPanel != null)
				{
					string panelPath = GetPanelRootPath();
					string parentPanelPath = ParentPanel.GetPanelRootPath();
					IPanel layout = ParentPanel.StoreLayout();
					History.DoAction(
						delegate
						{
							LayoutPanel panel = GetPanelByRootPath(panelPath);
							// The parent is read before RemovePanel changes the tree, so it can be
							// repainted afterwards.
							LayoutPanel parentPanel = panel.ParentPanel;
							panel.RemovePanel();
							parentPanel.Invalidate();
							return true;
						},
						delegate
						{
							LayoutPanel panel = GetPanelByRootPath(parentPanelPath);
							panel.LoadLayout(layout);
							panel.OnLayoutChanged(LayoutChangeType.Add);
							panel.Invalidate();
							return true;
						}
					);
				}
				else
				{
					ActionCleanup();
				}
			}
		}
        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // 
            // LayoutPanel
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LayoutPanel";
            this.Size = new System.Drawing.Size(349, 283);
            this.ResumeLayout(false);

        }
		#endregion
    }
}
