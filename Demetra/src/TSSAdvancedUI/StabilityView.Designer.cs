namespace TSSAdvancedUI
{
    partial class StabilityView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StabilityView));
            this.siChart = new Nevron.Chart.WinForm.NChartControl();
            this.nPopupChart = new Nevron.UI.WinForm.Controls.NPopup();
            this.SuspendLayout();
            // 
            // siChart
            // 
            this.siChart.AutoRefresh = false;
            this.siChart.BackColor = System.Drawing.SystemColors.Control;
            this.siChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.siChart.InputKeys = new System.Windows.Forms.Keys[0];
            this.siChart.Location = new System.Drawing.Point(0, 0);
            this.siChart.Name = "siChart";
            this.siChart.Size = new System.Drawing.Size(351, 248);
            this.siChart.State = ((Nevron.Chart.WinForm.NState)(resources.GetObject("siChart.State")));
            this.siChart.TabIndex = 0;
            this.siChart.Text = "nChart";
            this.siChart.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.siChart_MouseDoubleClick);
            // 
            // nPopupChart
            // 
            this.nPopupChart.AnimationInfo = new Nevron.UI.NPopupAnimationInfo(15, 15, true, false);
            this.nPopupChart.Location = new System.Drawing.Point(0, 0);
            this.nPopupChart.PlacementInfo.Mode = Nevron.UI.PopupPlacement.TopLeft;
            this.nPopupChart.SizeStyle = Nevron.UI.PopupSizeStyle.HostedControlSize;
            this.nPopupChart.TopMost = false;
            this.nPopupChart.Closed += new System.EventHandler(this.nPopupChart_Closed);
            // 
            // StabilityView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.siChart);
            this.Name = "StabilityView";
            this.Size = new System.Drawing.Size(351, 248);
            this.Load += new System.EventHandler(this.StabilityView_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private Nevron.Chart.WinForm.NChartControl siChart;
        private Nevron.UI.WinForm.Controls.NPopup nPopupChart;
    }
}
