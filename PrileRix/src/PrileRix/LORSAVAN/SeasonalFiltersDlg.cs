/*
 * Lets the user pick one seasonal filter per period of a series in a two-column grid, and returns
 * that choice. Callers construct the dialog, call Set with one filter per period, show it, and
 * then read Filters. Set fills the rows and any cell edit marks the dialog dirty. Only OK turns
 * the grid text back into filter values. The combo column's names come from a static list whose
 * order must match the enum's numeric values.
 */
#region ***  DEPENDENCIES  ***

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Data;

#endregion

namespace PrileRix.LORSAVAN
{
  /// <summary>
  /// Shows seasonal filters currently selected and provides ways of change
  /// them
  /// </summary>
  public class SeasonalFiltersDlg : System.Windows.Forms.Form
  {
    #region ***  MEMBERS, PROPERTIES AND METHODS  ***

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.DataGridView selGrid;
    private System.Windows.Forms.Button okBn;
    private System.Windows.Forms.Button cancelBn;
    private System.Windows.Forms.DataGridViewTextBoxColumn pColumn;
    private System.Windows.Forms.DataGridViewComboBoxColumn sColumn;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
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
      this.sColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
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
      this.selGrid.Size = new System.Drawing.Size(211, 200);
      this.selGrid.TabIndex = 10;
      this.selGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.selGrid_CellValueChanged);
      //
      // okBn
      //
      this.okBn.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okBn.Location = new System.Drawing.Point(170, 231);
      this.okBn.Name = "okBn";
      this.okBn.Size = new System.Drawing.Size(53, 23);
      this.okBn.TabIndex = 8;
      this.okBn.Text = "OK";
      this.okBn.UseVisualStyleBackColor = true;
      this.okBn.Click += new System.EventHandler(this.okBn_Click);
      //
      // cancelBn
      //
      this.cancelBn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelBn.Location = new System.Drawing.Point(108, 231);
      this.cancelBn.Name = "cancelBn";
      this.cancelBn.Size = new System.Drawing.Size(56, 23);
      this.cancelBn.TabIndex = 9;
      this.cancelBn.Text = "Cancel";
      this.cancelBn.UseVisualStyleBackColor = true;
      this.cancelBn.Click += new System.EventHandler(this.cancelBn_Click);
      //
      // pColumn
      //
      this.pColumn.HeaderText = "Period";
      this.pColumn.Name = "pColumn";
      this.pColumn.ReadOnly = true;
      this.pColumn.Width = 80;
      //
      // sColumn
      //
      this.sColumn.HeaderText = "Filter";
      this.sColumn.Name = "sColumn";
      this.sColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.sColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
      this.sColumn.Width = 120;
      //
      // SeasonalFiltersDlg
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(235, 266);
      this.Controls.Add(this.selGrid);
      this.Controls.Add(this.okBn);
      this.Controls.Add(this.cancelBn);
      this.Name = "SeasonalFiltersDlg";
      this.Text = "Seasonal filters ";
      ((System.ComponentModel.ISupportInitialize)(this.selGrid)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
    /// <summary>
    /// Create new dialog
    /// </summary>
    public SeasonalFiltersDlg()
    {
      InitializeComponent();
      // Add selections to column view
      DataGridViewComboBoxColumn c = selGrid.Columns[1] as DataGridViewComboBoxColumn;
      // Every combo cell offers the same list in g_filters order, so a cell's text can later be
      // matched back to a position in that list.
      for(int i = 0; i < g_filters.Length; i ++)
        c.Items.Add(g_filters[i]);
    }
    private void InitPeriods()
    {
      // One row per period; the row count is the length of the array given to Set.
      selGrid.RowCount = m_freq;
      for(int i = 0; i < m_freq; i ++)
      {
        // Column 0 holds the formatted period label and column 1 the filter name as text, which
        // equals a g_filters entry for any of the eight listed filters.
        selGrid[0, i].Value = TSPeriod.FormatPeriod(m_freq, i);
        selGrid[1, i].Value = m_cur[i].ToString();
      }
    }
    /// <summary>
    /// Returns selected filters
    /// </summary>
    public SeasonalFilter[] Filters
    {
      // Null until OK is pressed after at least one cell change; after that it holds the array
      // built by UpdateSelection.
      get { return m_sel; }
    }
    /// <summary>
    /// Set seasonal filters
    /// </summary>
    /// <param name="sel">Length should be the same as time series frequency</param>
    public void Set(SeasonalFilter[] sel)
    {
      m_freq = sel.Length;
      m_cur = sel;
      InitPeriods();
    }

    #endregion
    #region *** UI HANDLING  ***
    // Selections - we must match them to the filter values
    static string[] g_filters;
    int m_freq;
    SeasonalFilter[] m_cur;
    SeasonalFilter[] m_sel;
    bool m_dirty = false;
    /// <summary>
    /// Called only from OK, and it does nothing unless a cell was edited; then it rebuilds m_sel
    /// from the grid text.
    /// </summary>
    private void UpdateSelection()
    {
      if (m_dirty)
      {
        m_sel = new SeasonalFilter[m_freq];
        for (int i = 0; i < m_freq; i++)
        {
          DataGridViewComboBoxCell cc = selGrid[1, i] as DataGridViewComboBoxCell;
          string filter = (string)cc.Value;
          // look for this in all filters
          for (int j = 0; j < g_filters.Length; j++)
            if (filter == g_filters[j])
            {
              // The cast treats the index in g_filters as the enum value, so g_filters must list
              // filters in the enum's numeric order. A name that is not found leaves that element
              // at its default value.
              m_sel[i] = (SeasonalFilter)j;
              break;
            }
        }
        bool same = true;
        for (int i = 1; i < m_freq; i++)
          if (m_sel[0] != m_sel[i])
          {
            same = false;
            break;
          }
        // When every period has the same filter the result collapses to one element; for example,
        // twelve S3x5 rows give { S3x5 }.
        if (same)
          m_sel = new SeasonalFilter[] { m_sel[0] };
      }
    }
    private void cancelBn_Click(object sender, EventArgs e)
    {
      // Closes without touching m_sel, so Filters keeps its earlier value.
      Close();
    }
    private void okBn_Click(object sender, EventArgs e)
    {
      UpdateSelection();
      Close();
    }
    private void selGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      // Any change counts, even one back to the original value.
      m_dirty = true;
    }
    static SeasonalFiltersDlg()
    {
      // Built once and shared by all instances; this order defines the index-to-enum mapping used
      // in UpdateSelection.
      g_filters = new string[]{ 
        SeasonalFilter.S3x1.ToString(),
        SeasonalFilter.S3x3.ToString(),
        SeasonalFilter.S3x5.ToString(),
        SeasonalFilter.S3x9.ToString(),
        SeasonalFilter.S3x15.ToString(),
        SeasonalFilter.Stable.ToString(),
        SeasonalFilter.Msr.ToString(),
        SeasonalFilter.X11default.ToString()
      };
    }
    #endregion
  }
}
