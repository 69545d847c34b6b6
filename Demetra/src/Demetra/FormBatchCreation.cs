/*
 * A dialog for building a batch of series: the series go in the list on the left, and the seasonal
 * adjustment method and specification are picked on the right. The constructor and the TramoSeats
 * radio button keep the specification control's method in step with the selected button. Pressing
 * Add reads the current specification and the listed series and raises BatchAdded with both. It
 * then empties the list so the next batch starts from nothing. Close only closes the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment;
using PrileRix;
using Nevron.UI.WinForm.Controls;

namespace Demetra{
	public class FormBatchCreation : Nevron.UI.WinForm.Controls.NForm
	{
        private System.ComponentModel.IContainer components = null;
        private SplitContainer splitContainer1;
        private Nevron.UI.WinForm.Controls.NButton nButtonAdd;
	    private Nevron.UI.WinForm.Controls.NButton nButtonClose;
        private Nevron.UI.WinForm.Controls.NRadioButton nRadioButtonX13;
        private Nevron.UI.WinForm.Controls.NRadioButton nRadioButtonTramoSeats;
        private NPrileRix.TSList tslist;
        private SpecSelectionControl specSelectionControl1;

        /// <summary>
        /// Signature of BatchAdded: the specification chosen in the specification control, plus the
        /// series held in the list when Add was pressed.
        /// </summary>
        public delegate void AddingBatch(ISASpecification spec,IList<TS> tslist);
        public event AddingBatch BatchAdded;

		public FormBatchCreation()
		{
			InitializeComponent();
			// Checking TramoSeats and setting the method here makes the starting state match what
			// the CheckedChanged handler would produce.
			nRadioButtonTramoSeats.Checked  = true;
            specSelectionControl1.Method = SAMethod.TramoSeats;
		}

        /// <summary>
        /// Détermine quelle méthode est sélectionnée.
        /// </summary>
        private void nRadioButtonTramoSeats_CheckedChanged(object sender, EventArgs e) {
            if (nRadioButtonTramoSeats.Checked) {
                this.specSelectionControl1.Method = SAMethod.TramoSeats;
            }
            else {
                // Only the TramoSeats button has a CheckedChanged handler, so any state where it
                // is unchecked, including X13 being checked, selects SAMethod.X12.
                this.specSelectionControl1.Method = SAMethod.X12;
            }
        }

        /// <summary>
        /// Ajoute la spécication actuelle en batch.
        /// </summary>
        private void nButtonAdd_Click(object sender, EventArgs e) {
            ISASpecification spec = specSelectionControl1.Specification;
            IList<TS> list = tslist.TSCollection.Elements();
            // With no subscriber nothing is raised, but the list is still cleared on the next
            // line.
            if (BatchAdded != null) BatchAdded(spec,list);
            // Clearing happens after the event, so handlers receive the series before the list is
            // emptied.
            tslist.TSCollection.Clear();
        }

        private void nButtonClose_Click(object sender, EventArgs e) {
            this.Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBatchCreation));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tslist = new NPrileRix.TSList();
            this.nButtonAdd = new Nevron.UI.WinForm.Controls.NButton();
            this.nButtonClose = new Nevron.UI.WinForm.Controls.NButton();
            this.nRadioButtonX13 = new Nevron.UI.WinForm.Controls.NRadioButton();
            this.nRadioButtonTramoSeats = new Nevron.UI.WinForm.Controls.NRadioButton();
            this.specSelectionControl1 = new SpecSelectionControl();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.tslist);
            this.splitContainer1.Panel2.Controls.Add(this.nButtonAdd);
            this.splitContainer1.Panel2.Controls.Add(this.nButtonClose);
            this.splitContainer1.Panel2.Controls.Add(this.nRadioButtonX13);
            this.splitContainer1.Panel2.Controls.Add(this.nRadioButtonTramoSeats);
            this.splitContainer1.Panel2.Controls.Add(this.specSelectionControl1);
            this.splitContainer1.Size = new System.Drawing.Size(671, 508);
            this.splitContainer1.SplitterDistance = 166;
            this.splitContainer1.TabIndex = 0;
            // 
            // tslist
            // 
            this.tslist.AllowDrop = true;
            this.tslist.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tslist.Information = new TSInfoType[] {
                TSInfoType.Name,
                TSInfoType.Start,
                TSInfoType.End};
            this.tslist.Location = new System.Drawing.Point(0, 0);
            this.tslist.MultiSelection = true;
            this.tslist.Name = "tslist";
            this.tslist.ShowHeader = true;
            this.tslist.Size = new System.Drawing.Size(166, 508);
            this.tslist.Sortable = false;
            this.tslist.SortInfo = TSInfoType.Name;
            this.tslist.TabIndex = 0;
            this.tslist.ToolWindowLayout = false;
            this.tslist.TSToolTip = TSToolTipType.None;
            this.tslist.UpdateMode = TSUpdateMode.Append;
            // 
            // nButtonAdd
            // 
            this.nButtonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.nButtonAdd.Location = new System.Drawing.Point(311, 473);
            this.nButtonAdd.Name = "nButtonAdd";
            this.nButtonAdd.Size = new System.Drawing.Size(75, 23);
            this.nButtonAdd.TabIndex = 4;
            this.nButtonAdd.Text = "Add";
            this.nButtonAdd.UseVisualStyleBackColor = false;
            this.nButtonAdd.Click += new System.EventHandler(this.nButtonAdd_Click);
            // 
            // nButtonClose
            // 
            this.nButtonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.nButtonClose.Location = new System.Drawing.Point(414, 473);
            this.nButtonClose.Name = "nButtonClose";
            this.nButtonClose.Size = new System.Drawing.Size(75, 23);
            this.nButtonClose.TabIndex = 3;
            this.nButtonClose.Text = "Close";
            this.nButtonClose.UseVisualStyleBackColor = false;
            this.nButtonClose.Click += new System.EventHandler(this.nButtonClose_Click);
            // 
            // nRadioButtonX13
            // 
            this.nRadioButtonX13.AutoSize = true;
            this.nRadioButtonX13.ButtonProperties.BorderOffset = 2;
            this.nRadioButtonX13.Location = new System.Drawing.Point(225, 12);
            this.nRadioButtonX13.Name = "nRadioButtonX13";
            this.nRadioButtonX13.Size = new System.Drawing.Size(44, 17);
            this.nRadioButtonX13.TabIndex = 2;
            this.nRadioButtonX13.Text = "X13";
            // 
            // nRadioButtonTramoSeats
            // 
            this.nRadioButtonTramoSeats.AutoSize = true;
            this.nRadioButtonTramoSeats.ButtonProperties.BorderOffset = 2;
            this.nRadioButtonTramoSeats.Checked = true;
            this.nRadioButtonTramoSeats.Location = new System.Drawing.Point(109, 12);
            this.nRadioButtonTramoSeats.Name = "nRadioButtonTramoSeats";
            this.nRadioButtonTramoSeats.Size = new System.Drawing.Size(82, 17);
            this.nRadioButtonTramoSeats.TabIndex = 1;
            this.nRadioButtonTramoSeats.TabStop = true;
            this.nRadioButtonTramoSeats.Text = "TramoSeats";
            this.nRadioButtonTramoSeats.CheckedChanged += new System.EventHandler(this.nRadioButtonTramoSeats_CheckedChanged);
            // 
            // specSelectionControl1
            // 
            this.specSelectionControl1.Location = new System.Drawing.Point(-3, 42);
            this.specSelectionControl1.Method = default(SAMethod);
            this.specSelectionControl1.Name = "specSelectionControl1";
            this.specSelectionControl1.Size = new System.Drawing.Size(504, 425);
            this.specSelectionControl1.TabIndex = 0;
            // 
            // FormBatchCreation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(671, 508);
            this.Controls.Add(this.splitContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormBatchCreation";
            this.Text = "Batch Creation";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

	}
}
