/*
 * Collects seasonal-adjustment items for a multi-processing through a five-step dialog: pick
 * series in tsList, pick a method with the radio buttons, pick a specification in
 * specSelectionControl1, then turn each selected series into a row of saList that pairs it with
 * that specification. taskList drives navigation, and selecting one of its entries runs Series,
 * Method, Spec, Add or End, but only when that entry's Tag, kept by Enable, is true. Change
 * handlers on tsList, the radio buttons and the spec control open the next step in turn. Add can
 * be reached many times; it appends rows and clears the selection, so the user can loop back with
 * other series and another specification. OK copies the name, the two flags and the remaining rows
 * into fields that the caller reads through the public properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NPrileRix;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace Demetra
{
    /// <summary>
    /// A fixed-size dialog. Its result is read from ProcessingName, AddToWorkspace, Execute and
    /// Items after ShowDialog returns OK.
    /// </summary>
    public class FormMultiAnalysisWizard : Nevron.UI.WinForm.Controls.NForm {
        #region UI
        private System.ComponentModel.IContainer components;
        private Nevron.UI.WinForm.Controls.NUIPanel nuiPanel1;
        private Nevron.UI.WinForm.Controls.NUIPanel nuiPanelMethod;
        private Nevron.UI.WinForm.Controls.NRadioButton nRadioButtonTramo;
        private Nevron.UI.WinForm.Controls.NUIPanel nuiPanelSeries;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private NTSBrowsers.Browsers TsBrowsers;
        private SpecSelectionControl specSelectionControl1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private Nevron.UI.WinForm.Controls.NListView taskList;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.RichTextBox helpTB;
        private Nevron.UI.WinForm.Controls.NUIPanel nuiItemsPanel;
        private Nevron.UI.WinForm.Controls.NListView saList;
        private System.Windows.Forms.ColumnHeader seriesHeader;
        private System.Windows.Forms.ColumnHeader specHeader;
        private Nevron.UI.WinForm.Controls.NStatusBar nStatusBar1;
        private Nevron.UI.WinForm.Controls.NStatusBarPanel nStatusBarPanel1;
        private Nevron.UI.WinForm.Controls.NGroupBox nGroupBox1;
        private Nevron.UI.WinForm.Controls.NUIPanel nuiPanel2;
        private NPrileRix.TSList tsList;
        private Nevron.UI.WinForm.Controls.NUIPanel nuiFinishing;
        private Nevron.UI.WinForm.Controls.NButton nOK;
        private Nevron.UI.WinForm.Controls.NCheckBox nAdd;
        private System.Windows.Forms.Label label1;
        private Nevron.UI.WinForm.Controls.NTextBox nameTB;
        private Nevron.UI.WinForm.Controls.NButton nCancel;
        private Nevron.UI.WinForm.Controls.NRadioButton nRadioButtonX12;
        private Nevron.UI.WinForm.Controls.NCheckBox nExecute;

        /// <summary>
        /// Disposing components also releases imageList1, which was created with that container.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "Choose series"}, -1, System.Drawing.Color.Black, System.Drawing.Color.Empty, null);
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem(new string[] {
            "Choose the method"}, -1, System.Drawing.Color.Gray, System.Drawing.Color.Empty, null);
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem(new string[] {
            "Choose the specifications"}, -1, System.Drawing.Color.Gray, System.Drawing.Color.Empty, null);
            System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem(new string[] {
            "Add items"}, -1, System.Drawing.Color.Gray, System.Drawing.Color.Empty, null);
            System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem(new string[] {
            "Finishing"}, -1, System.Drawing.Color.Gray, System.Drawing.Color.Empty, null);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMultiAnalysisWizard));
            this.nuiPanel1 = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.nuiFinishing = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.nExecute = new Nevron.UI.WinForm.Controls.NCheckBox();
            this.nCancel = new Nevron.UI.WinForm.Controls.NButton();
            this.nOK = new Nevron.UI.WinForm.Controls.NButton();
            this.nAdd = new Nevron.UI.WinForm.Controls.NCheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.nameTB = new Nevron.UI.WinForm.Controls.NTextBox();
            this.nuiItemsPanel = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.saList = new Nevron.UI.WinForm.Controls.NListView();
            this.seriesHeader = new System.Windows.Forms.ColumnHeader();
            this.specHeader = new System.Windows.Forms.ColumnHeader();
            this.nStatusBar1 = new Nevron.UI.WinForm.Controls.NStatusBar();
            this.nStatusBarPanel1 = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.nuiPanelMethod = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.nRadioButtonX12 = new Nevron.UI.WinForm.Controls.NRadioButton();
            this.nRadioButtonTramo = new Nevron.UI.WinForm.Controls.NRadioButton();
            this.nuiPanelSeries = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.TsBrowsers = new NTSBrowsers.Browsers();
            this.nGroupBox1 = new Nevron.UI.WinForm.Controls.NGroupBox();
            this.tsList = new NPrileRix.TSList();
            this.nuiPanel2 = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.specSelectionControl1 = new SpecSelectionControl();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.taskList = new Nevron.UI.WinForm.Controls.NListView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.helpTB = new System.Windows.Forms.RichTextBox();
            this.nuiPanel1.SuspendLayout();
            this.nuiFinishing.SuspendLayout();
            this.nuiItemsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nStatusBarPanel1)).BeginInit();
            this.nuiPanelMethod.SuspendLayout();
            this.nuiPanelSeries.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.nGroupBox1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // nuiPanel1
            // 
            this.nuiPanel1.Border.Style = Nevron.UI.BorderStyle3D.Etched;
            this.nuiPanel1.Controls.Add(this.nuiFinishing);
            this.nuiPanel1.Controls.Add(this.nuiItemsPanel);
            this.nuiPanel1.Controls.Add(this.nuiPanelMethod);
            this.nuiPanel1.Controls.Add(this.nuiPanelSeries);
            this.nuiPanel1.Controls.Add(this.specSelectionControl1);
            this.nuiPanel1.Controls.Add(this.splitContainer2);
            this.nuiPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nuiPanel1.Location = new System.Drawing.Point(0, 0);
            this.nuiPanel1.Name = "nuiPanel1";
            this.nuiPanel1.Size = new System.Drawing.Size(720, 370);
            this.nuiPanel1.TabIndex = 2;
            this.nuiPanel1.Text = "nuiPanel1";
            // 
            // nuiFinishing
            // 
            this.nuiFinishing.Controls.Add(this.nExecute);
            this.nuiFinishing.Controls.Add(this.nCancel);
            this.nuiFinishing.Controls.Add(this.nOK);
            this.nuiFinishing.Controls.Add(this.nAdd);
            this.nuiFinishing.Controls.Add(this.label1);
            this.nuiFinishing.Controls.Add(this.nameTB);
            this.nuiFinishing.Location = new System.Drawing.Point(460, 209);
            this.nuiFinishing.Name = "nuiFinishing";
            this.nuiFinishing.Size = new System.Drawing.Size(248, 149);
            this.nuiFinishing.TabIndex = 9;
            this.nuiFinishing.Text = "nuiPanel3";
            // 
            // nExecute
            // 
            this.nExecute.AutoSize = true;
            this.nExecute.ButtonProperties.BorderOffset = 2;
            this.nExecute.Checked = true;
            this.nExecute.CheckState = System.Windows.Forms.CheckState.Checked;
            this.nExecute.Location = new System.Drawing.Point(19, 83);
            this.nExecute.Name = "nExecute";
            this.nExecute.Size = new System.Drawing.Size(68, 17);
            this.nExecute.TabIndex = 5;
            this.nExecute.Text = "Execute ";
            // 
            // nCancel
            // 
            this.nCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.nCancel.Location = new System.Drawing.Point(73, 121);
            this.nCancel.Name = "nCancel";
            this.nCancel.Size = new System.Drawing.Size(63, 23);
            this.nCancel.TabIndex = 4;
            this.nCancel.Text = "Cancel";
            this.nCancel.UseVisualStyleBackColor = false;
            this.nCancel.Click += new System.EventHandler(this.nCancel_Click);
            // 
            // nOK
            // 
            this.nOK.Location = new System.Drawing.Point(146, 121);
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
            // nuiItemsPanel
            // 
            this.nuiItemsPanel.Controls.Add(this.saList);
            this.nuiItemsPanel.Controls.Add(this.nStatusBar1);
            this.nuiItemsPanel.Location = new System.Drawing.Point(253, 173);
            this.nuiItemsPanel.Name = "nuiItemsPanel";
            this.nuiItemsPanel.Size = new System.Drawing.Size(178, 77);
            this.nuiItemsPanel.TabIndex = 8;
            this.nuiItemsPanel.Text = "saItems";
            // 
            // saList
            // 
            this.saList.AlternateRowColorBackColor = System.Drawing.Color.Empty;
            this.saList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
            this.saList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.seriesHeader,
            this.specHeader});
            this.saList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.saList.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.saList.Location = new System.Drawing.Point(0, 0);
            this.saList.Name = "saList";
            this.saList.Size = new System.Drawing.Size(176, 53);
            this.saList.TabIndex = 1;
            this.saList.UseCompatibleStateImageBehavior = false;
            this.saList.View = System.Windows.Forms.View.Details;
            this.saList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.saList_KeyDown);
            // 
            // seriesHeader
            // 
            this.seriesHeader.Text = "Series";
            this.seriesHeader.Width = 259;
            // 
            // specHeader
            // 
            this.specHeader.Text = "Specification";
            this.specHeader.Width = 95;
            // 
            // nStatusBar1
            // 
            this.nStatusBar1.Location = new System.Drawing.Point(0, 53);
            this.nStatusBar1.Name = "nStatusBar1";
            this.nStatusBar1.Panels.AddRange(new Nevron.UI.WinForm.Controls.NStatusBarPanel[] {
            this.nStatusBarPanel1});
            this.nStatusBar1.ShowPanels = true;
            this.nStatusBar1.Size = new System.Drawing.Size(176, 22);
            this.nStatusBar1.TabIndex = 0;
            this.nStatusBar1.Text = "nStatusBar1";
            // 
            // nStatusBarPanel1
            // 
            this.nStatusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.nStatusBarPanel1.Name = "nStatusBarPanel1";
            this.nStatusBarPanel1.Width = 10;
            // 
            // nuiPanelMethod
            // 
            this.nuiPanelMethod.Border.Style = Nevron.UI.BorderStyle3D.Etched;
            this.nuiPanelMethod.Controls.Add(this.nRadioButtonX12);
            this.nuiPanelMethod.Controls.Add(this.nRadioButtonTramo);
            this.nuiPanelMethod.Location = new System.Drawing.Point(381, 12);
            this.nuiPanelMethod.Name = "nuiPanelMethod";
            this.nuiPanelMethod.Size = new System.Drawing.Size(249, 80);
            this.nuiPanelMethod.TabIndex = 2;
            this.nuiPanelMethod.Text = "nuiPanel2";
            this.nuiPanelMethod.Visible = false;
            // 
            // nRadioButtonX12
            // 
            this.nRadioButtonX12.AutoSize = true;
            this.nRadioButtonX12.ButtonProperties.BorderOffset = 2;
            this.nRadioButtonX12.Location = new System.Drawing.Point(20, 28);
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
            this.nRadioButtonTramo.Location = new System.Drawing.Point(20, 7);
            this.nRadioButtonTramo.Name = "nRadioButtonTramo";
            this.nRadioButtonTramo.Size = new System.Drawing.Size(82, 17);
            this.nRadioButtonTramo.TabIndex = 0;
            this.nRadioButtonTramo.Text = "TramoSeats";
            this.nRadioButtonTramo.CheckedChanged += new System.EventHandler(this.nRadioButtonTramo_CheckedChanged);
            // 
            // nuiPanelSeries
            // 
            this.nuiPanelSeries.Border.Style = Nevron.UI.BorderStyle3D.Etched;
            this.nuiPanelSeries.Controls.Add(this.splitContainer1);
            this.nuiPanelSeries.Location = new System.Drawing.Point(231, 36);
            this.nuiPanelSeries.Name = "nuiPanelSeries";
            this.nuiPanelSeries.Size = new System.Drawing.Size(271, 124);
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
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.TsBrowsers);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.nGroupBox1);
            this.splitContainer1.Panel2.Controls.Add(this.nuiPanel2);
            this.splitContainer1.Size = new System.Drawing.Size(271, 124);
            this.splitContainer1.SplitterDistance = 124;
            this.splitContainer1.SplitterWidth = 20;
            this.splitContainer1.TabIndex = 1;
            // 
            // TsBrowsers
            // 
            this.TsBrowsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TsBrowsers.Location = new System.Drawing.Point(0, 0);
            this.TsBrowsers.Name = "TsBrowsers";
            this.TsBrowsers.Size = new System.Drawing.Size(124, 124);
            this.TsBrowsers.TabIndex = 0;
            // 
            // nGroupBox1
            // 
            this.nGroupBox1.Controls.Add(this.tsList);
            this.nGroupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nGroupBox1.Location = new System.Drawing.Point(0, 23);
            this.nGroupBox1.Margin = new System.Windows.Forms.Padding(9);
            this.nGroupBox1.Name = "nGroupBox1";
            this.nGroupBox1.Size = new System.Drawing.Size(127, 101);
            this.nGroupBox1.TabIndex = 1;
            this.nGroupBox1.TabStop = false;
            this.nGroupBox1.Text = "Selection";
            // 
            // tsList
            // 
            this.tsList.AllowDrop = true;
            this.tsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsList.Information = new PrileRix.TSInfoType[] {
            PrileRix.TSInfoType.Name,
            PrileRix.TSInfoType.Start,
            PrileRix.TSInfoType.End};
            this.tsList.Interactive = true;
            this.tsList.Location = new System.Drawing.Point(3, 18);
            this.tsList.Margin = new System.Windows.Forms.Padding(2);
            this.tsList.MultiSelection = true;
            this.tsList.Name = "tsList";
            this.tsList.ShowHeader = false;
            this.tsList.Size = new System.Drawing.Size(121, 80);
            this.tsList.Sortable = false;
            this.tsList.SortInfo = PrileRix.TSInfoType.Name;
            this.tsList.TabIndex = 1;
            this.tsList.ToolWindowLayout = false;
            this.tsList.TSToolTip = PrileRix.TSToolTipType.Identifier;
            this.tsList.UpdateMode = PrileRix.TSUpdateMode.Append;
            this.tsList.Changed += new PrileRix.TSControlEvent(this.tsList_Changed);
            // 
            // nuiPanel2
            // 
            this.nuiPanel2.Border.Style = Nevron.UI.BorderStyle3D.Etched;
            this.nuiPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.nuiPanel2.Location = new System.Drawing.Point(0, 0);
            this.nuiPanel2.Name = "nuiPanel2";
            this.nuiPanel2.Size = new System.Drawing.Size(127, 23);
            this.nuiPanel2.TabIndex = 2;
            this.nuiPanel2.Text = "nuiPanel2";
            // 
            // specSelectionControl1
            // 
            this.specSelectionControl1.Location = new System.Drawing.Point(534, 77);
            this.specSelectionControl1.Method = CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.Undefined;
            this.specSelectionControl1.Name = "specSelectionControl1";
            this.specSelectionControl1.Size = new System.Drawing.Size(174, 99);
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
            this.splitContainer2.Size = new System.Drawing.Size(218, 370);
            this.splitContainer2.SplitterDistance = 265;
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
            listViewItem4.Checked = true;
            listViewItem4.StateImageIndex = 1;
            this.taskList.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3,
            listViewItem4,
            listViewItem5});
            this.taskList.LabelWrap = false;
            this.taskList.Location = new System.Drawing.Point(0, 0);
            this.taskList.MultiSelect = false;
            this.taskList.Name = "taskList";
            this.taskList.Size = new System.Drawing.Size(218, 265);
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
            this.helpTB.Size = new System.Drawing.Size(218, 101);
            this.helpTB.TabIndex = 0;
            this.helpTB.Text = "";
            // 
            // FormMultiAnalysisWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(720, 370);
            this.Controls.Add(this.nuiPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMultiAnalysisWizard";
            this.Text = "Multi-processing definition wizard";
            this.Load += new System.EventHandler(this.FormMultiAnalysisWizard_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormAnalysisWizard_FormClosed);
            this.nuiPanel1.ResumeLayout(false);
            this.nuiFinishing.ResumeLayout(false);
            this.nuiFinishing.PerformLayout();
            this.nuiItemsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nStatusBarPanel1)).EndInit();
            this.nuiPanelMethod.ResumeLayout(false);
            this.nuiPanelMethod.PerformLayout();
            this.nuiPanelSeries.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.nGroupBox1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// True only when the name was generated in the constructor; nOK_Click then validates and
        /// copies the typed name and the add flag.
        /// </summary>
        private bool m_btmp;
        private string m_name;
        private bool m_add;
        /// <summary>
        /// Set from nExecute only when OK succeeds; otherwise stays false.
        /// </summary>
        private bool m_exec;

        /// <summary>
        /// Filled only in nOK_Click, from the Tag of each row left in saList.
        /// </summary>
        List<CylaTec.SeasonalAdjustment.SAProcessing.SAItem> m_items = new List<CylaTec.SeasonalAdjustment.SAProcessing.SAItem>();
    
        public FormMultiAnalysisWizard(string name, TSContext context) {
            InitializeComponent();

            // Docking every step panel to Fill makes them overlap in the area beside the task
            // list, so the Visible flags alone decide which step is shown.
            nuiPanelSeries.Dock = DockStyle.Fill;
            nuiPanelSeries.Visible = true;

            specSelectionControl1.Dock = DockStyle.Fill;
            specSelectionControl1.Visible = false;

            nuiPanelMethod.Visible = false;
            nuiPanelMethod.Dock = DockStyle.Fill;

            nuiItemsPanel.Dock = DockStyle.Fill;
            nuiItemsPanel.Visible = false;

            nuiFinishing.Dock = DockStyle.Fill;
            nuiFinishing.Visible = false;

            // The series browser on the left of the series step is set up by the main form.
            Form1.Current().InitBrowser(TsBrowsers);

            // Every step starts blocked and marked "to do"; only step 0 is opened.
            for (int i = 0; i < taskList.Items.Count; ++i)
                Enable(i, false);

            // After this loop every step but 0 is grey with Tag false. Step 0 keeps Tag true
            // because Enable never blocks it.
            Enable(0, true);

            m_name = name;

            // A null name means a new processing. A free name is generated and stays editable; a
            // given name locks both the name box and the "add to workspace" box.
            bool btmp = (name == null);

            if (btmp) {
                m_name = WorkspaceFactory.ActiveWorkspace.Processings.GetNextName();
                m_btmp = btmp;
            }
            else {
                nameTB.Enabled = false;
                nAdd.Enabled = false;
            }
            nameTB.Text = m_name;

            specSelectionControl1.SetContext(context);
        }

        /// <summary>
        /// The generated or given name, available even before OK; it is replaced by the typed text
        /// only when OK succeeds on a generated name.
        /// </summary>
        public string ProcessingName {
            get { return m_name; }
        }

        /// <summary>
        /// False unless OK was accepted for a generated name with the add box checked.
        /// </summary>
        public bool AddToWorkspace {
            get { return m_add; }
        }

        public bool Execute {
            get { return m_exec; }
        }

        /// <summary>
        /// Empty until OK succeeds; it holds one SAItem per saList row still present at that
        /// moment.
        /// </summary>
        public IList<SAItem> Items {
            get { return m_items; }
        }

        /// <summary>
        /// Only one step panel is visible at a time. Each panel is docked to fill the same area in
        /// the constructor.
        /// </summary>
        void Series() {
            nuiPanelSeries.Visible = true;
            specSelectionControl1.Visible = false;
            nuiPanelMethod.Visible = false;
            nuiItemsPanel.Visible = false;
            nuiFinishing.Visible = false;

            helpTB.Text = Properties.Resources.MAnalysisWizard_1;
        }

        /// <summary>
        /// If the saved default method is neither TramoSeats nor X12, no radio is touched and the
        /// later steps keep their current state.
        /// </summary>
        void Method() {
            nuiPanelSeries.Visible = false;
            specSelectionControl1.Visible = false;
            nuiItemsPanel.Visible = false;

            nuiPanelMethod.Visible = true;
            nuiFinishing.Visible = false;

            helpTB.Text = Properties.Resources.AnalysisWizard_2;

            // Setting Checked raises CheckedChanged, which runs MethodChanged, so the default
            // method also resets the later steps.
            // When the radio is already checked no event is raised, so MethodChanged is called directly.
            if (Properties.Settings.Default.DefaultSpecifications.m_SAMethod == CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.TramoSeats) {
                if (nRadioButtonTramo.Checked)
                    MethodChanged();
                else
                    nRadioButtonTramo.Checked = true;
            }
            else if (Properties.Settings.Default.DefaultSpecifications.m_SAMethod == CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.X12) {
                if (nRadioButtonX12.Checked)
                    MethodChanged();
                else
                    nRadioButtonX12.Checked = true;
            }
        }

        /// <summary>
        /// The method used here was set by MethodChanged, so this step only shows something useful
        /// after the method step has run.
        /// </summary>
        private void Spec() {
            nuiPanelSeries.Visible = false;
            specSelectionControl1.Visible = true;
            nuiPanelMethod.Visible = false;
            nuiItemsPanel.Visible = false;
            nuiFinishing.Visible = false;

            helpTB.Text = Properties.Resources.AnalysisWizard_3;

            // Each time this step is shown, the library default for the chosen method replaces the
            // current selection, if such a default exists.
            if (specSelectionControl1.Method == CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.TramoSeats
                && CylaTec.SeasonalAdjustment.TramoSeats.Specification.Default != null)
                specSelectionControl1.Specification = CylaTec.SeasonalAdjustment.TramoSeats.Specification.Default;
            else if (specSelectionControl1.Method == CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.X12
                && CylaTec.SeasonalAdjustment.X12.Specification.Default != null)
                specSelectionControl1.Specification = CylaTec.SeasonalAdjustment.X12.Specification.Default;
        }

        private void Add() {
            nuiPanelSeries.Visible = false;
            specSelectionControl1.Visible = false;
            nuiPanelMethod.Visible = false;
            nuiFinishing.Visible = false;

            // Feed the listbox with the complete specification
            CylaTec.SeasonalAdjustment.ISASpecification spec = specSelectionControl1.Specification;

            // With no specification chosen, no rows are added and only the count and the step
            // states are refreshed.
            if (spec != null) {
                // One text for the specification is shared by every row, because all series in
                // this pass get the same spec.
                string spes = spec.ToString();
                // The array is sized to the selection, so with 3 selected series and 2 existing
                // rows, 3 rows are appended and the status reads "5 items".
                ListViewItem[] items = new ListViewItem[tsList.TSCollection.Count];
                int i = 0;
                foreach(CylaTec.TimeSeries.SimpleTS.Series.TS s in tsList.TSCollection){
                    // Every new SAItem shares the same specification object, paired with one
                    // series.
                    CylaTec.SeasonalAdjustment.SAProcessing.SAItem item = new CylaTec.SeasonalAdjustment.SAProcessing.SAItem(spec, s);
                    ListViewItem witem = new ListViewItem(s.Moniker.Name);
                    witem.SubItems.Add(spes);
                    witem.Tag = item;
                    items[i++] = witem;
                }
                saList.Items.AddRange(items);
            }

            int n = saList.Items.Count;
            // 0 and 1 read "0 item" and "1 item"; 2 or more read "n items".
            if (n < 2)
                nStatusBarPanel1.Text = n.ToString() + " item";
            else
                nStatusBarPanel1.Text = n.ToString() + " items";

            nuiItemsPanel.Visible = true;

            // The selected series are cleared once they have been turned into items, so the next
            // pass through the wizard starts with an empty selection. Items already in saList are
            // kept, and new ones are appended.
            tsList.TSCollection.Clear();

            // Step 0 stays selectable even here, because Enable never blocks it. Enabling step 4
            // marks step 3 as done.
            Enable(0, false);
            Enable(1, false);
            Enable(2, false);
            Enable(3, false);
            Enable(4, true);

            helpTB.Text = Properties.Resources.MAnalysisWizard_4;
        }

        private void End() {
            // End of the task selection
            taskList.Items[4].StateImageIndex = 0;
            taskList.Update();

            nuiPanelSeries.Visible = false;
            specSelectionControl1.Visible = false;
            nuiPanelMethod.Visible = false;
            nuiItemsPanel.Visible = false;
            nuiFinishing.Visible = true;

            helpTB.Text = Properties.Resources.MAnalysisWizard_5;
        }

        #region UI elements event handlers
        private void nRadioButtonTramo_CheckedChanged(object sender, EventArgs e) {
            MethodChanged();
        }

        /// <summary>
        /// Runs both from the radio events and directly from Method, so it must stay safe to call
        /// repeatedly.
        /// </summary>
        private void MethodChanged() {
            if (nRadioButtonTramo.Checked)
                specSelectionControl1.Method = CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.TramoSeats;
            else
                specSelectionControl1.Method = CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.X12;

            // Specifications must be chosen again
            Enable(2, false);
            Enable(3, false);

            // Disabling and then re-enabling step 2 leaves its own state image at "to do" while
            // making it selectable again, and enabling it marks step 1 as done. Step 3 stays
            // blocked until SpecChanged reports a specification.
            Enable(2, true);
        }

        private void FormAnalysisWizard_FormClosed(object sender, FormClosedEventArgs e) {
        }

        /// <summary>
        /// Enabling step 3 also marks step 2 as done. A null specification greys out and resets
        /// step 3 only; step 4 is unaffected.
        /// </summary>
        private void specSelectionControl1_SpecChanged() {
            // Adding items requires a specification.
            Enable(3, specSelectionControl1.Specification != null);
        }

        /// <summary>
        /// Tag holds the bool that decides whether a step can be opened. Step 0 is never greyed out
        /// or blocked. Enabling step k also marks step k-1 as done (state image 0); disabling
        /// resets the step to "to do" (image 1), except for step 4.
        /// </summary>
        private void Enable(int item, bool enabled) {
            // Example: Enable(3, true) turns entry 3 black with Tag true and sets entry 2's image
            // to 0, while Enable(2, false) greys entry 2, sets its Tag to false and its image to
            // 1.
            ListViewItem v = taskList.Items[item];

            if (!enabled && item != 0) {
                v.ForeColor = Color.LightGray;
                v.Tag = false;
            }
            else {
                v.ForeColor = Color.Black;
                v.Tag = true;

                // Each call with item 4 and true builds a new bold Font from the current one.
                if (item == 4) {
                    // Step 4 turns bold when it becomes available; reassigning Text makes the list
                    // item show the new font.
                    v.Font = new Font(v.Font, System.Drawing.FontStyle.Bold);
                    v.Text = v.Text;
                }
            }

            if (!enabled) {
                // Entry 4 never gets the "to do" image here; its only image change happens in End.
                if (item != 4)
                    v.StateImageIndex = 1;
            }
            else if (item > 0) {
                v = taskList.Items[item-1];
                v.StateImageIndex = 0;
            }
        }

        /// <summary>
        /// Selecting a blocked step does nothing, so the visible panel stays as it was.
        /// </summary>
        private void taskList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
            if (e.IsSelected) {
                // ItemSelectionChanged also fires for deselection, which is ignored. Tag is set
                // for every step in the constructor, so the cast always finds a bool.
                bool active = (bool)e.Item.Tag;
                if (active) {
                    // Index 4 and any higher index fall through to End.
                    switch (e.ItemIndex) {
                        case 0:
                            Series();
                            break;
                        case 1:
                            Method();
                            break;
                        case 2:
                            Spec();
                            break;
                        case 3:
                            Add();
                            break;
                        default:
                            End();
                            break;
                    }
                }
            }
        }

        private void taskList_BeforeLabelEdit(object sender, LabelEditEventArgs e){
            e.CancelEdit = true;
        }

        /// <summary>
        /// Only step 1 is switched here; steps 2 to 4 keep whatever state earlier steps gave them.
        /// </summary>
        void tsList_Changed(PrileRix.TSEvent ev, object sender) {
            // The method step can be opened only while at least one series is selected.
            Enable(1, tsList.TSCollection.Count > 0);
        }

        #endregion
        private void FormMultiAnalysisWizard_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// nCancel also carries DialogResult.Cancel, so the caller sees Cancel when this button
        /// closes the dialog.
        /// </summary>
        private void nCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// When the name was generated here, the typed name must not already exist among the
        /// workspace processings; otherwise the dialog stays open. For a name passed in, only the
        /// Execute choice and the items are taken, and AddToWorkspace stays false.
        /// </summary>
        private void nOK_Click(object sender, EventArgs e) {
            // The duplicate check runs against the live workspace list at the moment OK is
            // pressed, not against the name generated in the constructor.
            if (m_btmp) {
                if (WorkspaceFactory.ActiveWorkspace.Processings.Search(nameTB.Text) != null) {
                    MessageBox.Show(nameTB.Text + " is already in use. Choose another name!", "Multi-processing", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // An edited name is accepted only after the Search above returns null.
                m_name = nameTB.Text;
                m_add = nAdd.Checked;
            }

            m_exec = nExecute.Checked;

            // Only rows still in saList become items, so rows removed with Delete are left out.
            // Rows whose Tag is not an SAItem are skipped.
            foreach (ListViewItem item in saList.Items) {
                CylaTec.SeasonalAdjustment.SAProcessing.SAItem v = item.Tag as CylaTec.SeasonalAdjustment.SAProcessing.SAItem;
                if (v != null)
                    m_items.Add(v);
            }

            // Setting DialogResult before Close makes the caller's ShowDialog return OK, which
            // tells it to read the properties.
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void nRadioButtonX12_CheckedChanged(object sender, EventArgs e) {
            MethodChanged();
        }

        /// <summary>
        /// Only the Delete key is handled. Every selected row is removed, so the items built for
        /// those rows never reach m_items.
        /// </summary>
        private void saList_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Delete) {
                foreach (ListViewItem item in saList.SelectedItems)
                    saList.Items.Remove(item);
            }
        }

    }
}
