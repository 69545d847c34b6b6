using System;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.SeasonalAdjustment.Diagnostics;
using System.Diagnostics;
using System.ComponentModel;
using CylaTec.Information;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    #region X13Document

    /// <summary>
    /// A document containing X13 results.
    /// </summary>
    public class X13Document : AbstractTSDocument
    {
        /// <summary>
        /// Identifies the method used: X13
        /// </summary>
        public const string METHOD = "X13";

        private bool m_invalid;

        private X13.X13Results m_rslts;
        private InformationSet m_diags;
        private X13.Specification m_spec;

        /// <summary>
        /// Shared by every document. It starts at 0, so the first default name is "X13 [1]".
        /// </summary>
        private static int g_id;

        private TSCollection m_finals;
        private TSCollection m_det;
        private TSCollection m_other;
        private TSCollection m_b;
        private TSCollection m_c;
        private TSCollection m_d;
        private TSCollection m_e;

        /// <summary>
        /// Creates a default instance.
        /// </summary>
        public X13Document()
            : base()
        {
            Name = NextName();
            InitCollections();
        }

        /// <summary>
        /// Creates an instance with a name.
        /// </summary>
        /// <param name="name">Document name.</param>
        public X13Document(string name)
            : base()
        {
            Name = name;
            InitCollections();
        }

        /// <summary>
        /// Creates a copy of a document.
        /// </summary>
        /// <param name="doc">Document to copy.</param>
        public X13Document(X13Document doc)
            : base(doc)
        {
            // A copy gets a fresh default name and its own empty collections, not the source's
            // name or tables.
            Name = NextName();
            InitCollections();

            if (doc.m_spec != null)
            {
                // The specification is cloned, so editing the copy's specification leaves the
                // source's unchanged.
                m_spec = (X13.Specification)doc.Specification.Clone();
            }

            // Results are shared with the source, and the copy's collections are filled from them.
            m_rslts = doc.m_rslts;
            if (m_rslts != null) UpdateCollections();
        }

        private void InitCollections()
        {
            // UpdateCollections fills these collections by index from the same static descriptor
            // lists, so their order must match the lists.
            m_finals = SADocument.Create(SADocument.FinalSeries, METHOD, Name, true);
            m_det = SADocument.Create(SADocument.DeterministicSeries, METHOD, Name, true);

            m_b = SADocument.Create(LORSAVAN.X11Results.B, "X11", Name, false);
            m_c = SADocument.Create(LORSAVAN.X11Results.C, "X11", Name, false);
            m_d = SADocument.Create(LORSAVAN.X11Results.D, "X11", Name, false);
            m_e = SADocument.Create(LORSAVAN.X11Results.E, "X11", Name, false);

            m_other = SADocument.Create(SADocument.OtherSeries, METHOD, Name, true);
        }

        /// <summary>
        /// The next default name.
        /// </summary>
        /// <returns>The next default name.</returns>
        static public string NextName()
        {
            StringBuilder buff = new StringBuilder();
            buff.Append("X13 [").Append(g_id=g_id+1).Append(']');
            return buff.ToString();
        }

        /// <summary>
        /// The X13 specification for the document.
        /// </summary>
        public X13.Specification Specification
        {
            get
            {
                if (m_spec == null)
                {
                    // The default specification is used when none is set. EstimationDomain reads
                    // m_spec directly, so it returns null until a specification is set or this
                    // getter has run.
                    m_spec = X13.Specification.Default;
                }
                return m_spec;
            }
            set
            {
                SetSpec(value, true);
            }
        }

        /// <summary>
        /// The X13 Diagnostics for the document.
        /// </summary>
        public InformationSet Diagnostics
        {
            get
            {
                if (m_diags == null)
                {
                    X13.X13Results rslts = Results;

                    if (rslts != null)
                    {
                        m_diags = SADiagnostic.Create(rslts);
                    }
                }

                return m_diags;
            }
        }

        /// <summary>
        /// Gets the estimation domain of the original series
        /// </summary>
        public TSDomain EstimationDomain
        {
            get
            {
                if (TS == null || TS.TSData == null || m_spec == null)
                {
                    return null;
                }

                TSDomain domain = TS.TSData.Domain;

                // With no basic settings the full data domain is used; otherwise it is restricted to
                // the span of the basic settings.
                if (m_spec.Basic == null)
                {
                    return domain;
                }
                else
                {
                    return domain.Select(m_spec.Basic.Span);
                }                
            }
        }


        /// <summary>
        /// Sets all the data in the document.
        /// </summary>
        /// <param name="series">The time series.</param>
        /// <param name="spec">The X13 specification to be used.</param>
        /// <param name="rslts">The X13 results.</param>
        public void Set(TS series, X13.Specification spec, X13.X13Results rslts)
        {
            // Both setters run without notifying, so a single combined event is raised below.
            // Results are assigned after the setters because each setter clears them.
            bool changedData = SetTS(series, false);
            bool changedSpec = SetSpec(spec, false);
            m_rslts = rslts;
            if (m_rslts != null)
            {
                UpdateCollections();
            }
            else
            {
                // Null results mark the document invalid, so the Results getter does not start a
                // recalculation.
                m_invalid = true;
            }
            if (changedData && changedSpec)
            {
                Notify(TSDocumentEvent.All, METHOD);
            }
            else if (changedData)
            {
                Notify(TSDocumentEvent.Data, null);
            }
            else if (changedSpec)
            {
                Notify(TSDocumentEvent.Spec, METHOD);
            }
        }

        /// <summary>
        /// Sets the data and the specification.
        /// </summary>
        /// <param name="series">Time series.</param>
        /// <param name="spec">X13 specification.</param>
        public void Set(TS series, X13.Specification spec)
        {
            bool changedData = SetTS(series, false);
            bool changedSpec = SetSpec(spec, false);
            if (changedData && changedSpec)
            {
                Notify(TSDocumentEvent.All, METHOD);
            }
            else if (changedData)
            {
                Notify(TSDocumentEvent.Data, null);
            }
            else if (changedSpec)
            {
                Notify(TSDocumentEvent.Spec, METHOD);
            }
        }

        /// <summary>
        /// Sets the specification.
        /// </summary>
        /// <param name="spec">X13 specification.</param>
        /// <param name="notify">Whether to notify changes or not.</param>
        /// <returns>true if the specification has changed.</returns>
        protected bool SetSpec(X13.Specification spec, bool notify)
        {
            // The comparison is by reference. Because a clone is stored, passing the caller's
            // original object again never matches and counts as a change.
            if (m_spec == spec)
            {
                return false;
            }

            if (spec == null)
            {
                m_spec = null;
            }
            else
            {
                m_spec = (X13.Specification)spec.Clone();
            }
            // Clearing resets m_invalid, so the next read of Results triggers a recalculation.
            ClearResults(METHOD);
            if (notify)
            {
                Notify(TSDocumentEvent.Spec, METHOD);
            }
            return true;
        }
        
        /// <summary>
        /// Clears the results.
        /// </summary>
        /// <param name="spec">Name of the method.</param>
        public override void ClearResults(string spec)
        {
            m_rslts = null;
            m_diags = null;
            m_invalid = false;
            ClearCollections();
        }

        /// <summary>
        /// The X13 results.
        /// </summary>
        public X13.X13Results Results
        {
            get
            {
                // Results are computed lazily and only once. After a failure, m_invalid blocks
                // further attempts until the results are cleared.
                if (m_rslts == null && !m_invalid)
                {
                    recalc();
                }

                return m_rslts;
            }
        }
        
        /// <summary>
        /// Gets the X13 final components.
        /// </summary>
        public TSCollection FinalSeries
        {
            get
            {
                return m_finals;
            }
        }

        /// <summary>
        /// Gets the table B
        /// </summary>
        public TSCollection B
        {
            get
            {
                return m_b;
            }
        }
        
        /// <summary>
        /// Gets the tables C
        /// </summary>
        public TSCollection C
        {
            get
            {
                return m_c;
            }
        }
        
        /// <summary>
        /// Gets the tables D
        /// </summary>
        public TSCollection D
        {
            get
            {
                return m_d;
            }
        }
        
        /// <summary>
        /// Gets the tables E
        /// </summary>
        public TSCollection E
        {
            get
            {
                return m_e;
            }
        }

        /// <summary>
        /// Gets the pre-adjustment components.
        /// </summary>
        public TSCollection PreadjustmentSeries
        {
            get
            {
                return m_det;
            }
        }

        private void recalc()
        {
            if (TS == null)
            {
                return;
            }

            m_rslts = null;

            try
            {
                X13.Monitor mon = new X13.Monitor();

                // Loads the data on demand if the series has not loaded it yet.
                if (TS.HasData == TSStatus.Undefined)
                {
                    TS.Load(TSInformationType.Data);
                }

                TSData data = TS.TSData;
                m_rslts = mon.Process(data, TS.Moniker.Name, Specification);

                if (m_rslts != null)
                {
                    UpdateCollections();
                }
                else
                {
                    m_invalid = true;
                }

            }
            catch
            {
                m_rslts = null;
                m_invalid = true;
            }
        }

        private void UpdateCollections()
        {
            if (m_rslts == null)
            {
                return;
            }

            // Finals
            for (int i = 0; i < SADocument.FinalSeries.Count; ++i)
            {
                // Index i matches the order used when m_finals was created in InitCollections.
                TSData s = m_rslts.Decomposition.Series(SASeriesInfo.Convert(SADocument.FinalSeries[i].Component),
                    SADocument.FinalSeries[i].Info);
                m_finals[i].Set(s);
            }

            // B
            for (int i = 0; i < LORSAVAN.X11Results.B.Count; ++i)
            {
                TSData s = null;
                // Tables missing from the results leave their slot untouched, which is empty after
                // the last clear.
                if (m_rslts.X11Results.BTables.TryGetValue(LORSAVAN.X11Results.B[i].Name, out s))
                {
                    m_b[i].Set(s);
                }
            }

            // C
            for (int i = 0; i < LORSAVAN.X11Results.C.Count; ++i)
            {
                TSData s = null;
                if (m_rslts.X11Results.CTables.TryGetValue(LORSAVAN.X11Results.C[i].Name, out s))
                {
                    m_c[i].Set(s);
                }
            }
            
            // D
            for (int i = 0; i < LORSAVAN.X11Results.D.Count; ++i)
            {
                TSData s = null;
                if (m_rslts.X11Results.DTables.TryGetValue(LORSAVAN.X11Results.D[i].Name, out s))
                {
                    m_d[i].Set(s);
                }
            }
            
            // E
            for (int i = 0; i < LORSAVAN.X11Results.E.Count; ++i)
            {
                TSData s = null;
                if (m_rslts.X11Results.ETables.TryGetValue(LORSAVAN.X11Results.E[i].Name, out s))
                {
                    m_e[i].Set(s);
                }
            }

            // Deterministic
            for (int i = 0; i < SADocument.DeterministicSeries.Count; ++i)
            {
                TSData s = m_rslts.Series(SADocument.DeterministicSeries[i].Component);
                m_det[i].Set(s);
            }
        }

        private void ClearCollections()
        {
            ClearCollection(m_finals);
            ClearCollection(m_det);
            ClearCollection(m_b);
            ClearCollection(m_c);
            ClearCollection(m_d);
            ClearCollection(m_e);
            ClearCollection(m_other);
        }

        private void ClearCollection(TSCollection coll)
        {
            // Setting null data empties each series but keeps the entries and their names.
            TSData s = null;

            for (int i = 0; i < coll.Count; ++i)
            {
                coll[i].Set(s);
            }
        }

        /// <summary>
        /// Clones this document.
        /// </summary>
        /// <returns>Cloned document.</returns>
        public override object Clone()
        {
            return new X13Document(this);
        }
    }

    #endregion // X13Document
}
