/*
 * Keeps an X12 seasonal adjustment of one series, made of the series, a cloned specification and
 * results that are computed lazily the first time Results is read. The results are spread into
 * collections of final, deterministic, X11 A–E table and regressor series. These collections are
 * created once per document and then refilled in place. Changing the specification through SetSpec
 * clears the results, the diagnostics and every collection, so the next read of Results runs the
 * processing again. The m_invalid flag stops repeated recalculation after a failed run until the
 * results are cleared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Monitor = CylaTec.SeasonalAdjustment.X12.Monitor;
using Specification = CylaTec.SeasonalAdjustment.X12.Specification;
using X12Results = CylaTec.SeasonalAdjustment.X12.X12Results;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    public class X12Document : CylaTec.TimeSeries.SimpleTS.Series.AbstractTSDocument
    {
        /// <summary>
        /// Method tag passed when collections are created and with spec and all-change
        /// notifications.
        /// </summary>
        public const string METHOD = "X12";

        public
        X12Document()
        {
            Name = NextName();
            InitCollections();
        }

        public
        X12Document( string name )
        {
            Name = name;
            InitCollections();
        }

        /// <summary>
        /// The copy gets a freshly generated name rather than the source's, and its own spec clone.
        /// It shares the source's results object and refills its own collections from it. m_invalid
        /// is not copied, so it starts false.
        /// </summary>
        public
        X12Document( X12Document doc) : base(doc)
        {
            Name = NextName();
            InitCollections();
            if (doc.m_spec != null)
                m_spec = (Specification)doc.Specification.Clone();
            m_rslts = doc.m_rslts;
            if (m_rslts != null) UpdateCollections();
        }

        /// <summary>
        /// Builds each collection once, before any results exist. Later updates only set data into
        /// these series or append to m_regs. The final, deterministic and other collections are
        /// tagged with METHOD, and the A–E ones with "X11".
        /// </summary>
        private void InitCollections()
        {
            m_finals = SADocument.Create(SADocument.FinalSeries, X12Document.METHOD, Name, true);
            m_det = SADocument.Create(SADocument.DeterministicSeries, X12Document.METHOD, Name, true);

            m_a = SADocument.Create(CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.A, "X11", Name, false);
            m_b = SADocument.Create(CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.B, "X11", Name, false);
            m_c = SADocument.Create(CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.C, "X11", Name, false);
            m_d = SADocument.Create(CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.D, "X11", Name, false);
            m_e = SADocument.Create(CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.E, "X11", Name, false);
            m_other = SADocument.Create(SADocument.OtherSeries, X12Document.METHOD, Name, true);
            
            m_regs = CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.CreateTSCollection();
        }

        /// <summary>
        /// Increments a static counter, so names run "X12 [1]", "X12 [2]" and so on across all
        /// documents. The new modifier hides a base member of the same name.
        /// </summary>
        public new
        static string NextName()
        {
            StringBuilder n = new StringBuilder();
            n.Append("X12 [").Append(++g_id).Append(']');
            return n.ToString();
        }

        public
        Specification Specification
        {
            get {
                // Reading never returns null, because a missing spec is replaced by
                // Specification.Default and that value is kept.
                if (m_spec == null) m_spec = Specification.Default;
                return m_spec;
            }
            set {
                // Setting goes through SetSpec with notification on, which clones the value and
                // clears the results.
                SetSpec(value, true);
            }
        }

        public
        CylaTec.TimeSeries.SimpleTS.Data.TSDomain
        EstimationDomain
        {
            get {
                // Reads m_spec directly, so it returns null instead of installing the default spec
                // when none is set.
                if (TS == null || TS.TSData == null || m_spec == null) return null;
                CylaTec.TimeSeries.SimpleTS.Data.TSDomain whole = TS.TSData.Domain;
                // Without a Transform part the whole data domain is used; otherwise the domain is
                // cut to Basic.Span.
                if (m_spec.Transform == null) return whole;
                return whole.Select(m_spec.Basic.Span);
            } 
        }

        public
        CylaTec.Information.InformationSet
        Diagnostics
        {
            get {
                // Built from Results on the first read, which may run the whole processing. If
                // there are still no results it stays null and is tried again on the next read.
                if (m_diags == null)
                {
                    X12Results r = Results;
                    if (r != null) m_diags = SADiagnostic.Create(r);
                }
                return m_diags;
            }
        }

        public
        void
        Set(CylaTec.TimeSeries.SimpleTS.Series.TS series, Specification spec, X12Results rslts)
        {
            // Both setters run with notification off, so that a single event can be sent below.
            // The event is All when both the series and the spec changed, Data when only the
            // series changed, and Spec when only the spec changed.
            bool new_ts = SetTS(series, false), new_spec = SetSpec(spec, false);

            // This must come after SetSpec, whose ClearResults would otherwise throw these results
            // away.
            m_rslts = rslts;

            // A null result marks the document invalid, so Results will not try to recompute it.
            if ( m_rslts != null) UpdateCollections();
            else m_invalid = true;

            if (new_ts && new_spec)
                Notify(CylaTec.TimeSeries.SimpleTS.Series.TSDocumentEvent.All, METHOD );
            else if (new_ts) Notify(CylaTec.TimeSeries.SimpleTS.Series.TSDocumentEvent.Data, null);
            else if (new_spec) Notify(CylaTec.TimeSeries.SimpleTS.Series.TSDocumentEvent.Spec, METHOD);
        }


        /// <summary>
        /// sets the document TS and specifications, no results
        /// </summary>
        /// <param name="series"></param>
        /// <param name="spec"></param>
        public
        void
        Set(CylaTec.TimeSeries.SimpleTS.Series.TS series, Specification spec)
        {
            // Sends the same single event as the overload above. SetSpec clears any results when
            // the spec changes.
            bool new_ts = SetTS(series, false), new_spec = SetSpec(spec, false);
            if (new_ts && new_spec)
                Notify(CylaTec.TimeSeries.SimpleTS.Series.TSDocumentEvent.All, METHOD);
            else if (new_ts) Notify(CylaTec.TimeSeries.SimpleTS.Series.TSDocumentEvent.Data, null);
            else if (new_spec) Notify(CylaTec.TimeSeries.SimpleTS.Series.TSDocumentEvent.Spec, METHOD);
        }


         protected 
        bool
        SetSpec( Specification spec, bool notify)
        {
            // This is a reference comparison, so only the very same instance counts as unchanged.
            // Since the stored value is a clone, passing back the object from the Specification
            // getter returns false, but an equal copy still clears the results.
            if (m_spec == spec) return false;

            // Stores a clone, so that later edits to the caller's object cannot change the
            // document behind its back.
            if (spec == null) m_spec = null;
            else m_spec = (Specification)spec.Clone();
           
            // Clears the results and collections before any notification goes out, so listeners
            // never see stale results.
            ClearResults(METHOD);

            if (notify) Notify(CylaTec.TimeSeries.SimpleTS.Series.TSDocumentEvent.Spec, METHOD);
            return true;
        }

        /// <summary>
        /// Drops the results and diagnostics and resets the invalid flag, so the next read of
        /// Results recalculates. The collections keep their series objects but their data is
        /// emptied. The spec argument is not used.
        /// </summary>
        public
        override
        void
        ClearResults(string spec)
        {
            m_rslts = null;
            m_diags = null;
            m_invalid = false;

            ClearCollections();
        }

        public
        X12Results Results
        {
            get {
                // Recalculates only when there are no results and no recorded failure. After a
                // failure it keeps returning null until ClearResults resets m_invalid.
                if (m_rslts == null && ! m_invalid) recalc();
                return m_rslts;
            }
        }

        public
        CylaTec.TimeSeries.SimpleTS.Series.TSCollection
        FinalSeries
        {
            get { return m_finals; }
        }

        public 
        CylaTec.TimeSeries.SimpleTS.Series.TSCollection
        B 
        {
            get { return m_b; }
        }

        public
        CylaTec.TimeSeries.SimpleTS.Series.TSCollection
        A
        {
            get { return m_a; }
        }

        public
        CylaTec.TimeSeries.SimpleTS.Series.TSCollection
        C
        {
            get { return m_c; }
        }

        public
        CylaTec.TimeSeries.SimpleTS.Series.TSCollection
        D
        {
            get { return m_d; }
        }
        public
        CylaTec.TimeSeries.SimpleTS.Series.TSCollection
        E
        {
            get { return m_e; }
        }

        public
        CylaTec.TimeSeries.SimpleTS.Series.TSCollection
        PreadjustmentSeries 
        {
            get { return m_det; }
        }

        public
        CylaTec.TimeSeries.SimpleTS.Series.TSCollection
        Regressors
        {
            get { return m_regs; }
        }

        private
        void
        recalc()
        {
            // Without a series nothing changes and m_invalid stays false, so each later read tries
            // again.
            if (TS == null) return;
            
            m_rslts = null;

            try
            {
                Monitor mon = new Monitor();
                // Loads the data on demand while its status is still Undefined.
                if (TS.HasData == CylaTec.TimeSeries.SimpleTS.Series.TSStatus.Undefined)
                    TS.Load(CylaTec.TimeSeries.SimpleTS.Series.TSInformationType.Data);

                CylaTec.TimeSeries.SimpleTS.Data.TSData data = TS.TSData;
                // Uses the Specification property, so a missing spec is replaced by the default
                // before processing.
                m_rslts = mon.Process(data, TS.Moniker.Name, Specification);
                if (m_rslts != null) UpdateCollections();
                else m_invalid = true;
            }
            catch
            {
                // Any exception is swallowed and recorded as an invalid run, which blocks retries
                // until the results are cleared.
                m_rslts = null;
                m_invalid = true;
            }
        }

        private 
        void 
        UpdateCollections()
        {
          if (m_rslts == null) return;

            // Slot i of m_finals goes with SADocument.FinalSeries[i], the list it was created from
            // in InitCollections. It is filled from the decomposition using that entry's component
            // and info.
            for (int i = 0; i < SADocument.FinalSeries.Count; i++)
            {
                CylaTec.TimeSeries.SimpleTS.Data.TSData d =
                    m_rslts.Decomposition.Series(SASeriesInfo.Convert(SADocument.FinalSeries[i].Component),
                        SADocument.FinalSeries[i].Info);
                m_finals[i].Set(d);
            }
            // X11 tables are looked up by name. A table missing from the results leaves its slot
            // as it was, which is empty after ClearCollections.
            for (int i = 0; i < CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.A.Count; i++)
            {
                CylaTec.TimeSeries.SimpleTS.Data.TSData d = null;
                if (  m_rslts.X11Results.ATables.TryGetValue(
                    CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.A[i].Name, out d) )
                    m_a[i].Set(d);
            }
            for (int i = 0; i < CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.B.Count; i++)
            {
                CylaTec.TimeSeries.SimpleTS.Data.TSData d = null;
                if (m_rslts.X11Results.BTables.TryGetValue(
                    CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.B[i].Name, out d) )
                    m_b[i].Set(d);
            }
            for (int i = 0; i < CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.C.Count; i++)
            {
                CylaTec.TimeSeries.SimpleTS.Data.TSData d = null;
                if (m_rslts.X11Results.CTables.TryGetValue(
                    CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.C[i].Name, out d) )
                    m_c[i].Set(d);
            }
            for (int i = 0; i < CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.D.Count; i++)
            {
                CylaTec.TimeSeries.SimpleTS.Data.TSData d = null;
                if (m_rslts.X11Results.DTables.TryGetValue(
                    CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.D[i].Name, out d) )
                    m_d[i].Set(d);
            }
            for (int i = 0; i < CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.E.Count; i++)
            {
                CylaTec.TimeSeries.SimpleTS.Data.TSData d = null;
                if (m_rslts.X11Results.ETables.TryGetValue(
                    CylaTec.SeasonalAdjustment.LORSAVAN.X11Results.E[i].Name, out d) )
                    m_e[i].Set(d);
            }
            // Deterministic series are taken directly by component, with no presence check.
            for (int i = 0; i < SADocument.DeterministicSeries.Count; i++)
            {
                CylaTec.TimeSeries.SimpleTS.Data.TSData d = m_rslts.Series(
                        SADocument.DeterministicSeries[i].Component);
                m_det[i].Set(d);
            }
            
            if ( m_spec != null && m_spec.Basic.UsePreprocessing)
            {
                //extend by one period
                CylaTec.TimeSeries.SimpleTS.Data.TSDomain estimationDom = TS.TSData.Domain.Select(m_spec.Basic.Span);
                // Adds Frequency observations to the length; with a frequency of 12, for example,
                // a length of 120 becomes 132.
                estimationDom = new CylaTec.TimeSeries.SimpleTS.Data.TSDomain(estimationDom.Start, estimationDom.Length+estimationDom.Frequency);
                // The regressor series come back as one flat list with one entry per variable
                // column. The loops below walk the items and their Dim columns with a single
                // running index, so items of dimension 1 and 6 use regs[0] through regs[6]. The
                // list must therefore hold the total of all Dim values.
                IList<CylaTec.TimeSeries.SimpleTS.Data.TSData> regs = m_rslts.PreProcessing.RegArima.Regressors(estimationDom);
                int i = 0;
                foreach (CylaTec.TimeSeries.SimpleTS.Regression.RegressionItem<CylaTec.TimeSeries.SimpleTS.Regression.ITSVariable> ri in m_rslts.PreProcessing.RegArima.X.Items)
                {
                    for (int v = 0; v < ri.Dim; v++)
                    {
                        // Each column becomes a new series named after its variable's item
                        // description. The series are appended, so m_regs must have been emptied
                        // first.
                        m_regs.Add(CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.CreateTS(new CylaTec.TimeSeries.SimpleTS.Series.TSMoniker(null, null, ri.Variable.ItemDescription(v)), null, regs[i++]));
                    }
                }
            }
        }

        private
        void
        ClearCollections()
        {
            // Empties the data of every fixed collection while keeping its series; m_regs is
            // cleared outright because it is rebuilt from the results each time.
            ClearCollection( m_finals );
            ClearCollection( m_det );
            ClearCollection( m_a );
            ClearCollection( m_b );
            ClearCollection( m_c );
            ClearCollection( m_d );
            ClearCollection( m_e );
            ClearCollection( m_other );
            m_regs.Clear();
        }

        private
        void
        ClearCollection( CylaTec.TimeSeries.SimpleTS.Series.TSCollection coll )
        {
            // The typed local makes the call bind to Set with a TSData argument.
            CylaTec.TimeSeries.SimpleTS.Data.TSData empty = null;
            for (int i = 0; i < coll.Count; i++)
            {
                coll[i].Set(empty);
            }
        }

        public
        override
        object
        Clone()
        {
            // Goes through the copy constructor, so the clone gets a new name and its own spec,
            // but shares the results object.
            return new X12Document(this);
        }

        private Specification m_spec;
        private bool m_invalid;
        private X12Results m_rslts;
        private CylaTec.Information.InformationSet m_diags;

        /// <summary>
        /// Counter behind NextName, shared by all documents.
        /// </summary>
        private
        static int g_id;

        CylaTec.TimeSeries.SimpleTS.Series.TSCollection m_finals;
        CylaTec.TimeSeries.SimpleTS.Series.TSCollection m_det;
        CylaTec.TimeSeries.SimpleTS.Series.TSCollection m_other;

        /// <summary>
        /// X11 table collections A to E, filled by name lookup in UpdateCollections.
        /// </summary>
        CylaTec.TimeSeries.SimpleTS.Series.TSCollection m_a, m_b, m_c, m_d, m_e;

        CylaTec.TimeSeries.SimpleTS.Series.TSCollection m_regs;
    }
}
