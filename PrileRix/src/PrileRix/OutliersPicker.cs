using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace PrileRix
{
#if false // declared in Interfaces.cs
	public delegate void OutliersSelection();

#endif
	public class OutliersPicker : UserControl
	{
		private IContainer components;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem aoToolStripMenuItem;
		private ToolStripMenuItem lsToolStripMenuItem;
		private ToolStripMenuItem tcToolStripMenuItem;
		private ToolStripMenuItem soToolStripMenuItem;
		private ToolStripMenuItem clearToolStripMenuItem;
		private DataGridView outliersGrid;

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
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.aoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.lsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.soToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.outliersGrid = new System.Windows.Forms.DataGridView();
			this.contextMenuStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.outliersGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aoToolStripMenuItem,
            this.lsToolStripMenuItem,
            this.tcToolStripMenuItem,
            this.soToolStripMenuItem,
            this.clearToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(111, 114);
			// 
			// aoToolStripMenuItem
			// 
			this.aoToolStripMenuItem.BackColor = System.Drawing.Color.Red;
			this.aoToolStripMenuItem.ForeColor = System.Drawing.Color.White;
			this.aoToolStripMenuItem.Name = "aoToolStripMenuItem";
			this.aoToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
			this.aoToolStripMenuItem.Text = "AO";
			this.aoToolStripMenuItem.Click += new System.EventHandler(this.aOToolStripMenuItem_Click);
			// 
			// lsToolStripMenuItem
			// 
			this.lsToolStripMenuItem.BackColor = System.Drawing.Color.Blue;
			this.lsToolStripMenuItem.ForeColor = System.Drawing.Color.White;
			this.lsToolStripMenuItem.Name = "lsToolStripMenuItem";
			this.lsToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
			this.lsToolStripMenuItem.Text = "LS";
			this.lsToolStripMenuItem.Click += new System.EventHandler(this.lSToolStripMenuItem_Click);
			// 
			// tcToolStripMenuItem
			// 
			this.tcToolStripMenuItem.BackColor = System.Drawing.Color.LightGreen;
			this.tcToolStripMenuItem.ForeColor = System.Drawing.Color.White;
			this.tcToolStripMenuItem.Name = "tcToolStripMenuItem";
			this.tcToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
			this.tcToolStripMenuItem.Text = "TC";
			this.tcToolStripMenuItem.Click += new System.EventHandler(this.tCToolStripMenuItem_Click);
			// 
			// soToolStripMenuItem
			// 
			this.soToolStripMenuItem.BackColor = System.Drawing.Color.Fuchsia;
			this.soToolStripMenuItem.ForeColor = System.Drawing.Color.White;
			this.soToolStripMenuItem.Name = "soToolStripMenuItem";
			this.soToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
			this.soToolStripMenuItem.Text = "SO";
			this.soToolStripMenuItem.Click += new System.EventHandler(this.sOToolStripMenuItem_Click);
			// 
			// clearToolStripMenuItem
			// 
			this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
			this.clearToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
			this.clearToolStripMenuItem.Text = "Clear";
			this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
			// 
			// outliersGrid
			// 
			this.outliersGrid.AllowUserToAddRows = false;
			this.outliersGrid.AllowUserToDeleteRows = false;
			this.outliersGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.outliersGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.outliersGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.outliersGrid.ContextMenuStrip = this.contextMenuStrip1;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.outliersGrid.DefaultCellStyle = dataGridViewCellStyle1;
			this.outliersGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.outliersGrid.GridColor = System.Drawing.Color.Gray;
			this.outliersGrid.Location = new System.Drawing.Point(0, 0);
			this.outliersGrid.Name = "outliersGrid";
			this.outliersGrid.ReadOnly = true;
			this.outliersGrid.RowHeadersWidth = 60;
			this.outliersGrid.Size = new System.Drawing.Size(329, 260);
			this.outliersGrid.TabIndex = 1;
			this.outliersGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.outliersGrid_CellClick);
			// 
			// OutliersPicker
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.outliersGrid);
			this.Name = "OutliersPicker";
			this.Size = new System.Drawing.Size(329, 260);
			this.Load += new System.EventHandler(this.OutliersPicker_Load);
			this.contextMenuStrip1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.outliersGrid)).EndInit();
			this.ResumeLayout(false);

		}

	
		#endregion

		public event OutliersSelection SelectionChanged;

		private List<OutlierDefinition> m_outliers = new List<OutlierDefinition>();
		private Dictionary<OutlierType, Color> m_colors = new Dictionary<OutlierType, Color>();
		 
		public OutliersPicker()
		{
			InitializeComponent();
			m_colors.Add(OutlierType.AO, Color.Lime);
			m_colors.Add(OutlierType.LS, Color.DeepSkyBlue);
			m_colors.Add(OutlierType.TC, Color.Red);
			m_colors.Add(OutlierType.SO, Color.Fuchsia);
			// SO stays reachable only through ActiveType, because its menu item is hidden.
			soToolStripMenuItem.Visible = false;
		}

		public TSDomain Domain
		{
			get { return m_domain; }
		}

		public IList<OutlierDefinition> Outliers
		{
			get { return m_outliers; }
		}

		public void Set(TSDomain domain, IList<OutlierDefinition> outliers)
		{
			m_domain = domain;
			m_outliers.Clear();
			if (outliers != null)
			{
				foreach (OutlierDefinition od in outliers)
				{
					if (domain.Search(od.Position) >= 0)
					{
						m_outliers.Add(od);
					}
				}
			}
			InitPicker();
		}
		private void InitPicker()
		{
			outliersGrid.Rows.Clear();

			if (m_domain == null)
			{
				return;
			}
			int cols = m_domain.Frequency;
			// This is the last year, not a row count. For example, a monthly domain starting in
			// January 2000 with length 24 ends in 2001, giving rows 2000 and 2001.
			int lastYear = (m_domain.Start + (m_domain.Length - 1)).Year;
			int firstYear = m_domain.Start.Year;

			outliersGrid.ColumnCount = cols;
			TSPeriod cper = new TSPeriod(m_domain.Frequency);

			//Adding headers
			for (int i = 0; i < cols; i++)
			{
				outliersGrid.Columns[i].HeaderText = cper.PeriodString;
				outliersGrid.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
				cper.Move(1);
			}
			//Adding Rows
			for (int i = firstYear; i <= lastYear; i++)
			{
				int rowIdx = outliersGrid.Rows.Add();
				DataGridViewRow row = outliersGrid.Rows[rowIdx];
				row.HeaderCell.Value = i.ToString();
			}
			// Every rebuild, including Set and Clear, resets the active type to AO.
			m_otype = OutlierType.AO;
			aoToolStripMenuItem.Checked = true;
			lsToolStripMenuItem.Checked = false;
			tcToolStripMenuItem.Checked = false;
			soToolStripMenuItem.Checked = false;
			//Coloring existing outliers
			foreach (OutlierDefinition od in m_outliers)
			{
				// Row is the year offset from the domain start and column is the period within the
				// year. Set keeps only outliers inside the domain, so these indexes stay in range.
				int row = od.Position.Year - m_domain.Start.Year;
				int column = od.Position.Position;
				outliersGrid.Rows[row].Cells[column].Style.BackColor = m_colors[od.Type];
			}


		}

		public OutlierType ActiveType
		{
			get { return m_otype; }
			set { m_otype = value; }
		}

		public void Clear()
		{
			m_outliers.Clear();
			InitPicker();
			// Listeners are notified even when the list was already empty.
			if (SelectionChanged != null)
			{
				SelectionChanged();
			}
		}

		#region Event Handlers
		private void aOToolStripMenuItem_Click(object sender, EventArgs e)
		{
			m_otype = OutlierType.AO;
			aoToolStripMenuItem.Checked = true;
			lsToolStripMenuItem.Checked = false;
			tcToolStripMenuItem.Checked = false;
			soToolStripMenuItem.Checked = false;
		}

		private void lSToolStripMenuItem_Click(object sender, EventArgs e)
		{
			m_otype = OutlierType.LS;
			lsToolStripMenuItem.Checked = true;
			aoToolStripMenuItem.Checked = false;
			tcToolStripMenuItem.Checked = false;
			soToolStripMenuItem.Checked = false;
		}

		private void tCToolStripMenuItem_Click(object sender, EventArgs e)
		{
			m_otype = OutlierType.TC;
			tcToolStripMenuItem.Checked = true;
			aoToolStripMenuItem.Checked = false;
			lsToolStripMenuItem.Checked = false;
			soToolStripMenuItem.Checked = false;
		}

		private void sOToolStripMenuItem_Click(object sender, EventArgs e)
		{
			m_otype = OutlierType.SO;
			aoToolStripMenuItem.Checked = false;
			lsToolStripMenuItem.Checked = false;
			tcToolStripMenuItem.Checked = false;
			soToolStripMenuItem.Checked = true;
		}

		private void clearToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Clear();
		}
		#endregion

		private TSPeriod CurrentPeriod(int row, int column)
		{
			TSPeriod res = new TSPeriod(m_domain.Frequency);
			// This reverses the mapping used in InitPicker: row 0 is the domain's start year.
			res.Set(m_domain.Start.Year + row, column);
			return res;
		}

		private void outliersGrid_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || e.ColumnIndex < 0)
			{
				return;
			}
			int row = e.RowIndex;
			int col = e.ColumnIndex;
			TSPeriod cper = CurrentPeriod(row, col);
			// Removing inside the foreach is allowed only because the loop always exits (return or
			// break) right after the removal; continuing the loop would throw. At most one outlier
			// is kept per period.
			foreach (OutlierDefinition od in m_outliers)
			{
				if (od.Position == cper)
				{
					//Unset outlier		
					outliersGrid.Rows[row].Cells[col].Style.BackColor = Color.White;
					m_outliers.Remove(od);
					
					// Clicking a marked cell with the same active type clears it; with a different
					// type, the old entry is dropped and the code below adds the new type.
					if (od.Type == m_otype)
					{
						// The default style's selection colour is Window, which would hide the
						// outlier colour of a selected cell.
						outliersGrid.ClearSelection();
						if (SelectionChanged != null)
							SelectionChanged();
						return;
					}
					break;
				}
			}
			m_outliers.Add(new OutlierDefinition(cper, m_otype));
			outliersGrid.Rows[row].Cells[col].Style.BackColor = m_colors[m_otype];
			outliersGrid.ClearSelection();
			if (SelectionChanged != null)
				SelectionChanged();
		}
		#region Private Objects
		private TSDomain m_domain;
		private OutlierType m_otype;
		#endregion

		private void OutliersPicker_Load(object sender, EventArgs e)
		{
			outliersGrid.ClearSelection();
		}
	}
}
