/*
 * Shows a scoreboard, a grid whose cells can each be bound to a named simulation expression, with
 * cell values, column widths and row heights editable in design mode. LoadExpressions groups the
 * cells by expression name and keeps each group's cell list in the Expression's Tag, and during a
 * run InitGrid and OnExpressionValueChanged push values into those cells. Grid edits become
 * undoable history actions, and their delegates raise m_ignoreUpdate so the change handlers do not
 * record them a second time. The control also handles drag-and-drop, and it navigates to a cell
 * given as a 1-based cell number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using System.Drawing;
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena3D.Design;
using ELDENIA.ADK.UI.Navigation;
using System.Drawing.Design;

namespace ELDENIA.Arena.UI.Visualization
{
    public class ScoreBoardControl : DashboardControl, INavigationService
    {
        #region ControlID
        public const string ControlId = "ScoreBoardControl";
        #endregion

        //Private Members
        private Dictionary<string, List<DataGridViewCell>> m_exprToCell = new Dictionary<string, List<DataGridViewCell>>();
        /// <summary>
        /// Handles drag starts on the grid for this control. It is disposed in ControlDisposing.
        /// </summary>
        private DragHelper m_dragHelper;
        /// <summary>
        /// True while a history delegate applies a change, so the grid's change handlers skip
        /// recording it again.
        /// </summary>
        private bool m_ignoreUpdate = false;

        public ScoreBoardControl()
        {
            InitializeComponent();
            // This runs after InitializeComponent, so the localized name replaces the DisplayName
            // the designer code set.
            DisplayName = CServiceManager.Instance.ApplicationResourceReader.GetString("", "ScoreboardControl.DisplayName");
            m_dragHelper = new DragHelper(dataGridView1, this);       
            InitProperties(new ScoreBoardControlProperties(this));
        }

        protected override void ControlDisposing()
        {
            m_dragHelper.Dispose();
            base.ControlDisposing();
        }

        #region ContextMenu
        /// <summary>
        /// Puts the bold expression builder item first in the menu, followed by a separator, ahead
        /// of the base items.
        /// </summary>
        protected override void InitializeContextMenu(ContextMenuStrip menuStrip)
        {
            base.InitializeContextMenu(menuStrip);
            //Insert Defined Context Menu Items
            m_item = new ToolStripMenuItem();
            m_item.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.ExpressionBuilder");
            m_item.Font = new Font(m_item.Font, FontStyle.Bold);
            m_item.Click += new EventHandler(Item_Click);
            menuStrip.Items.Insert(0, m_item);
            menuStrip.Items.Insert(1, new ToolStripSeparator());
        }

        protected override void OnContextMenuOpening(System.ComponentModel.CancelEventArgs e)
        {
            // The expression item is enabled only when the layout is unlocked, a current cell
            // exists and exactly one cell is selected.
            base.OnContextMenuOpening(e);
            //Set Visibility & Enabled of own Items
            m_item.Enabled = !LayoutPanel.Locked && dataGridView1.CurrentCell != null &&
                             dataGridView1.SelectedCells.Count == 1;
        }

        /// <summary>
        /// Opens the expression editor on the current cell's expression and stores the result back
        /// in the cell. It does nothing when the layout is locked or the current cell is not a
        /// ScoreBoardGridCell.
        /// </summary>
        protected virtual void OnItemClick()
        {
            if (!LayoutPanel.Locked)
            {
                ExpressionEditor editor = new ExpressionEditor();
                ScoreBoardGridCell cell = dataGridView1.CurrentCell as ScoreBoardGridCell;
                if (cell != null)
                {   // Make changes to the Expression and update the Control 
                    cell.Expression = (string)editor.EditValue(this.Properties, cell.Expression);
                }
            }
        }

        protected ToolStripMenuItem m_item = null;

        private void Item_Click(object sender, EventArgs e)
        {
            OnItemClick();
        }

        #endregion
        #region DataGridView Events

        private void dataGridView1_MouseClick(object sender, MouseEventArgs e)
        {
            // Gives this dashboard control focus when the grid is clicked.
            this.Select();
        }

        private void dataGridView1_DoubleClick(object sender, EventArgs e)
        {
        }

        private void dataGridView1_KeyUp(object sender, KeyEventArgs e)
        {
            this.Properties.Refresh();
        }

        private void dataGridView1_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Only resizes made while the layout is unlocked and not loading are recorded. The
            // cast requires the grid to raise ScoreBoardGridColumnEventArgs, which carries the
            // width before the change.
            if (!this.LayoutPanel.IsLoadingLayout && !this.LayoutPanel.Locked && !m_ignoreUpdate)
            {
                this.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);
                ActionColumnWidthChange(e.Column.Index, ((ScoreBoardGridColumnEventArgs)e).OldValue, e.Column.Width);
            }
        }

        private void dataGridView1_RowHeightChanged(object sender, DataGridViewRowEventArgs e)
        {
            // Row heights are filtered the same way as column widths, and the row event args
            // supply the old height.
            if (!this.LayoutPanel.IsLoadingLayout && !this.LayoutPanel.Locked && !m_ignoreUpdate)
            {
                this.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);
                ActionRowHeightChange(e.Row.Index, ((ScoreBoardGridRowEventArgs)e).OldValue, e.Row.Height);
            }
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // An index of -1 means a header cell, and header cells are not recorded.
            if (!this.LayoutPanel.IsLoadingLayout && !this.LayoutPanel.Locked && e.RowIndex != -1 && e.ColumnIndex != -1 && !m_ignoreUpdate)
            {
                this.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);
                ActionCellValueChanged(e.RowIndex, e.ColumnIndex, ((ScoreBoardGridCellEventArgs)e).OldValue, dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            }
        }

        private void dataGridView1_CellBorderLineStyleChanged(object sender, EventArgs e)
        {
            // A border style change only marks the layout as changed and is not added to the undo
            // history.
            if (!this.LayoutPanel.IsLoadingLayout && !this.LayoutPanel.Locked)
            {
                this.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);
            }
        }
        #endregion

        #region DragHelper/Drag-and-Drop

        public override bool CanDrag(Point startLocation)
        {
            // Dragging the whole control can start only from a spot on the grid with no cell or
            // header under it.
            return dataGridView1.HitTest(startLocation.X, startLocation.Y).Type == DataGridViewHitTestType.None &&
                   base.CanDrag(startLocation);
        }

        public override DataObject CreateDataObject(DragDropEffects requestedOperation)
        {
            // Falls back to an empty DataObject when the base offers none, so the grid always has
            // an object to add its own data to.
            DataObject returnValue = base.CreateDataObject(requestedOperation);
            if (returnValue == null)
            {
                returnValue = new DataObject();
            }

            dataGridView1.SetData(returnValue, requestedOperation);
            return returnValue;
        }

        public override DragDropEffects GetTargetEffects(IDataObject data)
        {
            DragDropEffects returnValue;
            if (IsEditable)
            {
                // When the control is editable, the grid's effects are combined with the base
                // control's effects. A control that is not editable accepts no drop.
                returnValue = dataGridView1.GetEffects(data) | base.GetTargetEffects(data);
            }
            else
            {
                returnValue = DragDropEffects.None;
            }
            return returnValue;
        }

        public override void TransferData(TransferDataDTArgs tda)
        {
            // Data the grid understands is pasted at the top-left selected cell, and the base
            // control handles anything else.
            if (dataGridView1.GetEffects(tda.Data) != DragDropEffects.None)
            {
                CellPoint topLeftCell = ScoreBoardGridExtensions.GetTopLeftCellPoint(dataGridView1.SelectedCells);
                // When no top-left cell is found (CellPoint.Empty), the drop is ignored.
                if (topLeftCell != CellPoint.Empty)
                {
                    if (!dataGridView1.IsCurrentCellInEditMode)
                    {
                        this.ActionPasteData(tda.Data, tda.TransferType, topLeftCell);
                    }
                    else // what do we do if someone is in cell edit mode, we cannot undo that action
                    {
                        dataGridView1.PasteData(topLeftCell, tda.TransferType, dataGridView1.GetData(tda.Data));
                    }
                }
            }
            else
            {
                base.TransferData(tda);
            }
        }
        #endregion

        #region Override Methods

        protected override void LoadExpressions()
        {
            // Rebuilds the expression list from scratch on every call.
            Expressions.Clear();
            m_exprToCell.Clear();

            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                // Every cell is cast, so the grid must hold only ScoreBoardGridCell cells or an
                // InvalidCastException follows.
                foreach (ScoreBoardGridCell gCell in row.Cells)
                {
                    string exprName = gCell.Expression;
                    if (!string.IsNullOrEmpty(exprName))
                    {
                        Expression expr = Expressions.GetExpressionByName(exprName);
                        // Cells that name the same expression share one Expression whose Tag holds
                        // all of them. For example, two cells naming X give one Expression X with
                        // both cells in its list.
                        if (expr != null && expr.Tag is List<DataGridViewCell>)
                        {
                            ((List<DataGridViewCell>)expr.Tag).Add(gCell);
                        }
                        else
                        {
                            // A new Expression is created only when the lookup finds none. An
                            // expression that is found without a cell list gets a new list and is
                            // added.
                            if (expr == null)
                            {
                                expr = new Expression(exprName);
                            }
                            List<DataGridViewCell> cells = new List<DataGridViewCell>();
                            cells.Add(gCell);
                            expr.Tag = cells;
                            Expressions.Add(expr);
                        }
                    }
                }
            }
        }

        public override void UpdateState()
        {
            base.UpdateState();
            // A locked layout makes the grid read-only and stops column and row reordering and
            // resizing.
            bool locked = LayoutPanel.Locked;
            this.dataGridView1.ReadOnly = locked;
            this.dataGridView1.AllowUserToOrderColumns = !locked;
            this.dataGridView1.AllowUserToResizeColumns = !locked;
            this.dataGridView1.AllowUserToResizeRows = !locked;
        }

        public override void InitSimulation(RuntimeState state)
        {
            base.InitSimulation(state);
            // Headers stay hidden only while the simulation runs, and FinishSimulation shows them
            // again.
            dataGridView1.ColumnHeadersVisible = false;
            dataGridView1.RowHeadersVisible = false;
        }

        protected void InitGrid()
        {
            // Pushes each expression's current value into every cell bound to it, which
            // OnReplicationChanged relies on.
            foreach (Expression expr in Expressions)
            {
                if (expr.Tag is List<DataGridViewCell>)
                {
                    foreach (ScoreBoardGridFormattedCell cell in (List<DataGridViewCell>)expr.Tag)
                    {
                        cell.SetExpressionValue(expr.Value);
                    }
                }
            }
        }

        protected override void OnReplicationChanged()
        {
            base.OnReplicationChanged();
            InitGrid();
        }

        public override void FinishSimulation(RuntimeState state)
        {
            base.FinishSimulation(state);
            dataGridView1.ColumnHeadersVisible = true;
            dataGridView1.RowHeadersVisible = true;
            // Once a run ends, the expressions are dropped and every cell is refreshed from its
            // own expression.
            Expressions.Clear();
            m_exprToCell.Clear();

            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                foreach (ScoreBoardGridFormattedCell cell in row.Cells)
                {
                    cell.RefreshValueFromExpression();
                }
            }
        }

        protected override void OnExpressionValueChanged(ExpressionEventArgs args)
        {
            base.OnExpressionValueChanged(args);
            // Only expressions built by LoadExpressions carry a cell list, and all other
            // expressions are ignored here.
            if (args.Expression.Tag is List<DataGridViewCell>)
            {
                foreach (ScoreBoardGridCell cell in (List<DataGridViewCell>)args.Expression.Tag)
                {
                    cell.SetExpressionValue(args.Expression.Value);
                }
            }
        }

        private void ActionColumnWidthChange(int columnId, int oldValue, int value)
        {
            ActionHistoryPath path = GetRootPath();
            // The history item captures the column index and both widths, and redo and undo set
            // the width on the control found by path.
            History.DoAction(ActionHistoryItem.CreateDone("Column width change", 
                delegate(ActionState s)
                {
                    try
                    {
                        // The flag is raised before the width is set so
                        // dataGridView1_ColumnWidthChanged skips recording. The finally block
                        // clears it even when setting the width throws.
                        m_ignoreUpdate = true;
                        ScoreBoardControl dashboardCtrl = ((ScoreBoardControl)GetContextByRootPath(path));
                        dashboardCtrl.dataGridView1.Columns[columnId].Width = value;
                        dashboardCtrl.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);
                        return true;
                    }
                    finally
                    {
                        m_ignoreUpdate = false;
                    }
                }
              , delegate(ActionState s)
              {
                  try
                  {
                      m_ignoreUpdate = true;
                      ScoreBoardControl dashboardCtrl = ((ScoreBoardControl)GetContextByRootPath(path));
                      dashboardCtrl.dataGridView1.Columns[columnId].Width = oldValue;
                      dashboardCtrl.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);
                      return true;
                  }
                  finally
                  {
                      m_ignoreUpdate = false;
                  }
 
              }));
        }

        private void ActionRowHeightChange(int rowId, int oldValue, int value)
        {
            ActionHistoryPath path = GetRootPath();
            // Works the same way as the column width action, with row index and heights.
            History.DoAction(ActionHistoryItem.CreateDone("Row height change",
                                delegate(ActionState s)
                                {
                                    try
                                    {
                                        m_ignoreUpdate = true;
                                        ScoreBoardControl dashboardCtrl = ((ScoreBoardControl)GetContextByRootPath(path));
                                        dashboardCtrl.dataGridView1.Rows[rowId].Height = value;
                                        dashboardCtrl.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);
                                        return true;
                                    }
                                    finally
                                    {
                                        m_ignoreUpdate = false;
                                    }
                                }
                              , delegate(ActionState s)
                              {
                                  try
                                  {
                                      m_ignoreUpdate = true;
                                      ScoreBoardControl dashboardCtrl = ((ScoreBoardControl)GetContextByRootPath(path));
                                      dashboardCtrl.dataGridView1.Rows[rowId].Height = oldValue;
                                      dashboardCtrl.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);
                                      return true;
                                  }
                                  finally
                                  {
                                      m_ignoreUpdate = false;
                                  }
                              }));
        }

        private void ActionCellValueChanged(int rowId, int columnId, object oldValue, object value)
        {
            ActionHistoryPath path = GetRootPath();
            // Works the same way for a single cell value, addressed by row and column index.
            History.DoAction(ActionHistoryItem.CreateDone(
                                delegate(ActionState s)
                                {
                                    try
                                    {
                                        m_ignoreUpdate = true;
                                        ScoreBoardControl dashboardCtrl = ((ScoreBoardControl)GetContextByRootPath(path));
                                        dashboardCtrl.dataGridView1.Rows[rowId].Cells[columnId].Value = value;
                                        dashboardCtrl.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);
                                        return true;
                                    }
                                    finally
                                    {
                                        m_ignoreUpdate = false;
                                    }
                                }
                              , delegate(ActionState s)
                              {
                                  try
                                  {
                                      m_ignoreUpdate = true;
                                      ScoreBoardControl dashboardCtrl = ((ScoreBoardControl)GetContextByRootPath(path));
                                      dashboardCtrl.dataGridView1.Rows[rowId].Cells[columnId].Value = oldValue;
                                      dashboardCtrl.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);
                                      return true;
                                  }
                                  finally
                                  {
                                      m_ignoreUpdate = false;
                                  }
                              }));
        }

        /// <summary>
        /// The grid's data is taken from the data object before the action, so redo pastes the same
        /// data again.
        /// </summary>
        public void ActionPasteData(IDataObject dataObject, DragDropEffects transferType, CellPoint topLeftCell)
        {
            ActionHistoryPath path = GetRootPath();
            IControl oldLayout = null;
            object data = dataGridView1.GetData(dataObject);

            History.DoAction(delegate(ActionState s)
                                {
                                    try
                                    {
                                        m_ignoreUpdate = true;
                                        ScoreBoardControl dashboardCtrl = ((ScoreBoardControl)GetContextByRootPath(path));
                                        // The snapshot is taken inside the do delegate, so each
                                        // redo stores a fresh layout for the undo that follows it.
                                        oldLayout = dashboardCtrl.StoreLayout();
                                        dashboardCtrl.dataGridView1.PasteData(topLeftCell, transferType, data);
                                        dashboardCtrl.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);
                                        return true;
                                    }
                                    finally
                                    {
                                        m_ignoreUpdate = false;
                                    }
                                }
                          , delegate(ActionState s)
                          {
                              try
                              {
                                  m_ignoreUpdate = true;
                                  ScoreBoardControl dashboardCtrl = ((ScoreBoardControl)GetContextByRootPath(path));
                                  // Undo reloads the whole snapshot and resets the layout instead
                                  // of reversing each pasted cell, which covers every cell a
                                  // multi-cell paste touched.
                                  dashboardCtrl.LoadLayout(oldLayout);
                                  dashboardCtrl.ResetLayout();
                                  dashboardCtrl.LayoutPanel.InvokeLayoutChanged(LayoutChangeType.Update);                                
                                  return true;
                              }
                              finally
                              {
                                  m_ignoreUpdate = false;
                              }
                          });
        }
        #endregion

        #region INavigationService Members

        public INavigationService ParentService
        {
            // Null when the parent form does not implement INavigationService.
            get { return this.ParentForm as INavigationService; }
        }

        public NavigationServicePriority Priority
        {
            get 
            {
                // just after panel priority
                return NavigationServicePriority.Panel2;
            }
        }

        /// <summary>
        /// Selects a cell given as a 1-based number counted row by row, then opens the expression
        /// editor on it. With 3 columns, 5 gives row 1 and column 2, which steps back to column 1,
        /// so cell (1,1). 3 gives row 1 and column 0, which wraps to column 2 of row 0. Returns
        /// false when the attribute is missing or empty, and reports errors such as a value that is
        /// not a number.
        /// </summary>
        public bool NavigateObject(NavigationInfo navigationInfo)
        {
            bool result = false;
            try
            {
                NavigationAttribute attribute = navigationInfo.NavigationPath.NavigationAttributes[NavigationAttributeType.InnerListIndex];

                if (attribute != null && !string.IsNullOrEmpty(attribute.Value))
                {
                    int cellNumber = Convert.ToInt32(attribute.Value);
                    int rowCount = dataGridView1.RowCount;
                    int columnCount = dataGridView1.ColumnCount;

                    // compute row & column
                    int row = cellNumber/columnCount;
                    int column = cellNumber%columnCount;
                    
                    // navigation starts with row 1, column 1 but scoreboard are 0 based.
                    if (column > 0)
                    {
                        column--;
                    }
                    else
                    {
                        // A remainder of 0 means the last column of the previous row, and row 0
                        // stays at 0.
                        column = columnCount - 1;
                        row -= (row > 0 ? 1 : 0);
                    }
                    // select cell here
                    dataGridView1.ClearSelection();
                    // Indices past the end of the grid, or a grid with zero columns, throw before
                    // this point or here, and the catch reports them.
                    dataGridView1.CurrentCell = dataGridView1.Rows[row].Cells[column];
                    dataGridView1.CurrentCell.Selected = true;
                    OnItemClick();
                    result = true;
                }

            }
            catch (Exception exc)
            {
                CReports.ReportError(exc);
            }
            return result;
        }

        public NavigationInfo CreateNavigationInfo(object targetObject)
        {
            return null;
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public ScoreBoardGrid dataGridView1;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Wires the grid's change events to the handlers above, which feed the undo history. Users
        /// cannot add or delete rows in the grid.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView1 = new ELDENIA.Arena.UI.Visualization.ScoreBoardGrid();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridView1.CellsSelectOnHeaderClick = true;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(1);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.ExpressionValueFormat = "={0}";
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ShowGrid = true;
            this.dataGridView1.Size = new System.Drawing.Size(185, 164);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView1_ColumnWidthChanged);
            this.dataGridView1.RowHeightChanged += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_RowHeightChanged);
            this.dataGridView1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridView1_KeyUp);
            this.dataGridView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseClick);
            this.dataGridView1.DoubleClick += new System.EventHandler(this.dataGridView1_DoubleClick);
            this.dataGridView1.CellBorderLineStyleChanged += new System.EventHandler(this.dataGridView1_CellBorderLineStyleChanged);
            // 
            // ScoreBoardControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.DisplayName = "Scoreboard";
            this.IconKey = "scoreboard";
            this.Name = "";
            this.Size = new System.Drawing.Size(185, 164);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
