namespace Demetra
{
    partial class FormSingleAnalysisWizard
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "Choose a series"}, -1, System.Drawing.Color.Blue, System.Drawing.Color.Empty, null);
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem(new string[] {
            "Choose a method"}, -1, System.Drawing.Color.Gray, System.Drawing.Color.Empty, null);
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem(new string[] {
            "Choose a specification"}, -1, System.Drawing.Color.Gray, System.Drawing.Color.Empty, null);
            System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem(new string[] {
            "Finishing"}, -1, System.Drawing.Color.Gray, System.Drawing.Color.Empty, null);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSingleAnalysisWizard));
            this.nuiPanel1 = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.nuiFinishing = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.nCancel = new Nevron.UI.WinForm.Controls.NButton();
            this.nOK = new Nevron.UI.WinForm.Controls.NButton();
            this.nAdd = new Nevron.UI.WinForm.Controls.NCheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.nameTB = new Nevron.UI.WinForm.Controls.NTextBox();
            this.nuiPanelMethod = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.nRadioButtonX12 = new Nevron.UI.WinForm.Controls.NRadioButton();
            this.nRadioButtonTramo = new Nevron.UI.WinForm.Controls.NRadioButton();
            this.nuiPanelSeries = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.TsBrowsers = new NTSBrowsers.Browsers();
            this.tsProperties = new NPrileRix.TSProperties();
            this.specSelectionControl1 = new SpecSelectionControl();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.taskList = new Nevron.UI.WinForm.Controls.NListView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.helpTB = new System.Windows.Forms.RichTextBox();
            this.nuiPanel1.SuspendLayout();
            this.nuiFinishing.SuspendLayout();
            this.nuiPanelMethod.SuspendLayout();
            this.nuiPanelSeries.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // nuiPanel1
            // 
            this.nuiPanel1.Border.Style = Nevron.UI.BorderStyle3D.Flat;
            this.nuiPanel1.Controls.Add(this.nuiFinishing);
            this.nuiPanel1.Controls.Add(this.nuiPanelMethod);
            this.nuiPanel1.Controls.Add(this.nuiPanelSeries);
            this.nuiPanel1.Controls.Add(this.specSelectionControl1);
            this.nuiPanel1.Controls.Add(this.splitContainer2);
            this.nuiPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nuiPanel1.Location = new System.Drawing.Point(0, 0);
            this.nuiPanel1.Name = "nuiPanel1";
            this.nuiPanel1.Size = new System.Drawing.Size(821, 577);
            this.nuiPanel1.TabIndex = 1;
            this.nuiPanel1.Text = "nuiPanel1";
            // 
            // nuiFinishing
            // 
            this.nuiFinishing.Controls.Add(this.nCancel);
            this.nuiFinishing.Controls.Add(this.nOK);
            this.nuiFinishing.Controls.Add(this.nAdd);
            this.nuiFinishing.Controls.Add(this.label1);
            this.nuiFinishing.Controls.Add(this.nameTB);
            this.nuiFinishing.Location = new System.Drawing.Point(507, 235);
            this.nuiFinishing.Name = "nuiFinishing";
            this.nuiFinishing.Size = new System.Drawing.Size(248, 149);
            this.nuiFinishing.TabIndex = 10;
            this.nuiFinishing.Text = "nuiPanel3";
            // 
            // nCancel
            // 
            this.nCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.nCancel.Location = new System.Drawing.Point(68, 106);
            this.nCancel.Name = "nCancel";
            this.nCancel.Size = new System.Drawing.Size(63, 23);
            this.nCancel.TabIndex = 4;
            this.nCancel.Text = "Cancel";
            this.nCancel.UseVisualStyleBackColor = false;
            this.nCancel.Click += new System.EventHandler(this.nCancel_Click);
            // 
            // nOK
            // 
            this.nOK.Location = new System.Drawing.Point(141, 106);
            this.nOK.Name = "nOK";
            this.nOK.Size = new System.Drawing.Size(63, 23);
            this.nOK.TabIndex = 3;
            this.nOK.Text = "OK";
            this.nOK.UseVisualStyleBackColor = false;
            this.nOK.Click += new System.EventHandler(this.nOK_Click);
            // 
            // nAdd
            // 
            this.nAdd.AutoSize = true;
            this.nAdd.ButtonProperties.BorderOffset = 2;
            this.nAdd.Location = new System.Drawing.Point(19, 59);
            this.nAdd.Name = "nAdd";
            this.nAdd.Size = new System.Drawing.Size(112, 17);
            this.nAdd.TabIndex = 2;
            this.nAdd.Text = "Add to workspace";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Name:";
            // 
            // nameTB
            // 
            this.nameTB.Location = new System.Drawing.Point(88, 17);
            this.nameTB.Name = "nameTB";
            this.nameTB.Size = new System.Drawing.Size(116, 18);
            this.nameTB.TabIndex = 0;
            // 
            // nuiPanelMethod
            // 
            this.nuiPanelMethod.Border.Style = Nevron.UI.BorderStyle3D.Flat;
            this.nuiPanelMethod.Controls.Add(this.nRadioButtonX12);
            this.nuiPanelMethod.Controls.Add(this.nRadioButtonTramo);
            this.nuiPanelMethod.Location = new System.Drawing.Point(484, 16);
            this.nuiPanelMethod.Name = "nuiPanelMethod";
            this.nuiPanelMethod.Size = new System.Drawing.Size(286, 95);
            this.nuiPanelMethod.TabIndex = 2;
            this.nuiPanelMethod.Text = "nuiPanel2";
            this.nuiPanelMethod.Visible = false;
            // 
            // nRadioButtonX12
            // 
            this.nRadioButtonX12.AutoSize = true;
            this.nRadioButtonX12.ButtonProperties.BorderOffset = 2;
            this.nRadioButtonX12.Location = new System.Drawing.Point(21, 36);
            this.nRadioButtonX12.Name = "nRadioButtonX12";
            this.nRadioButtonX12.Size = new System.Drawing.Size(44, 17);
            this.nRadioButtonX12.TabIndex = 2;
            this.nRadioButtonX12.Text = "X12";
            this.nRadioButtonX12.CheckedChanged += new System.EventHandler(this.nRadioButtonX12_CheckedChanged);
            // 
            // nRadioButtonTramo
            // 
            this.nRadioButtonTramo.AutoSize = true;
            this.nRadioButtonTramo.ButtonProperties.BorderOffset = 2;
            this.nRadioButtonTramo.Location = new System.Drawing.Point(21, 13);
            this.nRadioButtonTramo.Name = "nRadioButtonTramo";
            this.nRadioButtonTramo.Size = new System.Drawing.Size(82, 17);
            this.nRadioButtonTramo.TabIndex = 0;
            this.nRadioButtonTramo.Text = "TramoSeats";
            this.nRadioButtonTramo.CheckedChanged += new System.EventHandler(this.nRadioButtonTramo_CheckedChanged);
            // 
            // nuiPanelSeries
            // 
            this.nuiPanelSeries.Border.Style = Nevron.UI.BorderStyle3D.Flat;
            this.nuiPanelSeries.Controls.Add(this.splitContainer1);
            this.nuiPanelSeries.Location = new System.Drawing.Point(239, 16);
            this.nuiPanelSeries.Name = "nuiPanelSeries";
            this.nuiPanelSeries.Size = new System.Drawing.Size(226, 368);
            this.nuiPanelSeries.TabIndex = 3;
            this.nuiPanelSeries.Text = "nuiPanel2";
            this.nuiPanelSeries.Visible = false;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(10);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.TsBrowsers);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tsProperties);
            this.splitContainer1.Size = new System.Drawing.Size(226, 368);
            this.splitContainer1.SplitterDistance = 228;
            this.splitContainer1.TabIndex = 1;
            // 
            // TsBrowsers
            // 
            this.TsBrowsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TsBrowsers.Location = new System.Drawing.Point(0, 0);
            this.TsBrowsers.Name = "TsBrowsers";
            this.TsBrowsers.Size = new System.Drawing.Size(226, 228);
            this.TsBrowsers.TabIndex = 0;
            this.TsBrowsers.SelectedTS += new PrileRix.TSEventUI(this.TsBrowsers_SelectedTS);
            // 
            // tsProperties
            // 
            this.tsProperties.AllowDrop = true;
            this.tsProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsProperties.Location = new System.Drawing.Point(0, 0);
            this.tsProperties.Name = "tsProperties";
            this.tsProperties.Size = new System.Drawing.Size(226, 136);
            this.tsProperties.TabIndex = 1;
            this.tsProperties.ToolWindowLayout = false;
            this.tsProperties.TS = null;
            this.tsProperties.TSToolTip = PrileRix.TSToolTipType.None;
            // 
            // specSelectionControl1
            // 
            this.specSelectionControl1.Location = new System.Drawing.Point(581, 130);
            this.specSelectionControl1.Method = CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.Undefined;
            this.specSelectionControl1.Name = "specSelectionControl1";
            this.specSelectionControl1.Size = new System.Drawing.Size(174, 94);
            this.specSelectionControl1.Specification = null;
            this.specSelectionControl1.TabIndex = 1;
            this.specSelectionControl1.Visible = false;
            this.specSelectionControl1.SpecChanged += new SpecSelectionControl.SpecChanging(this.specSelectionControl1_SpecChanged);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Left;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.taskList);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.helpTB);
            this.splitContainer2.Size = new System.Drawing.Size(199, 577);
            this.splitContainer2.SplitterDistance = 414;
            this.splitContainer2.TabIndex = 7;
            // 
            // taskList
            // 
            this.taskList.AlternateRowColorBackColor = System.Drawing.Color.Empty;
            this.taskList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
            this.taskList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.taskList.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.taskList.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.taskList.HideSelection = false;
            listViewItem1.Checked = true;
            listViewItem1.StateImageIndex = 1;
            listViewItem2.Checked = true;
            listViewItem2.StateImageIndex = 1;
            listViewItem3.Checked = true;
            listViewItem3.StateImageIndex = 1;
            this.taskList.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3,
            listViewItem4});
            this.taskList.Location = new System.Drawing.Point(0, 0);
            this.taskList.MultiSelect = false;
            this.taskList.Name = "taskList";
            this.taskList.Size = new System.Drawing.Size(199, 414);
            this.taskList.StateImageList = this.imageList1;
            this.taskList.TabIndex = 0;
            this.taskList.UseCompatibleStateImageBehavior = false;
            this.taskList.View = System.Windows.Forms.View.List;
            this.taskList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.taskList_ItemSelectionChanged);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Checked.ico");
            this.imageList1.Images.SetKeyName(1, "Todo.ico");
            // 
            // helpTB
            // 
            this.helpTB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.helpTB.Location = new System.Drawing.Point(0, 0);
            this.helpTB.Name = "helpTB";
            this.helpTB.Size = new System.Drawing.Size(199, 159);
            this.helpTB.TabIndex = 0;
            this.helpTB.Text = "";
            // 
            // FormSingleAnalysisWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(821, 577);
            this.Controls.Add(this.nuiPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSingleAnalysisWizard";
            this.Sizable = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Single analysis Wizard";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormAnalysisWizard_FormClosed);
            this.nuiPanel1.ResumeLayout(false);
            this.nuiFinishing.ResumeLayout(false);
            this.nuiFinishing.PerformLayout();
            this.nuiPanelMethod.ResumeLayout(false);
            this.nuiPanelMethod.PerformLayout();
            this.nuiPanelSeries.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Nevron.UI.WinForm.Controls.NUIPanel nuiPanel1;
        private NTSBrowsers.Browsers TsBrowsers;
        private Nevron.UI.WinForm.Controls.NUIPanel nuiPanelMethod;
        private Nevron.UI.WinForm.Controls.NRadioButton nRadioButtonTramo;
        private SpecSelectionControl specSelectionControl1;
        private Nevron.UI.WinForm.Controls.NUIPanel nuiPanelSeries;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private NPrileRix.TSProperties tsProperties;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private Nevron.UI.WinForm.Controls.NListView taskList;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.RichTextBox helpTB;
        private Nevron.UI.WinForm.Controls.NUIPanel nuiFinishing;
        private Nevron.UI.WinForm.Controls.NButton nCancel;
        private Nevron.UI.WinForm.Controls.NButton nOK;
        private Nevron.UI.WinForm.Controls.NCheckBox nAdd;
        private System.Windows.Forms.Label label1;
        private Nevron.UI.WinForm.Controls.NTextBox nameTB;
        private Nevron.UI.WinForm.Controls.NRadioButton nRadioButtonX12;
    }
}
