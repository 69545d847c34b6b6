namespace Demetra
{
    partial class AnalysisControl
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.nNavigationPane1 = new Nevron.UI.WinForm.Controls.NNavigationPane();
            this.nNavigationPaneBandSpec = new Nevron.UI.WinForm.Controls.NNavigationPaneBand();
            this.specSelectionControl1 = new Demetra.SpecSelectionControl();
            this.nNavigationPaneBandSeries = new Nevron.UI.WinForm.Controls.NNavigationPaneBand();
            this.tsChart1 = new NPrileRix.TSChart();
            this.nSplitter1 = new Nevron.UI.WinForm.Controls.NSplitter();
            this.nuiPanel1 = new Nevron.UI.WinForm.Controls.NUIPanel();
            ((System.ComponentModel.ISupportInitialize)(this.nNavigationPane1)).BeginInit();
            this.nNavigationPane1.SuspendLayout();
            this.nNavigationPaneBandSpec.SuspendLayout();
            this.nNavigationPaneBandSeries.SuspendLayout();
            this.SuspendLayout();
            // 
            // nNavigationPane1
            // 
            this.nNavigationPane1.ButtonsPreferredHeight = -38;
            this.nNavigationPane1.CaptionItem.Style.TextRenderMode = Nevron.UI.TextRenderMode.GDI;
            this.nNavigationPane1.CaptionItem.Text = "Series";
            this.nNavigationPane1.Controls.Add(this.nNavigationPaneBandSeries);
            this.nNavigationPane1.Controls.Add(this.nNavigationPaneBandSpec);
            this.nNavigationPane1.Dock = System.Windows.Forms.DockStyle.Left;
            this.nNavigationPane1.Location = new System.Drawing.Point(0, 0);
            this.nNavigationPane1.Name = "nNavigationPane1";
            this.nNavigationPane1.SelectedIndex = 0;
            this.nNavigationPane1.Size = new System.Drawing.Size(318, 549);
            this.nNavigationPane1.TabIndex = 0;
            this.nNavigationPane1.Text = "nNavigationPane1";
            // 
            // nNavigationPaneBandSpec
            // 
            this.nNavigationPaneBandSpec.Controls.Add(this.specSelectionControl1);
            this.nNavigationPaneBandSpec.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nNavigationPaneBandSpec.Image = global::Demetra.Properties.Resources.wooden_box_label;
            this.nNavigationPaneBandSpec.Location = new System.Drawing.Point(1, 26);
            this.nNavigationPaneBandSpec.Name = "nNavigationPaneBandSpec";
            this.nNavigationPaneBandSpec.Size = new System.Drawing.Size(316, 420);
            this.nNavigationPaneBandSpec.SmallImage = global::Demetra.Properties.Resources.wooden_box_label;
            this.nNavigationPaneBandSpec.TabIndex = 3;
            this.nNavigationPaneBandSpec.Text = "Specification";
            // 
            // specSelectionControl1
            // 
            this.specSelectionControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.specSelectionControl1.Location = new System.Drawing.Point(0, 0);
            this.specSelectionControl1.Method = CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.X12;
            this.specSelectionControl1.Name = "specSelectionControl1";
            this.specSelectionControl1.Size = new System.Drawing.Size(316, 420);
            this.specSelectionControl1.TabIndex = 0;
            this.specSelectionControl1.SpecChanged += new Demetra.SpecSelectionControl.SpecChanging(this.specSelectionControl1_SpecChanged);
            // 
            // nNavigationPaneBandSeries
            // 
            this.nNavigationPaneBandSeries.Controls.Add(this.tsChart1);
            this.nNavigationPaneBandSeries.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nNavigationPaneBandSeries.Image = global::Demetra.Properties.Resources.chart_line;
            this.nNavigationPaneBandSeries.Location = new System.Drawing.Point(1, 26);
            this.nNavigationPaneBandSeries.Name = "nNavigationPaneBandSeries";
            this.nNavigationPaneBandSeries.Size = new System.Drawing.Size(316, 420);
            this.nNavigationPaneBandSeries.SmallImage = global::Demetra.Properties.Resources.chart_line;
            this.nNavigationPaneBandSeries.TabIndex = 2;
            this.nNavigationPaneBandSeries.Text = "Series";
            // 
            // tsChart1
            // 
            this.tsChart1.AllowDrop = true;
            this.tsChart1.ColorScheme = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Blue,
        System.Drawing.Color.Red,
        System.Drawing.Color.Green,
        System.Drawing.Color.Gray,
        System.Drawing.Color.LightBlue,
        System.Drawing.Color.Orange,
        System.Drawing.Color.LightGreen};
            this.tsChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsChart1.Location = new System.Drawing.Point(0, 0);
            this.tsChart1.Name = "tsChart1";
            this.tsChart1.Size = new System.Drawing.Size(316, 420);
            this.tsChart1.TabIndex = 0;
            this.tsChart1.ToolWindowLayout = false;
            this.tsChart1.TSToolTip = PrileRix.TSToolTipType.None;  
            this.tsChart1.UpdateMode = PrileRix.TSUpdateMode.None;
            this.tsChart1.Changed += new PrileRix.TSControlEvent(this.tsChart1_Changed);
            // 
            // nSplitter1
            // 
            this.nSplitter1.Location = new System.Drawing.Point(318, 0);
            this.nSplitter1.MinimumSize = new System.Drawing.Size(5, 34);
            this.nSplitter1.Name = "nSplitter1";
            this.nSplitter1.Size = new System.Drawing.Size(5, 549);
            this.nSplitter1.TabIndex = 1;
            this.nSplitter1.TabStop = false;
            // 
            // nuiPanel1
            // 
            this.nuiPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nuiPanel1.Location = new System.Drawing.Point(323, 0);
            this.nuiPanel1.Name = "nuiPanel1";
            this.nuiPanel1.Size = new System.Drawing.Size(451, 549);
            this.nuiPanel1.TabIndex = 2;
            this.nuiPanel1.Text = "nuiPanel1";
            // 
            // AnalysisControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nuiPanel1);
            this.Controls.Add(this.nSplitter1);
            this.Controls.Add(this.nNavigationPane1);
            this.Name = "AnalysisControl";
            this.Size = new System.Drawing.Size(774, 549);
            ((System.ComponentModel.ISupportInitialize)(this.nNavigationPane1)).EndInit();
            this.nNavigationPane1.ResumeLayout(false);
            this.nNavigationPaneBandSpec.ResumeLayout(false);
            this.nNavigationPaneBandSeries.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Nevron.UI.WinForm.Controls.NNavigationPane nNavigationPane1;
        private Nevron.UI.WinForm.Controls.NNavigationPaneBand nNavigationPaneBandSpec;
        private Nevron.UI.WinForm.Controls.NNavigationPaneBand nNavigationPaneBandSeries;
        private Nevron.UI.WinForm.Controls.NSplitter nSplitter1;
        private NPrileRix.TSChart tsChart1;
        private SpecSelectionControl specSelectionControl1; 
        private Nevron.UI.WinForm.Controls.NUIPanel nuiPanel1;
    }
}
