namespace ELDENIA.Arena.UI.Visualization
{
    partial class LevelGauge
    {
        private System.ComponentModel.IContainer components;

        public TB.Instruments.SlidingScale slidingScale1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.slidingScale1 = new TB.Instruments.SlidingScale();
            this.SuspendLayout();
            // 
            // slidingScale1
            // 
            this.slidingScale1.BackColor = System.Drawing.Color.White;
            this.slidingScale1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.slidingScale1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.slidingScale1.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.slidingScale1.Location = new System.Drawing.Point(0, 20);
            this.slidingScale1.Name = "slidingScale1";
            this.slidingScale1.Size = new System.Drawing.Size(185, 144);
            this.slidingScale1.TabIndex = 0;
            this.slidingScale1.Value = 40D;
            this.slidingScale1.BackColorChanged += new System.EventHandler(this.slidingScale1_BackColorChanged);
            this.slidingScale1.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.slidingScale1_QueryContinueDrag);
            this.slidingScale1.DoubleClick += new System.EventHandler(this.slidingScale1_DoubleClick);
            this.slidingScale1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.slidingScale1_KeyDown);
            this.slidingScale1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.slidingScale1_MouseClick);
            // 
            // LevelGauge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.slidingScale1);
            this.DisplayName = "Level Gauge";
            this.IconKey = "level";
            this.Name = ControlId;
            this.Size = new System.Drawing.Size(185, 164);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
