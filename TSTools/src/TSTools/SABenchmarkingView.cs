/*
 * Adjusts each component on the list and their raw sum with the chosen method, then benchmarks the
 * direct adjustment of the sum to the sum's yearly totals. Benchmark then solves one Denton
 * problem over the components stacked end to end. Two nested types assemble that system:
 * BlockPenalty gives the penalty and its inverse weights block by block, and MSummation maps
 * between the stacked vector and the constraint vector. Both must be built with the same component
 * length. calc clears the charts first and stops at the first missing input or failed step,
 * leaving them empty; m_calc keeps calls from nesting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using NPrileRix;
using PrileRix;
using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.Benchmarking;
using CylaTec.Benchmarking.Denton;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSTools
{
    /// <summary>
    /// Multivariate Denton benchmarking of seasonally adjusted components: the adjusted components
    /// are moved as little as possible (Denton penalty on each) so that, at every period, they add
    /// up to the directly adjusted aggregate (itself benchmarked to the aggregate's yearly totals)
    /// and each keeps the yearly totals of its raw series. The yearly totals of the last component
    /// follow from the others and are not imposed twice.
    /// </summary>
    public class SABenchmarkingView : UserControl
    {
        private bool m_calc;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private SplitContainer splitContainer3;
        private TSList tsInput;
        private TSChart tsResults;
        private TSChart tsDel;
        private PropertyGrid algProperties;
        private Properties m_props = new Properties();

        public SABenchmarkingView()
        {
            InitializeComponent();
            algProperties.SelectedObject = m_props;
        }

        private void tsInput_Changed(TSEvent ev, object sender)
        {
            if (ev != TSEvent.Selection && ev != TSEvent.Display)
                calc();
        }

        private void algProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            calc();
        }

        private void calc()
        {
            if (m_calc)
                return;
            m_calc = true;
            try
            {
                clear();
                int n = tsInput.TSCollection.Count;
                if (n < 2)
                    return;
                ISASpecification spec = Utilities.CreateSpec(m_props.SeasonalAdjustmentMethod, m_props.Specification, false);
                if (spec == null)
                    return;

                TSDomain dom = null;
                foreach (TS ts in tsInput.TSCollection)
                {
                    if (ts.TSData == null)
                        ts.Load(TSInformationType.Data);
                    if (ts.TSData == null)
                        return;
                    // Every series is cut to the periods that all components share, so the stacked
                    // blocks in Benchmark line up; an empty intersection stops the computation.
                    dom = dom == null ? ts.TSData.Domain : dom.Intersection(ts.TSData.Domain);
                }
                if (dom == null || dom.Length == 0)
                    return;

                TSData[] raw = new TSData[n], sa = new TSData[n];
                TSData agg = null;
                for (int i = 0; i < n; ++i)
                {
                    raw[i] = tsInput.TSCollection[i].TSData.FitToDomain(dom);
                    ISeasonalAdjustment adj = SAManager.Instance.Process(raw[i], null, spec);
                    if (adj == null)
                        return;
                    // The adjusted series is fitted to the same domain, so every block in
                    // Benchmark has the domain's length.
                    sa[i] = adj.Series(SAComponentType.SA).FitToDomain(dom);
                    agg = agg == null ? raw[i] : agg + raw[i];
                }
                ISeasonalAdjustment dadj = SAManager.Instance.Process(agg, null, spec);
                if (dadj == null)
                    return;
                // The direct adjustment of the sum is brought onto the yearly sums of the raw
                // aggregate, multiplicatively when IsMul is set; the result is the
                // period-by-period target that Benchmark uses.
                TSData direct = new TSDenton() { IsMultiplicative = m_props.IsMul }
                    .Process(dadj.Series(SAComponentType.SA).FitToDomain(dom), agg.ChangeFrequency(1, TSAggregationType.Sum, true));
                if (direct == null)
                    return;

                TSData[] bench = Benchmark(raw, sa, direct, m_props.IsMul);
                if (bench == null)
                    return;

                List<TS> res = new List<TS>();
                res.Add(create("Aggregate (SA, benchmarked)", direct));
                List<TS> dels = new List<TS>();
                for (int i = 0; i < n; ++i)
                {
                    string name = tsInput.TSCollection[i].Moniker.Name;
                    res.Add(create(name + " (benchmarked)", bench[i]));
                    // The lower chart shows how far benchmarking moved each component: the ratio
                    // to its unbenchmarked adjustment when multiplicative, the difference
                    // otherwise.
                    dels.Add(create(name + " (differences)", m_props.IsMul ? bench[i] / sa[i] : bench[i] - sa[i]));
                }
                tsResults.TSCollection.Replace(res);
                tsDel.TSCollection.Replace(dels);
            }
            catch { }
            finally
            {
                m_calc = false;
            }
        }

        /// <summary>
        /// Stacks the adjusted components into one vector and solves the Denton problem under the
        /// yearly constraints of the first n-1 components and the contemporaneous constraints.
        /// All series share one domain.
        /// </summary>
        internal static TSData[] Benchmark(TSData[] raw, TSData[] sa, TSData target, bool mul)
        {
            // len and freq come from the first component, and the other components must match
            // them. For a start position p, head is (freq - p) % freq: quarterly with p = 1 gives
            // 3, while p = 0 gives 4 % 4 = 0, so a series starting on a year's first period has no
            // head.
            int n = sa.Length, len = sa[0].Length, freq = sa[0].Frequency;
            // first period of the first complete year
            int head = (freq - sa[0].Start.Position) % freq;
            // y holds the constraint targets in the order in which MSummation numbers its
            // constraints: years yearly totals for each of components 0..n-2, then the len period
            // values of target.
            List<double> y = new List<double>();
            int years = 0;
            for (int i = 0; i < n - 1; ++i)
            {
                TSData totals = raw[i].ChangeFrequency(1, TSAggregationType.Sum, true);
                // years is taken from the last totals computed; the raw series share one domain,
                // so every component gives the same count.
                years = totals.Length;
                for (int k = 0; k < years; ++k)
                    y.Add(totals[k]);
            }
            for (int t = 0; t < len; ++t)
                y.Add(target[t]);

            // z stacks the adjusted components end to end, with component i at positions i*len
            // through i*len+len-1.
            double[] z = new double[n * len];
            IPenaltyFunction[] blocks = new IPenaltyFunction[n];
            for (int i = 0; i < n; ++i)
            {
                sa[i].Values.CopyTo(z, i * len);
                // The multiplicative penalty is built on the component's own adjusted values; the
                // additive one needs only the length.
                blocks[i] = mul ? (IPenaltyFunction)new MultiplicativePenaltyFunction(new RC(sa[i].Values.InternalStorage()), 1) : new AdditivePenaltyFunction(len, 1);
            }
            DentonMethod denton = new DentonMethod(new BlockPenalty(blocks, len), new MSummation(n, len, years, head, freq));
            // A failed solve yields null, which calc treats as a stop.
            if (!denton.Process(new RC(y.ToArray()), new RC(z)))
                return null;
            TSData[] rslt = new TSData[n];
            for (int i = 0; i < n; ++i)
            {
                double[] x = new double[len];
                // denton.Result is laid out like z, so block i is copied back into a series that
                // starts where component i starts.
                Array.Copy(denton.Result, i * len, x, 0, len);
                rslt[i] = new TSData(sa[i].Start, x);
            }
            return rslt;
        }

        /// <summary>
        /// Block-diagonal penalty: one Denton penalty per component, no cross terms.
        /// </summary>
        private class BlockPenalty : IPenaltyFunction
        {
            private IPenaltyFunction[] m_blocks;
            private int m_len;

            public BlockPenalty(IPenaltyFunction[] blocks, int len)
            {
                m_blocks = blocks;
                m_len = len;
            }

            public int Dim { get { return m_blocks.Length * m_len; } }

            public double InvA(int i, int j)
            {
                // Entries that pair positions of two different components are zero. Within one
                // block, division and remainder turn the global indices into local ones: with len
                // 12, positions 14 and 17 map to entry (2, 5) of block 1.
                if (i / m_len != j / m_len)
                    return 0;
                return m_blocks[i / m_len].InvA(i % m_len, j % m_len);
            }

            public double Penalty(RC r)
            {
                double p = 0;
                // The total penalty is the sum of each component's penalty on its own slice of the
                // stacked vector.
                for (int i = 0; i < m_blocks.Length; ++i)
                    p += m_blocks[i].Penalty(r.Range(i * m_len, (i + 1) * m_len));
                return p;
            }
        }

        /// <summary>
        /// Constraints on the stacked components: first the yearly sums of components 0..n-2, year
        /// by year, then, period by period, the sum of all components.
        /// </summary>
        private class MSummation : ISummation
        {
            private int m_n, m_len, m_years, m_head, m_freq;

            public MSummation(int n, int len, int years, int head, int freq)
            {
                m_n = n;
                m_len = len;
                m_years = years;
                m_head = head;
                m_freq = freq;
            }

            public int Dim { get { return m_n * m_len; } }

            /// <summary>
            /// One constraint per year for each of the first n-1 components, plus one per period: n
            /// = 3, years = 3 and len = 12 give 2*3 + 12 = 18.
            /// </summary>
            public int SDim { get { return (m_n - 1) * m_years + m_len; } }

            /// <summary>
            /// Positions (in the stacked vector) that constraint i adds up.
            /// </summary>
            private IEnumerable<int> Items(int i)
            {
                // With n = 3, len = 12, quarterly data, head 0 and years 3, ycnt is 6. Constraint
                // 4 is year 1 of component 1 and adds positions 16 to 19; constraint 11 is period
                // 5 and adds positions 5, 17 and 29.
                int ycnt = (m_n - 1) * m_years;
                if (i < ycnt)
                {
                    int s = i / m_years, beg = s * m_len + m_head + (i % m_years) * m_freq;
                    for (int t = beg; t < beg + m_freq; ++t)
                        yield return t;
                }
                else
                {
                    for (int s = 0; s < m_n; ++s)
                        yield return s * m_len + i - ycnt;
                }
            }

            /// <summary>
            /// Gives entry i of B'x, the sum of the values of the constraints that position i takes
            /// part in. That is always the period constraint of its t, plus the yearly constraint
            /// of its year for any component before the last.
            /// </summary>
            public double Bx(int i, RC x)
            {
                int s = i / m_len, t = i % m_len;
                double r = x[(m_n - 1) * m_years + t];
                int k = (t - m_head) / m_freq;
                // t >= m_head is needed because the division truncates toward zero: with head 3
                // and freq 4, t = 1 gives (1 - 3) / 4 = 0 and would land in year 0. k < m_years
                // drops the periods after the last complete year.
                if (s < m_n - 1 && t >= m_head && k < m_years)
                    r += x[s * m_years + k];
                return r;
            }

            public double Btz(int i, RC z)
            {
                double r = 0;
                // Gives constraint i applied to z, the sum of the stacked positions it covers.
                foreach (int j in Items(i))
                    r += z[j];
                return r;
            }

            public Matrix BXB(IPenaltyFunction fn)
            {
                // Builds B A^-1 B' over the constraint space: each entry sums InvA over every pair
                // of positions of constraints i and j. Only the lower triangle is computed; it is
                // then mirrored into the upper one.
                int dim = SDim;
                Matrix bxb = new Matrix(dim, dim);
                for (int i = 0; i < dim; ++i)
                    for (int j = 0; j <= i; ++j)
                    {
                        double d = 0;
                        foreach (int k in Items(i))
                            foreach (int l in Items(j))
                                d += fn.InvA(k, l);
                        bxb[i, j] = d;
                        bxb[j, i] = d;
                    }
                return bxb;
            }

            public Matrix BAB(CylaTec.Benchmarking.Cholette.IVariance var)
            {
                // The same pairwise sum as BXB, with the variance V in place of InvA.
                int dim = SDim;
                Matrix bab = new Matrix(dim, dim);
                for (int i = 0; i < dim; ++i)
                    for (int j = 0; j <= i; ++j)
                    {
                        double d = 0;
                        foreach (int k in Items(i))
                            foreach (int l in Items(j))
                                d += var.V(k, l);
                        bab[i, j] = d;
                        bab[j, i] = d;
                    }
                return bab;
            }
        }

        private static TS create(string name, TSData data)
        {
            TS ts = TSFactory.Instance.CreateTS();
            ts.Moniker.Name = name;
            ts.Set(data);
            return ts;
        }

        private void clear()
        {
            tsResults.TSCollection.Clear();
            tsDel.TSCollection.Clear();
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.splitContainer2 = new SplitContainer();
            this.splitContainer3 = new SplitContainer();
            this.tsInput = new TSList();
            this.tsResults = new TSChart();
            this.tsDel = new TSChart();
            this.algProperties = new PropertyGrid();
            this.SuspendLayout();
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Size = new Size(612, 288);
            this.splitContainer1.SplitterDistance = 430;
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            this.splitContainer1.Panel2.Controls.Add(this.algProperties);
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Size = new Size(430, 288);
            this.splitContainer2.SplitterDistance = 150;
            this.splitContainer2.Panel1.Controls.Add(this.tsInput);
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer3);
            this.splitContainer3.Dock = DockStyle.Fill;
            this.splitContainer3.Orientation = Orientation.Horizontal;
            this.splitContainer3.Size = new Size(276, 288);
            this.splitContainer3.SplitterDistance = 180;
            this.splitContainer3.Panel1.Controls.Add(this.tsResults);
            this.splitContainer3.Panel2.Controls.Add(this.tsDel);
            this.tsInput.AllowDrop = true;
            this.tsInput.Dock = DockStyle.Fill;
            this.tsInput.Information = new TSInfoType[] { TSInfoType.Name, TSInfoType.Start, TSInfoType.End };
            this.tsInput.Interactive = true;
            this.tsInput.MultiSelection = true;
            this.tsInput.Name = "tsInput";
            this.tsInput.ShowHeader = true;
            this.tsInput.ToolWindowLayout = false;
            this.tsInput.TSToolTip = TSToolTipType.None;
            this.tsInput.UpdateMode = TSUpdateMode.Append;
            this.tsInput.Changed += new TSControlEvent(this.tsInput_Changed);
            this.tsResults.AllowDrop = true;
            this.tsResults.Dock = DockStyle.Fill;
            this.tsResults.Name = "tsResults";
            this.tsResults.ToolWindowLayout = false;
            this.tsResults.TSToolTip = TSToolTipType.None;
            this.tsResults.UpdateMode = TSUpdateMode.None;
            this.tsDel.AllowDrop = true;
            this.tsDel.Dock = DockStyle.Fill;
            this.tsDel.Name = "tsDel";
            this.tsDel.ToolWindowLayout = false;
            this.tsDel.TSToolTip = TSToolTipType.None;
            this.tsDel.UpdateMode = TSUpdateMode.None;
            this.algProperties.Dock = DockStyle.Fill;
            this.algProperties.ToolbarVisible = false;
            this.algProperties.PropertyValueChanged += new PropertyValueChangedEventHandler(this.algProperties_PropertyValueChanged);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "SABenchmarkingView";
            this.Size = new Size(612, 288);
            this.ResumeLayout(false);
        }

        private class Properties
        {
            private SAMethod m_method = SAMethod.TramoSeats;
            private SASpec m_saspec = SASpec.RSA5;
            /// <summary>
            /// Turns on multiplicative benchmarking of both the aggregate and the components, and
            /// ratios instead of differences in the lower chart; it is off by default.
            /// </summary>
            private bool m_mul;

            [Category("Seasonal adjustment"), DisplayName("SA method"), DefaultValue(SAMethod.TramoSeats)]
            public SAMethod SeasonalAdjustmentMethod { get { return m_method; } set { m_method = value; } }

            [Category("Seasonal adjustment"), DisplayName("SA specification"), DefaultValue(SASpec.RSA5)]
            public SASpec Specification { get { return m_saspec; } set { m_saspec = value; } }

            [Category("Benchmarking"), DisplayName("Multiplicative"), DefaultValue(false)]
            public bool IsMul { get { return m_mul; } set { m_mul = value; } }
        }
    }
}
