/*
 * Lists one row per period of a frequency with a Select checkbox and, on OK, writes the ticks into
 * a bool array. Set must run first; Selection then returns that same array, which Cancel leaves
 * unchanged.
 */
using System;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace PrileRix {
    public partial class PeriodSelectionDlg : Form {
        private int m_freq;
        private bool[] m_sel;
        private bool m_dirty;

        public PeriodSelectionDlg() {
            InitializeComponent();
        }

        void InitPeriods() {
            selGrid.RowCount = m_freq;
            for (int i = 0; i < m_freq; ++i) {
                selGrid[0, i].Value = TSPeriod.FormatPeriod(m_freq, i);
                selGrid[1, i].Value = m_sel[i];
                // Sorting the Select column can reorder rows, so Tag keeps each row's original
                // index and its tick goes back to the right slot.
                selGrid.Rows[i].Tag = i;
            }
        }

        public bool[] Selection {
            get { return m_sel; }
        }

        public void Set(int freq, bool[] sel) {
            m_freq = freq;
            m_sel = sel;
            // A null selection becomes an all-false array sized to the frequency.
            if (m_sel == null)
                m_sel = new bool[m_freq];
            InitPeriods();
        }

        void UpdateSelection() {
            if (m_dirty) {
                for (int i = 0; i < m_freq; ++i) {
                    DataGridViewRow row = selGrid.Rows[i];
                    object v = row.Cells[1].Value;
                    // An unset checkbox cell reads as null and counts as unticked.
                    m_sel[(int)row.Tag] = v == null ? false : (bool)v;
                }
            }
        }

        private void cancelBn_Click(object sender, EventArgs e) {
            Close();
        }

        private void okBn_Click(object sender, EventArgs e) {
            UpdateSelection();
            Close();
        }

        private void selGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
            m_dirty = true;
        }
    }
}
