/*
 * Differences a time series dropped into the moniker view and shows the result below the toolbar.
 * UpdateDifferences loads the series and passes its data, after CleanExtremities, to Calc. Calc
 * builds a differencing filter, applies it, and optionally subtracts the mean. In automatic mode a
 * unit-root searcher picks the regular and seasonal orders. In manual mode the orders come from
 * the combo boxes. ShowResults then hands the data to the DifferencedSeries view and syncs the
 * combo selections, while m_internal keeps those selection changes from re-entering the handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PrileRix;
using CylaTec;
using CylaTec.Data;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using Nevron.UI.WinForm.Controls;

namespace LORVOTRA
{
    public partial class DifferencingTool : UserControl
    {
        public DifferencingTool()
        {
            InitializeComponent();

            // The item index doubles as the order: choosing index 2 sets m_d to 2 in
            // nregOrder_Click, and ShowResults selects index m_d.
            nregOrder.Items.Add("D=0");
            nregOrder.Items.Add("D=1");
            nregOrder.Items.Add("D=2");
            nregOrder.Items.Add("D=3");

            nseasOrder.Items.Add("BD=0");
            nseasOrder.Items.Add("BD=1");
        }
        /// <summary>
        /// True while UpdateDifferences runs, so handlers fired by its own combo box updates return
        /// at once instead of recomputing.
        /// </summary>
        private bool m_internal;
        void UpdateDifferences()
        {
            try
            {
                m_internal = true;
                CylaTec.TimeSeries.SimpleTS.Series.TS ts = tsMonikerView1.TS as CylaTec.TimeSeries.SimpleTS.Series.TS;
                if (ts == null)
                {
                    Reset();
                    return;
                }
                // A series whose status is still Undefined is loaded before TSData is read.
                if (ts.HasData == CylaTec.TimeSeries.SimpleTS.Series.TSStatus.Undefined)
                    ts.Load(CylaTec.TimeSeries.SimpleTS.Series.TSInformationType.Data);
                TSData data = ts.TSData;
                if (data == null)
                {
                    Reset();
                    return;
                }
                // Results are shown only when Calc succeeds; otherwise the view and both
                // selections are cleared.
                if (Calc(ts.Moniker.Name, data.CleanExtremities()))
                    ShowResults(ts.Moniker.Name);
                else
                    Reset();
            }
            finally
            {
                // Cleared in finally so that an exception during loading does not leave every
                // later click ignored.
                m_internal = false;
            }
        }
        public void Reset()
        {
            differencedSeries.Reset();
            m_dseries = null;
            ((NComboBox)nregOrder.HostedControl).SelectedIndex = -1;
            ((NComboBox)nseasOrder.HostedControl).SelectedIndex = -1;
        }
        /// <summary>
        /// A value of -1 means no order is known yet; after an automatic run these hold the
        /// estimated orders.
        /// </summary>
        private int m_d = -1;
        private int m_bd = -1;
        private bool m_meancorrection = true;
        private bool m_IsAutomatic = true;
        /// <summary>
        /// Changing the mode does not recompute. False starts the manual orders at 0, and true sets
        /// them back to -1 until the next estimation.
        /// </summary>
        public bool IsAutomatic
        {
            get { return m_IsAutomatic; }
            set
            {
                m_IsAutomatic = value;
                if (m_IsAutomatic)
                {
                    m_d = -1;
                    m_bd = -1;
                }
                else
                {
                    m_d = 0;
                    m_bd = 0;
                }
            }
        }
        /// <summary>
        /// Writes are ignored while in automatic mode; BD and MeanCorrection follow the same rule.
        /// </summary>
        public int D
        {
            get { return m_d; }
            set
            {
                if (!m_IsAutomatic)
                    m_d = value;
            }
        }
        public int BD
        {
            get { return m_bd; }
            set
            {
                if (!m_IsAutomatic)
                    m_bd = value;
            }
        }
        [Browsable(false)]
        public CylaTec.TimeSeries.SimpleTS.Series.TS TS
        {
            get { return tsMonikerView1.TS as CylaTec.TimeSeries.SimpleTS.Series.TS; }
            set { tsMonikerView1.TS = value; }
        }
        public bool MeanCorrection
        {
            get { return m_meancorrection; }
            set
            {
                if (!m_IsAutomatic)
                    m_meancorrection = value;
            }
        }

        TSData m_dseries;
        public TSData DifferencedSeries
        {
            get { return m_dseries; }
        }
        CylaTec.Maths.LinearFilters.BFilter m_ur;
        public CylaTec.Maths.LinearFilters.BFilter DifferencingFilter
        {
            get { return m_ur; }
        }


        /// <summary>
        /// Returns false when there are missing values or on any exception. m_dseries and m_ur are
        /// nulled first, so a failure leaves no stale result.
        /// </summary>
        bool Calc(string name, TSData series)
        {
            try
            {
                m_dseries = null;
                m_ur = null;
                if (series.Values.HasMissingValues)
                    return false;

                if (m_IsAutomatic)
                {
                    CylaTec.SeasonalAdjustment.TramoSeats.Impl.UnitRootsSearcher ur = new CylaTec.SeasonalAdjustment.TramoSeats.Impl.UnitRootsSearcher();
                    ur.Process(series.Domain.Frequency, series.Values.InternalStorage());
                    m_d = ur.D;
                    m_bd = ur.BD;
                    m_ur = ur.DifferencingFilter;

                    // Mean correction is switched on only when the absolute TMean exceeds 1.96.
                    m_meancorrection = Math.Abs(ur.TMean) > 1.96;
                }
                else
                {
                    // Adds 1 once per regular difference and the frequency once per seasonal
                    // difference; for example monthly data with D=1 and BD=1 adds 1 and 12.
                    // Seasonal roots are skipped when the frequency is 1 or less.
                    CylaTec.Maths.Polynomials.UnitRoots ur = new CylaTec.Maths.Polynomials.UnitRoots();
                    for (int i = 0; i < m_d; i++)
                        ur.Add(1);
                    int freq = series.Domain.Frequency;
                    if (freq > 1)
                        for (int i = 0; i < m_bd; i++)
                            ur.Add(freq);

                    m_ur = CylaTec.Maths.LinearFilters.BFilter.Promote(ur.ToPolynomial());
                }
                double[] values = series.Values.InternalStorage();
                double[] storage = values;
                // With both orders zero no filter runs, and storage is the same array that
                // InternalStorage returned.
                if (m_bd != 0 || m_d != 0)
                    storage = m_ur.Filter(values);

                if (m_meancorrection)
                {
                    // Subtracts the arithmetic mean, so 1, 2, 3 becomes -1, 0, 1.
                    double mean = 0;
                    for (int i = 0; i < storage.Length; i++)
                        mean += storage[i];
                    mean /= storage.Length;
                    for (int i = 0; i < storage.Length; i++)
                        storage[i] -= mean;
                }

                // Each filtered value needs Length - 1 earlier observations, so the output starts
                // that many periods after the input.
                TSPeriod start = series.Domain.Start + (m_ur.Length - 1);
                m_dseries = new TSData(start, storage);
                return true;
            }
            catch
            {
                return false;
            }
        }

        void ShowResults(string name)
        {
            // SetData is called before the null check. The combo selections are changed only when
            // a result exists.
            differencedSeries.SetData(name, m_dseries);
            if (m_dseries != null)
            {
                ((NComboBox)nregOrder.HostedControl).SelectedIndex = m_d;
                ((NComboBox)nseasOrder.HostedControl).SelectedIndex = m_bd;
            }
            else
                Reset();
       }

        /// <summary>
        /// Picking a regular order switches to manual mode, keeps the current BD and mean
        /// correction, and recomputes.
        /// </summary>
        private void nregOrder_Click(object sender, CommandEventArgs e)
        {
            if (m_internal)
                return;

            m_IsAutomatic = false;
            m_d = ((NComboBox)nregOrder.HostedControl).SelectedIndex;
            UpdateDifferences();
        }

        /// <summary>
        /// A seasonal choice also forces mean correction back on.
        /// </summary>
        private void nseasOrder_Click(object sender, CommandEventArgs e)
        {
            if (m_internal)
                return;

            m_IsAutomatic = false;
            m_meancorrection = true;
            m_bd = ((NComboBox)nseasOrder.HostedControl).SelectedIndex;
            UpdateDifferences();
        }

        /// <summary>
        /// A new series restores automatic mode, and the recomputation runs through Invoke on the
        /// control's thread.
        /// </summary>
        private void tsMonikerView1_Changed(TSEvent ev, object sender)
        {
            if (m_internal)
                return;
            m_IsAutomatic = true;
            Invoke(new Redraw(UpdateDifferences));
        }


        /// <summary>
        /// Not guarded by m_internal; it always re-estimates from scratch.
        /// </summary>
        private void nAuto_Click(object sender, CommandEventArgs e)
        {
            m_IsAutomatic = true;
            UpdateDifferences();
        }
    }

	
}
