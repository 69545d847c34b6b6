using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace PrileRix {
    partial class PeriodSelectionDlg : Form {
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.selGrid = new System.Windows.Forms.DataGridView();
            this.okBn = new System.Windows.Forms.Button();
            this.cancelBn = new System.Windows.Forms.Button();
            this.pColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.selGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // selGrid
            // 
            this.selGrid.AllowUserToAddRows = false;
            this.selGrid.AllowUserToDeleteRows = false;
            this.selGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.selGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.selGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.pColumn,
            this.sColumn});
            this.selGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.selGrid.Location = new System.Drawing.Point(12, 12);
            this.selGrid.Name = "selGrid";
            this.selGrid.RowHeadersVisible = false;
            this.selGrid.Size = new System.Drawing.Size(165, 200);
            this.selGrid.TabIndex = 7;
            this.selGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.selGrid_CellValueChanged);
            // 
            // okBn
            // 
            this.okBn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okBn.Location = new System.Drawing.Point(124, 229);
            this.okBn.Name = "okBn";
            this.okBn.Size = new System.Drawing.Size(53, 23);
            this.okBn.TabIndex = 5;
            this.okBn.Text = "OK";
            this.okBn.UseVisualStyleBackColor = true;
            this.okBn.Click += new System.EventHandler(this.okBn_Click);
            // 
            // cancelBn
            // 
            this.cancelBn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBn.Location = new System.Drawing.Point(62, 229);
            this.cancelBn.Name = "cancelBn";
            this.cancelBn.Size = new System.Drawing.Size(56, 23);
            this.cancelBn.TabIndex = 6;
            this.cancelBn.Text = "Cancel";
            this.cancelBn.UseVisualStyleBackColor = true;
            this.cancelBn.Click += new System.EventHandler(this.cancelBn_Click);
            // 
            // pColumn
            // 
            this.pColumn.HeaderText = "Period";
            this.pColumn.Name = "pColumn";
            this.pColumn.ReadOnly = true;
            // 
            // sColumn
            // 
            this.sColumn.HeaderText = "Select";
            this.sColumn.Name = "sColumn";
            this.sColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.sColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.sColumn.Width = 50;
            // 
            // periodSelectionDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(186, 264);
            this.Controls.Add(this.selGrid);
            this.Controls.Add(this.okBn);
            this.Controls.Add(this.cancelBn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "periodSelectionDlg";
            this.Text = "Period selection";
            ((System.ComponentModel.ISupportInitialize)(this.selGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DataGridView selGrid;
        private Button okBn;
        private Button cancelBn;
        private DataGridViewTextBoxColumn pColumn;
        private DataGridViewCheckBoxColumn sColumn;
    }
}
