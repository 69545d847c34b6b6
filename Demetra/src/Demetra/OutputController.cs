/*
 * Shows one progress bar per output factory while seasonal-adjustment items are written, and
 * closes itself once none remain. Set must run before the form first loads: it builds one monitor
 * per factory, each holding every item, and subscribes to its events. Load lays out a label and a
 * bar per monitor and starts them. Monitor events are marshalled onto the UI thread, where Process
 * moves a bar and Finish closes the form when no monitor has items left.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace Demetra
{
    public partial class OutputController : Form
    {
        public OutputController()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces any earlier monitors; m_n keeps the item count each monitor starts with and is
        /// the divisor for every progress value.
        /// </summary>
        public void Set(TSMoniker moniker, IList<ISAOutputInstance> factories, IEnumerable<SAItem> items)
        {
            // clear all previous monitors
            ClearMonitors();
            // build new monitors
            foreach (ISAOutputInstance factory in factories)
            {
                SAOutputMonitor monitor = new SAOutputMonitor(factory);
                monitor.Moniker = moniker;
                foreach (SAItem item in items)
                    monitor.Add(item);
                m_monitors.Add(monitor);
                monitor.Started += new SAOutputEvent(monitor_Started);
                monitor.Processing += new SAOutputEvent(monitor_Processing);
                monitor.Finished += new SAOutputEvent(monitor_Finished);
            }
            m_n = items.Count();
        }

        /// <summary>
        /// Invoke runs Finish on the thread that owns the form and waits for it, since controls may
        /// only be touched there.
        /// </summary>
        void monitor_Finished(ISAOutputInstance factory, object sender)
        {
            Op op = Finish;
            Invoke(op, factory);
        }

        /// <summary>
        /// Resets this factory's bar to zero. If no monitor has items left, it releases all
        /// monitors and closes the form, and FormClosing then finds CanStop true on the empty list,
        /// so it shows no prompt.
        /// </summary>
        private void Finish(ISAOutputInstance factory)
        {
            // update progress bar
            foreach (Control c in tableLayoutPanel.Controls)
                if (c.Name == factory.Name && c is ProgressBar)
                {
                    ProgressBar p = (ProgressBar)c;
                    p.Value = 0;
                }
            // check if there are remaining monitors
            if (CanStop())
            {
                ClearMonitors();
                this.Close();
            }
        }

        /// <summary>
        /// True only when every monitor reports zero remaining items; an empty list also yields
        /// true.
        /// </summary>
        private bool CanStop()
        {
            // check if there are remaining monitors
            foreach (SAOutputMonitor monitor in m_monitors)
            {
                if (monitor.RemainingItemsCount > 0)
                    return false;
            }
            return true;
        }

        void monitor_Processing(ISAOutputInstance factory, object sender)
        {
            Op op = Process;
            Invoke(op, factory);
        }
        void Process(ISAOutputInstance factory)
        {
            int remaining = 0;
            foreach (SAOutputMonitor monitor in m_monitors)
            {
                // Matches by reference to the factory object given to Set; with no match,
                // remaining stays 0 and the bar shows 100.
                if (monitor.Factory == factory)
                {
                    remaining = monitor.RemainingItemsCount;
                    break;
                }
            }
            // update progress bar
            foreach (Control c in tableLayoutPanel.Controls)
                if (c.Name == factory.Name && c is ProgressBar)
                {
                    ProgressBar p = (ProgressBar)c;
                    // Integer percent done: with m_n = 8 and remaining = 3, 100 * 3 / 8 = 37, so
                    // the bar shows 63.
                    p.Value = 100 - (100 * remaining / m_n);
                }
        }

        void monitor_Started(ISAOutputInstance factory, object sender)
        {

        }

        /// <summary>
        /// Handlers are detached before each monitor is closed and disposed, so the form gets no
        /// more of its events; emptying the list makes CanStop true.
        /// </summary>
        private void ClearMonitors()
        {
            foreach (SAOutputMonitor monitor in m_monitors)
            {
                monitor.Started -= new SAOutputEvent(monitor_Started);
                monitor.Processing -= new SAOutputEvent(monitor_Processing);
                monitor.Finished -= new SAOutputEvent(monitor_Finished);
                monitor.Close();
                monitor.Dispose();
            }
            m_monitors.Clear();
        }

        /// <summary>
        /// Signature shared by Finish and Process so either can be passed to Invoke.
        /// </summary>
        private delegate void Op(ISAOutputInstance factory);

        private void OutputController_FormClosing(object sender, FormClosingEventArgs e)
        {
            // With work left, the user is asked, and the close is cancelled unless Yes is chosen.
            if (!CanStop() && (MessageBox.Show("Output not competely generated. Close anyway ?", "Warning", MessageBoxButtons.YesNo) != DialogResult.Yes))
                e.Cancel = true;
            else
                ClearMonitors();
        }

        private void OutputController_Load(object sender, EventArgs e)
        {
            tableLayoutPanel.SuspendLayout();
            tableLayoutPanel.RowCount = m_monitors.Count;
            tableLayoutPanel.ColumnCount = 2;
            // clear rows from previous use
            tableLayoutPanel.RowStyles.Clear();
            // Row i holds the factory name in column 0 and its bar in column 1, each row with a
            // fixed 20-pixel style.
            for (int i = 0; i < m_monitors.Count; ++i)
            {
                // build label cell
                Label lbl = new Label();
                lbl.Dock = DockStyle.Fill;
                lbl.TextAlign = ContentAlignment.TopLeft;
                lbl.Text = m_monitors[i].Factory.Name;
                tableLayoutPanel.SetCellPosition(lbl, new TableLayoutPanelCellPosition(0, i));
                tableLayoutPanel.Controls.Add(lbl);
                // build progress bar cell
                ProgressBar progress = new ProgressBar();
                // Naming the bar after the factory lets Process and Finish find it; every bar
                // sharing that name is updated.
                progress.Name = lbl.Text;
                progress.Maximum = 100;
                progress.Step = 10;
                tableLayoutPanel.SetCellPosition(progress, new TableLayoutPanelCellPosition(1, i));
                tableLayoutPanel.Controls.Add(progress);
                progress.Dock = DockStyle.Top;
                // build new row for this monitor
                RowStyle style = new RowStyle(SizeType.Absolute);
                style.Height = 20;
                tableLayoutPanel.RowStyles.Add(style);
            }
            tableLayoutPanel.ResumeLayout();
            // Only the height changes: 20 pixels per row plus the frame, e.g. 3 monitors and a
            // 26-pixel gap between Size and ClientSize give 86.
            SetBounds(0, 0, 0, 20 * m_monitors.Count + (Size.Height - ClientSize.Height), BoundsSpecified.Height);
            // start all monitors
            // over a copy: the last monitor may finish at once, and then Finish clears the list
            foreach (SAOutputMonitor monitor in m_monitors.ToArray())
                monitor.Run();
        }

    }
}
