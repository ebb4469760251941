/*
 * Hosts dashboard controls in a layout panel and passes simulation lifecycle calls on to them.
 * InitSimulation and FinishSimulation walk AllControls and hand the runtime state to each
 * DashboardControl, and errors during finishing are reported per control. Dropping resource-file
 * data onto an unlocked panel inserts a picture control that shows the first item's named
 * resource.
 */
using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena3D.Design;

namespace ELDENIA.Arena.UI.Visualization
{
    public class DashboardPanel : LayoutPanel
    {
        public DashboardPanel()
        {
            InitializeComponent();
        }

        protected override LayoutPanel CreatePanel()
        {
            return new DashboardPanel();
        }

        public void InitSimulation(RuntimeState state)
        {
            // Exceptions are not caught here, so one failing control stops the loop and the
            // exception reaches the caller, unlike in FinishSimulation.
            foreach (LayoutControl control in this.AllControls)
                if (control is DashboardControl)
                    ((DashboardControl)control).InitSimulation(state);
        }

        public void FinishSimulation(RuntimeState state)
        {
            // Each control's failure is caught and reported, so the remaining controls still get
            // FinishSimulation.
            foreach (LayoutControl control in this.AllControls)
                if (control is DashboardControl)
                    try
                    {
                        ((DashboardControl)control).FinishSimulation(state);
                    }
                    catch (Exception ex)
                    {
                        CReports.ReportError(ex);
                    }
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            // Copy is offered only when the first dragged item is a resource file. Otherwise the
            // effect left by the base handler stands.
            if (!this.Locked && drgevent.Data.GetDataPresent(DtoHelper.FormatName))
            {
                DataItem[] items = DtoHelper.DataItemsFromDataObject(drgevent.Data);
                if (items != null && items.Length > 0 && items[0].FullClassName == typeof(ResourceFile).FullName)
                    drgevent.Effect = DragDropEffects.Copy;
            }
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            if (!Locked && drgevent.Data.GetDataPresent(DtoHelper.FormatName))
            {
                DataItem[] items = DtoHelper.DataItemsFromDataObject(drgevent.Data);
                if (items != null && items.Length > 0)
                {
                    DataItem item = items[0];
                    // Items without a Name tag are ignored, so no picture control is inserted
                    // without a resource.
                    if (item.FullClassName == typeof(ResourceFile).FullName && item.Tags != null)
                        if (item.Tags.ContainsKey("Name"))
                        {
                            // The image resource is set through this.Control right after
                            // insertion, and the cast expects picture control properties there.
                            this.ActionInsertControl(new LayoutControlType(typeof(PictureControl).Name, null));
                            ((PictureControlProperties)this.Control.Properties).ImageResource = (string)item.Tags["Name"];
                        }
                }
            }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// AllowDrop must stay true or the drag handlers above never run.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // 
            // DashboardPanel
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DashboardPanel";
            this.Size = new System.Drawing.Size(349, 283);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
