/*
 * Shows a set of named coefficients in a grid, lets the user edit each value and mark it fixed,
 * and rebuilds the Parameter array when OK is pressed. SetParameters stores the name and array and
 * fills the grid. Any cell edit raises a dirty flag. On OK, UpdateParameters parses the rows and,
 * when every row parses, runs the root check before replacing the array. While the check fails,
 * the dialog stays open. Callers read the result through Parameters, and the two unit-root flags
 * are kept consistent with each other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.Maths;
using CylaTec.Maths.RealFunctions;
using CylaTec.Maths.LinearFilters;

namespace PelleZa.Regression
{
    public class ParametersEditor : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button okBn;
        private Button cancelBn;
        private DataGridView paramGrid;
        private DataGridViewTextBoxColumn pColumn;
        private DataGridViewTextBoxColumn vColumn;
        private DataGridViewCheckBoxColumn tColumn;

        /// <summary>
        /// Holds the array passed to SetParameters until a successful OK replaces it with one
        /// rebuilt from the grid.
        /// </summary>
        private Parameter[] m_params;
        private string m_pname;
        private bool m_ur = true;
        private bool m_urstrict = true;
        /// <summary>
        /// Set by any grid cell change and never cleared here, so once it is set, every later OK
        /// rebuilds the array from the grid.
        /// </summary>
        private bool m_dirty = false;

        public ParametersEditor()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DataGridViewCellStyle valueStyle = new DataGridViewCellStyle();
            this.okBn = new Button();
            this.cancelBn = new Button();
            this.paramGrid = new DataGridView();
            this.pColumn = new DataGridViewTextBoxColumn();
            this.vColumn = new DataGridViewTextBoxColumn();
            this.tColumn = new DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.paramGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // okBn
            // 
            this.okBn.DialogResult = DialogResult.OK;
            this.okBn.Location = new Point(224, 159);
            this.okBn.Name = "okBn";
            this.okBn.Size = new Size(53, 23);
            this.okBn.TabIndex = 2;
            this.okBn.Text = "OK";
            this.okBn.UseVisualStyleBackColor = true;
            this.okBn.Click += new EventHandler(this.okBn_Click);
            // 
            // cancelBn
            // 
            this.cancelBn.DialogResult = DialogResult.Cancel;
            this.cancelBn.Location = new Point(162, 159);
            this.cancelBn.Name = "cancelBn";
            this.cancelBn.Size = new Size(56, 23);
            this.cancelBn.TabIndex = 3;
            this.cancelBn.Text = "Cancel";
            this.cancelBn.UseVisualStyleBackColor = true;
            this.cancelBn.Click += new EventHandler(this.cancelBn_Click);
            // 
            // paramGrid
            // 
            this.paramGrid.AllowUserToAddRows = false;
            this.paramGrid.AllowUserToDeleteRows = false;
            this.paramGrid.BackgroundColor = SystemColors.Window;
            this.paramGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.paramGrid.Columns.AddRange(new DataGridViewColumn[] {
                this.pColumn,
                this.vColumn,
                this.tColumn});
            this.paramGrid.EditMode = DataGridViewEditMode.EditOnEnter;
            this.paramGrid.Location = new Point(11, 17);
            this.paramGrid.Name = "paramGrid";
            this.paramGrid.RowHeadersVisible = false;
            this.paramGrid.Size = new Size(266, 126);
            this.paramGrid.TabIndex = 4;
            this.paramGrid.CellValueChanged += new DataGridViewCellEventHandler(this.paramGrid_CellValueChanged);
            // 
            // pColumn
            // 
            this.pColumn.HeaderText = "Parameter";
            this.pColumn.Name = "pColumn";
            this.pColumn.ReadOnly = true;
            // 
            // vColumn
            // 
            valueStyle.NullValue = null;
            this.vColumn.DefaultCellStyle = valueStyle;
            this.vColumn.HeaderText = "Value";
            this.vColumn.Name = "vColumn";
            // 
            // tColumn
            // 
            this.tColumn.HeaderText = "Fixed";
            this.tColumn.Name = "tColumn";
            this.tColumn.Resizable = DataGridViewTriState.True;
            this.tColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            this.tColumn.Width = 50;
            // 
            // ParametersEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(289, 194);
            this.Controls.Add(this.paramGrid);
            this.Controls.Add(this.okBn);
            this.Controls.Add(this.cancelBn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "ParametersEditor";
            this.Text = "ParametersEditor";
            ((System.ComponentModel.ISupportInitialize)(this.paramGrid)).EndInit();
            this.ResumeLayout(false);
        }

        private void InitParameters()
        {
            // Adding and deleting rows is disabled, so this count holds until the next
            // SetParameters, and UpdateParameters rebuilds an array of the same length.
            this.paramGrid.RowCount = m_params.Length;
            for (int i = 0; i < m_params.Length; i++)
            {
                StringBuilder sb = new StringBuilder();
                // Rows are labelled from one, e.g. the first coefficient of "ar" reads "ar(1)".
                sb.Append(m_pname).Append('(').Append(i + 1).Append(')');
                this.paramGrid[0,i].Value = sb.ToString();
                // Null or undefined entries leave the value cell blank and the fixed box
                // unchecked.
                if (m_params[i] != null && m_params[i].Type != ParameterType.Undefined)
                {
                    // Written with the invariant culture so UpdateParameters parses it back the
                    // same way, e.g. 0.5 shows as "0.50000".
                    this.paramGrid[1, i].Value =
                        m_params[i].Value.ToString("f5", CultureInfo.InvariantCulture);
                    if (m_params[i].Type == ParameterType.Fixed)
                    {
                        // Only Fixed ticks the box; any other defined type leaves it unchecked,
                        // and it is read back as Initial.
                        this.paramGrid[2, i].Value = true;
                    }
                }
            }
        }

        public Parameter[] Parameters
        {
            get { return m_params;}
        }

        /// <summary>
        /// The name must be set before InitParameters builds the row labels from it.
        /// </summary>
        public void SetParameters( string pname, Parameter[] p)
        {
            m_pname = pname;
            m_params = p;
            // Calling this again relabels and refills the existing rows, after resizing them to
            // the new array length.
            InitParameters();
        }

        public bool CheckUnitRoot
        {
            get { return m_ur;}
            set
            {
                m_ur = value;
                // Turning the check off also turns strict checking off, so strict never holds
                // without it.
                if ( !m_ur)
                {
                    m_urstrict = false;
                }
            }
        }

        public bool CheckStrictUnitRoot
        {
            get { return m_urstrict;}
            set
            {
                m_urstrict = value;
                // Strict checking implies the plain check.
                if (m_urstrict)
                {
                    m_ur = true;
                }
            }
        }

        /// <summary>
        /// Returns true when no cell changed since the last edit flag reset, keeping the current
        /// array as it is.
        /// </summary>
        private bool UpdateParameters()
        {
            if(!m_dirty)
                return true;

            // The rebuilt array has one entry per grid row, in row order, so entry i matches the
            // label "name(i+1)".
            Parameter[] p = new Parameter[this.paramGrid.RowCount];
            // Stays true only when every row parses; one blank or unparseable value makes the set
            // accepted below with no root check.
            bool allParsed = true;
            double[] vals = new double[p.Length];
            for (int i = 0; i < p.Length; i++)
            {
                // An unparsed row leaves its entry in vals at 0 and gets a default Parameter.
                double value = 0;
                object o = this.paramGrid[1, i].Value;
                if (o != null &&
                    double.TryParse(o.ToString(), NumberStyles.Any,
                        CultureInfo.InvariantCulture, out value))
                {
                    vals[i] = value;
                    o = this.paramGrid[2, i].Value;
                    // An untouched checkbox cell can hold null, which counts as not fixed.
                    bool isFixed = o != null && (bool)o;
                    p[i] = new Parameter(value,
                        isFixed ? ParameterType.Fixed : ParameterType.Initial);
                }
                else
                {
                    allParsed = false;
                    p[i] = new Parameter();
                }
            }
            if (!allParsed)
            {
                // A partly parsed set is stored as is, with default Parameters in the blank rows.
                m_params = p;
                return true;
            }
            else
            {
                // Only a fully parsed set reaches the root check, with a limit of 0.9999 when
                // strict checking is on and 1.0 otherwise.
                if (Utilities.CheckRoots(new ParametersSet(vals),
                    m_urstrict ? 0.9999 : 1.0))
                {
                    m_params = p;
                    return true;
                }
            }
            // Reached only when the root check fails; m_params keeps its previous array, and the
            // edits stay in the grid.
            return false;
        }

        private void cancelBn_Click(object sender, EventArgs e)
        {
            // Cancel never parses the grid, so Parameters still returns the array given to
            // SetParameters, or the one stored by an earlier accepted OK.
            this.Close();
        }

        private void okBn_Click(object sender, EventArgs e)
        {
            // The OK button carries DialogResult.OK, which would close the dialog; resetting it to
            // None after a failed check keeps the form open for new values.
            if (!UpdateParameters())
            {
                MessageBox.Show("Unstable polynomial. Choose other values.");
                this.DialogResult = DialogResult.None;
            }
            else
            {
                this.Close();
            }
        }

        private void paramGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only marks that something changed; the value itself is read later by
            // UpdateParameters.
            m_dirty = true;
        }
    }
}
