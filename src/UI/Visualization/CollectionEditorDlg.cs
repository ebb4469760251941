/*
 * Implements a generic modal editor for an `IList<TItem>`: the left pane lists the items, and the
 * right pane shows the selected items in a property grid through wrappers from
 * `CreateItemWrapper`. Add, Remove, Copy, Up and Down change `m_list` in place first. Then they
 * update `m_items`, which holds the rows of `lstTupples`, so the list order and the row order stay
 * the same. Edits made in the grid or raised by a wrapper all go through `PropertyValueChanged`,
 * which sets `IsDirty` and redraws the text of the selected rows. Subclasses supply the
 * item-specific parts by overriding `CreateItem`, `CloneItem`, `CreateItemWrapper` and
 * `GetItemString`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ELDENIA.ADK;
using ELDENIA.ADK.TransferFunction;
using ELDENIA.ADK.TransferFunction.Configuration;
using ELDENIA.ADK.TransferFunction.Configuration.Range.Integer;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.Arena.UI.Visualization
{
    public class CollectionEditorDlg<TItem> : Form, IUITypeEditorDlg, IPropertyEditorProvider
    {
        /// <summary>
        /// Item store tied to `lstTupples`; row index `i` in the list view matches `m_items[i]`
        /// and, after every button action here, `m_list[i]`.
        /// </summary>
        protected CollectionItems<TItem> m_items;
        /// <summary>
        /// The collection being edited; every action changes it directly and `Value` returns this
        /// same list.
        /// </summary>
        protected IList<TItem> m_list;
        protected bool m_IsDirty;
        /// <summary>
        /// Returned through `IPropertyEditorProvider.Properties`; `GetRootCollectionEditorDlg`
        /// walks these contexts to find the outermost editor.
        /// </summary>
        protected IPropertyEditor m_context;
        private System.ComponentModel.IContainer components;
        private ListView lstTupples;
        private Label label1;
        private Button btCancel;
        private Button btOK;
        private Label label2;
        private PropertyGridEx pGrid;
        private SplitContainer splitContainer1;
        private Panel panel2;
        private Panel panel1;
        private ColumnHeader chId;
        private ColumnHeader chItem;
        protected Button btClone;
        protected Button btRemove;
        protected Button btCreate;
        protected Button btDown;
        protected Button btUp;
        private Panel panel3;

        /// <summary>
        /// The resource strings set below replace the designer texts. The title read from
        /// "CollectionEditorDlg.Text" is then replaced again by `GetDialogName()`. `LoadItems(0)`
        /// fills the list and selects the first row when the list has any items.
        /// </summary>
        public CollectionEditorDlg(IPropertyEditor context, IList<TItem> list)
        {
            m_context = context;
            m_list = list;

            InitializeComponent();

            btRemove.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Remove");
            label1.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.MembersLabel");
            btCancel.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Cancel");
            btOK.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Ok");
            label2.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.PropertiesLabel");
            btCreate.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Add");
            btClone.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Copy");
            this.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "CollectionEditorDlg.Text");

            m_items = new CollectionItems<TItem>(lstTupples);
            // Starts as Cancel; the OK and Cancel buttons carry their own `DialogResult` values,
            // which take effect when they are clicked.
            DialogResult = DialogResult.Cancel;
            this.Text = GetDialogName();

            lstTupples.Columns.AddRange(GetItemsListDesign());
            m_IsDirty = false;
            LoadItems(0);
        }

        #region IPropertyEditorProvider Members

        IPropertyEditor IPropertyEditorProvider.Properties
        {
            get { return m_context; }
        }

        #endregion


        public bool IsDirty
        {
            get { return m_IsDirty; }
            protected set { m_IsDirty = value; }
        }

        public virtual void SetSelectedItem(string itemTag)
        {
        }

        public object Value
        {
            get { return m_list; }
        }

        public bool AllowMultiSelect
        {
            get { return lstTupples.MultiSelect; }
            set { lstTupples.MultiSelect = value; }
        }

        protected object CurrentObject
        {
            get { return pGrid.SelectedObject; }
            set { pGrid.SelectedObject = value; }
        }

        protected object[] CurrentObjects
        {
            get { return pGrid.SelectedObjects; }
            set { pGrid.SelectedObjects = value; }
        }

        /// <summary>
        /// Base version returns default, so `OnBtCreateClick` throws for reference types unless a
        /// subclass overrides this.
        /// </summary>
        protected virtual TItem CreateItem()
        {
            return default(TItem);
        }

        /// <summary>
        /// Base version returns null, so `DisplaySelectedItems` passes null entries to the grid
        /// unless a subclass overrides this.
        /// </summary>
        protected virtual CollectionItemWrapper<TItem> CreateItemWrapper(TItem item)
        {
            return null;
        }

        protected virtual String GetDialogName()
        {
            return GetItemName() + CServiceManager.Instance.ApplicationResourceReader.GetString("", "CollectionEditorDlg.DialogName");
        }

        protected virtual string GetItemString(TItem item)
        {
            return item.ToString();
        }

        protected virtual string GetItemName()
        {
            return typeof(TItem).Name;
        }

        /// <summary>
        /// Defines the two columns; `RefreshIndex` writes the item text into the second one
        /// (`SubItems[1]`).
        /// </summary>
        protected virtual ColumnHeader[] GetItemsListDesign()
        {
            return new ColumnHeader[]
            {
                new ColumnHeader() { Text = "Index",           Width=45 },
                new ColumnHeader() { Text = GetItemName(),     Width=130 },
            };
        }

        protected virtual TItem CloneItem(TItem template)
        {
            return default(TItem);
        }

        /// <summary>
        /// Recurses while the dialog's `Properties` is an `ICollectionItemWrapper`, moving to that
        /// wrapper's `Parent` each time. It returns the first dialog whose context is not a
        /// wrapper.
        /// </summary>
        protected IUITypeEditorDlg GetRootCollectionEditorDlg(IUITypeEditorDlg dlg)
        {
            if (dlg.Properties is ICollectionItemWrapper)
            {
                return GetRootCollectionEditorDlg(((ICollectionItemWrapper)dlg.Properties).Parent);
            }
            return dlg;
        }

        protected void BeginUpdate()
        {
            lstTupples.BeginUpdate();
        }

        protected void EndUpdate()
        {
            lstTupples.EndUpdate();
        }

        /// <summary>
        /// Only checks that `index` is below the count, so on an empty list nothing is selected.
        /// </summary>
        protected void SelectIndex(int index)
        {
            if (m_items.Count > index)
                lstTupples.Items[index].Selected = true;
        }

        /// <summary>
        /// Index of the first selected row, or -1 when nothing is selected.
        /// </summary>
        protected int SelectedIndex
        {
            get
            {
                if (lstTupples.SelectedItems.Count > 0)
                    return lstTupples.SelectedItems[0].Index;
                else
                    return -1;
            }
        }

        protected ListView.SelectedIndexCollection SelectedIndexes
        {
            get { return lstTupples.SelectedIndices; }
        }

        /// <summary>
        /// Out-of-range indexes are ignored; otherwise the row's second column is rebuilt from
        /// `GetItemString`.
        /// </summary>
        protected void RefreshIndex(int index)
        {
            if (index >= 0 && index < m_items.Count)
            {
                lstTupples.Items[index].SubItems[1].Text = GetItemString(m_items[index]);
            }
        }

        protected void RefreshSelectedItems()
        {
            foreach (int i in lstTupples.SelectedIndices)
            {
                RefreshIndex(i);
            }
        }

        private void pGrid_PropertyValueChanged(object s,
            PropertyValueChangedEventArgs e)
        {
            PropertyValueChanged(e.ChangedItem.PropertyDescriptor);
        }

        /// <summary>
        /// Shared handler for both grid edits and wrapper `PropertyChanged` events: it sets
        /// `IsDirty` and redraws the selected rows.
        /// </summary>
        protected virtual void PropertyValueChanged(PropertyDescriptor property)
        {
            IsDirty = true;
            RefreshSelectedItems();
        }

        /// <summary>
        /// Clears and rebuilds all rows from `m_list` inside `BeginUpdate`/`EndUpdate`, then
        /// selects `indexToSelect`. A null list leaves the rows unchanged.
        /// </summary>
        protected void LoadItems(int indexToSelect)
        {
            if (m_list != null)
            {
                BeginUpdate();
                m_items.Clear();
                foreach (TItem item in m_list)
                {
                    m_items.Add(item, GetItemString(item));
                }
                EndUpdate();
                SelectIndex(indexToSelect);
            }
        }

        /// <summary>
        /// Builds one wrapper per selected row. Handlers are detached from the grid's current
        /// wrappers before the new ones are assigned and attached, so the handlers do not pile up
        /// across selection changes.
        /// </summary>
        private void DisplaySelectedItems()
        {
            List<CollectionItemWrapper<TItem>> list = new List<CollectionItemWrapper<TItem>>();
            foreach (int index in lstTupples.SelectedIndices)
            {
                list.Add(CreateItemWrapper(m_items[index]));
            }
            OnDisplayItemsChanging(pGrid.SelectedObjects);
            {
                object[] selOjects = list.ToArray();
                pGrid.SelectedObjects = selOjects;
                OnDisplayItemsChanged(selOjects);
            }
        }

        protected virtual void OnDisplayItemsChanging(object[] objectWrappers)
        {
            if (objectWrappers != null)
            {
                foreach (object objectWrapper in objectWrappers)
                {
                    if (objectWrapper is CollectionItemWrapper<TItem>)
                    {
                        ((CollectionItemWrapper<TItem>)objectWrapper).RefreshContent -= new EventHandler(CollectionEditorDlg_Refresh);
                        ((CollectionItemWrapper<TItem>)objectWrapper).PropertyChanged -= new PropertyChangedHandler(CollectionEditorDlg_PropertyChanged);
                    }
                }
            }
        }

        protected virtual void OnDisplayItemsChanged(object[] objectWrappers)
        {
            if (objectWrappers != null)
            {
                foreach (object objectWrapper in objectWrappers)
                {
                    if (objectWrapper is CollectionItemWrapper<TItem>)
                    {
                        ((CollectionItemWrapper<TItem>)objectWrapper).RefreshContent += new EventHandler(CollectionEditorDlg_Refresh);
                        ((CollectionItemWrapper<TItem>)objectWrapper).PropertyChanged += new PropertyChangedHandler(CollectionEditorDlg_PropertyChanged);
                    }
                }
            }
            // Add, Remove and Copy stay enabled only for zero or one displayed wrapper. For
            // example, two selected rows disable them, and an empty selection (length 0) enables
            // them.
            btCreate.Enabled = btRemove.Enabled = btClone.Enabled = (objectWrappers != null && objectWrappers.Length <= 1);
        }

        void CollectionEditorDlg_PropertyChanged(object sender, PropertyChangedArgs args)
        {
            PropertyValueChanged(args.Property);
        }

        void CollectionEditorDlg_Refresh(object sender, EventArgs e)
        {
            pGrid.Refresh();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clears `IsDirty` before closing, so callers read false after Cancel; the changes already
        /// made to `m_list` are not reverted here.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            IsDirty = false;
            Close();
        }

        /// <summary>
        /// Clearing the selection and redisplaying passes an empty array to the grid, which
        /// detaches the event handlers from every wrapper that was shown.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            lstTupples.SelectedIndices.Clear();
            DisplaySelectedItems();
            base.OnClosed(e);
        }

        protected virtual void OnSelectedIndexChanged()
        {
            DisplaySelectedItems();
        }

        private void lstTupples_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSelectedIndexChanged();
        }

        private void btUp_Click(object sender, EventArgs e)
        {
            OnBtUpClick();
        }

        private void btDown_Click(object sender, EventArgs e)
        {
            OnBtDownClick();
        }

        private void btCreate_Click(object sender, EventArgs e)
        {
            OnBtCreateClick();
        }

        private void btRemove_Click(object sender, EventArgs e)
        {
            OnBtRemoveClick();
        }

        private void btClone_Click(object sender, EventArgs e)
        {
            OnBtCloneClick();
        }

        /// <summary>
        /// Appends the new item to `m_list` and as the last row, then selects it. Throws when
        /// `CreateItem` yields null; does nothing when `m_list` is null.
        /// </summary>
        protected virtual void OnBtCreateClick()
        {
            if (m_list != null)
            {
                TItem newItem = CreateItem();
                if (newItem != null)
                {
                    m_list.Add(newItem);

                    this.BeginUpdate();
                    this.m_items.Add(newItem, GetItemString(newItem));
                    this.EndUpdate();

                    this.SelectIndex(this.m_items.Count - 1);

                    IsDirty = true;
                }
                else
                {
                    throw new Exception("Failed to insert new instance.");
                }
            }
        }

        /// <summary>
        /// Removes the first selected item from `m_list` and its row, then reloads every row. The
        /// selection moves to the previous index. For example, removing index 2 of three selects
        /// index 1, and removing index 0 keeps index 0. Throws with a localized message when
        /// `m_list.Remove` returns false.
        /// </summary>
        protected virtual void OnBtRemoveClick()
        {
            int index = SelectedIndex;
            if (m_list != null && index > -1)
            {
                TItem itemToRemove = this.m_items[index];
                if (itemToRemove != null)
                {
                    if (m_list.Remove(itemToRemove))
                    {
                        this.BeginUpdate();
                        this.m_items.RemoveAt(index);
                        this.EndUpdate();

                        // Steps back one place except at the top, so the selection stays in range
                        // after the list shrinks.
                        index -= (index > 0 ? 1 : 0);
                        this.LoadItems(index);

                        IsDirty = true;
                    }
                    else
                    {
                        throw new Exception(string.Format(CServiceManager.Instance.ApplicationResourceReader.GetString("", "CollectionEditorDlg.RemoveFailed"), GetItemName()));
                    }
                }
            }
        }

        /// <summary>
        /// Unlike create, a null clone is ignored without an error; a non-null clone is appended
        /// and selected as the last row.
        /// </summary>
        protected virtual void OnBtCloneClick()
        {
            int index = this.SelectedIndex;
            if (m_list != null && index > -1)
            {
                TItem refItem = this.m_items[index];
                TItem newItem = CloneItem(refItem);
                if (newItem != null)
                {
                    m_list.Add(newItem);

                    this.BeginUpdate();
                    this.m_items.Add(newItem, GetItemString(newItem));
                    this.EndUpdate();

                    this.SelectIndex(this.m_items.Count - 1);

                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Moves the item one place down by removing it and inserting it one index later. For
        /// example, with `[A,B,C]` and A selected at 0, removing gives `[B,C]`, inserting at 1
        /// gives `[B,A,C]`, and index 1 is selected. The last row cannot move down.
        /// </summary>
        protected virtual void OnBtDownClick()
        {
            int index = this.SelectedIndex;
            if (m_list != null && index > -1 && index < (this.m_items.Count - 1))
            {
                TItem refObj = this.m_items[index];
                m_list.Remove(refObj);
                ++index;
                m_list.Insert(index, refObj);
                this.m_items.Move(index, refObj);
                this.SelectIndex(index);
                IsDirty = true;
            }
        }

        /// <summary>
        /// The mirror of `OnBtDownClick`: with `[A,B,C]` and C selected at 2, the result is
        /// `[A,C,B]` with index 1 selected. Row 0 cannot move up.
        /// </summary>
        protected virtual void OnBtUpClick()
        {
            int index = this.SelectedIndex;
            if (m_list != null && index > 0)
            {
                TItem refObj = this.m_items[index];
                m_list.Remove(refObj);
                --index;
                m_list.Insert(index, refObj);
                this.m_items.Move(index, refObj);
                this.SelectIndex(index);
                IsDirty = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the form: the item list with Up/Down on its right and Add/Remove/Copy below it
        /// in the left split pane, the property grid in the right pane, and OK/Cancel in a bottom
        /// panel. The button and label texts set here are replaced by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btRemove = new System.Windows.Forms.Button();
            this.lstTupples = new System.Windows.Forms.ListView();
            this.chId = new System.Windows.Forms.ColumnHeader();
            this.chItem = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.pGrid = new ELDENIA.ADK.UI.PropertyGridEx();
            this.btCreate = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btDown = new System.Windows.Forms.Button();
            this.btUp = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btClone = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btRemove
            // 
            this.btRemove.Location = new System.Drawing.Point(69, 3);
            this.btRemove.Name = "btRemove";
            this.btRemove.Size = new System.Drawing.Size(60, 22);
            this.btRemove.TabIndex = 18;
            this.btRemove.TabStop = false;
            this.btRemove.Text = "Remove";
            this.btRemove.UseVisualStyleBackColor = true;
            this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
            // 
            // lstTupples
            // 
            this.lstTupples.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstTupples.FullRowSelect = true;
            this.lstTupples.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstTupples.HideSelection = false;
            this.lstTupples.Location = new System.Drawing.Point(0, 13);
            this.lstTupples.MultiSelect = false;
            this.lstTupples.Name = "lstTupples";
            this.lstTupples.Size = new System.Drawing.Size(199, 258);
            this.lstTupples.TabIndex = 13;
            this.lstTupples.UseCompatibleStateImageBehavior = false;
            this.lstTupples.View = System.Windows.Forms.View.Details;
            this.lstTupples.SelectedIndexChanged += new System.EventHandler(this.lstTupples_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "Members:";
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(496, 3);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 15;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(415, 3);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 14;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 13);
            this.label2.TabIndex = 19;
            this.label2.Text = "Properties:";
            // 
            // pGrid
            // 
            this.pGrid.AllowDrop = true;
            this.pGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pGrid.Location = new System.Drawing.Point(0, 13);
            this.pGrid.Name = "pGrid";
            this.pGrid.Size = new System.Drawing.Size(348, 288);
            this.pGrid.TabIndex = 20;
            this.pGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pGrid_PropertyValueChanged);
            // 
            // btCreate
            // 
            this.btCreate.Location = new System.Drawing.Point(3, 3);
            this.btCreate.Name = "btCreate";
            this.btCreate.Size = new System.Drawing.Size(60, 22);
            this.btCreate.TabIndex = 17;
            this.btCreate.TabStop = false;
            this.btCreate.Text = "Add";
            this.btCreate.UseVisualStyleBackColor = true;
            this.btCreate.Click += new System.EventHandler(this.btCreate_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.lstTupples);
            this.splitContainer1.Panel1.Controls.Add(this.panel3);
            this.splitContainer1.Panel1.Controls.Add(this.panel2);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.pGrid);
            this.splitContainer1.Panel2.Controls.Add(this.label2);
            this.splitContainer1.Size = new System.Drawing.Size(584, 301);
            this.splitContainer1.SplitterDistance = 226;
            this.splitContainer1.SplitterWidth = 10;
            this.splitContainer1.TabIndex = 21;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btDown);
            this.panel3.Controls.Add(this.btUp);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(199, 13);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(27, 258);
            this.panel3.TabIndex = 21;
            // 
            // btDown
            // 
            this.btDown.Font = new System.Drawing.Font("Symbol", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.btDown.Location = new System.Drawing.Point(3, 61);
            this.btDown.Name = "btDown";
            this.btDown.Size = new System.Drawing.Size(21, 30);
            this.btDown.TabIndex = 22;
            this.btDown.Text = "Ú";
            this.btDown.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btDown.UseVisualStyleBackColor = true;
            this.btDown.Click += new System.EventHandler(this.btDown_Click);
            // 
            // btUp
            // 
            this.btUp.Font = new System.Drawing.Font("Symbol", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.btUp.Location = new System.Drawing.Point(3, 23);
            this.btUp.Name = "btUp";
            this.btUp.Size = new System.Drawing.Size(21, 32);
            this.btUp.TabIndex = 21;
            this.btUp.Text = "Ù";
            this.btUp.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btUp.UseVisualStyleBackColor = true;
            this.btUp.Click += new System.EventHandler(this.btUp_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btClone);
            this.panel2.Controls.Add(this.btRemove);
            this.panel2.Controls.Add(this.btCreate);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 271);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(226, 30);
            this.panel2.TabIndex = 16;
            // 
            // btClone
            // 
            this.btClone.Location = new System.Drawing.Point(135, 3);
            this.btClone.Name = "btClone";
            this.btClone.Size = new System.Drawing.Size(60, 22);
            this.btClone.TabIndex = 19;
            this.btClone.TabStop = false;
            this.btClone.Text = "Copy";
            this.btClone.UseVisualStyleBackColor = true;
            this.btClone.Click += new System.EventHandler(this.btClone_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btOK);
            this.panel1.Controls.Add(this.btCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 301);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(584, 30);
            this.panel1.TabIndex = 22;
            // 
            // CollectionEditorDlg
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(584, 331);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CollectionEditorDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Collection Editor";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
