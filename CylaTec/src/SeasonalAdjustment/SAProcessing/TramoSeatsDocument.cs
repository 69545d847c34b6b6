/*
 * Keeps a time series and a TRAMO-SEATS specification together, runs the processing lazily when
 * Results is first read, and publishes the outcome through fixed collections of output series.
 * Those collections are built from SADocument's static lists, and UpdateCollections fills them
 * position by position, so list order and collection order must stay aligned. A change of
 * specification through SetSpec discards results, diagnostics and series data. A failed
 * computation sets m_invalid, so reads do not retry until the results are cleared again.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.SeasonalAdjustment;
using CylaTec.Information;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
	/// <summary>
	/// Summary description for TramoSeatsDocument.
	/// </summary>
	public class TramoSeatsDocument : AbstractTSDocument
	{
        /// <summary>
        /// Written into each output series' metadata and passed along with Spec and All
        /// notifications.
        /// </summary>
        public const string METHOD = "TramoSeats";

		public TramoSeatsDocument()
        {
			// Name must be set before InitCollections, which stores it in every output series'
			// metadata.
			Name = NextName();
            InitCollections();
		}

		public TramoSeatsDocument(string name)
        {
			Name = name;
            InitCollections();
        }

		/// <summary>
		/// Copies the specification and shares the cached results object; output collections are
		/// rebuilt and filled from those results.
		/// </summary>
		public TramoSeatsDocument(TramoSeatsDocument doc) : base((AbstractTSDocument) doc)
		{
            // The copy gets its own generated name and output collections; only the results object
            // is shared, so both documents expose the same results instance.
            Name = NextName();
			InitCollections();
            
			if (doc.m_spec != null) {
				m_spec = (Specification) doc.Specification.Clone();
			}
			// m_invalid is not copied, so a copy starts with m_invalid false and will try to
			// compute on a Results read if the shared results are null.
			m_rslts = doc.m_rslts;
			if (m_rslts != null) UpdateCollections();
		}

        private void InitCollections() {
            // Each collection gets one series per entry of the matching static list, named by the
            // entry's description. m_regs starts empty because its content depends on the
            // estimated model.
            m_finals = SADocument.Create(SADocument.FinalSeries, METHOD, Name, true);
            m_stoch = SADocument.Create(SADocument.StochasticSeries, METHOD, Name, true);
            m_det = SADocument.Create(SADocument.DeterministicSeries, METHOD, Name, true);
            m_other = SADocument.Create(SADocument.OtherSeries, METHOD, Name, true);
            m_regs = TSFactory.Instance.CreateTSCollection();
        }

        static TramoSeatsDocument()
        {
        }

        private static int g_id = 0;
		public static string NextName() {
			StringBuilder sb = new StringBuilder();
			// Increments a static counter before formatting, so successive names read TramoSeats
			// [1], TramoSeats [2] and so on.
			sb.Append("TramoSeats [").Append(g_id = g_id + 1).Append(']');
			return sb.ToString();
        }

		public CylaTec.SeasonalAdjustment.TramoSeats.Specification Specification {
			get {
                // Reading the property stores the default specification, so later checks of m_spec
                // see it as set.
                if (m_spec == null) {
                    m_spec = CylaTec.SeasonalAdjustment.TramoSeats.Specification.Default;
                }
                return m_spec;
			}
			set {
				SetSpec(value, true);
			}
		}

		public InformationSet Diagnostics {
			get {
				// Computed once from Results, which may run the whole processing; ClearResults
				// resets this cache.
				if (m_diags == null) {
					TramoSeatsResults t = Results;
					if (t != null) {
						m_diags = SADiagnostic.Create(t);
					}
				}
				return m_diags;
			}
		}

		public  TSDomain EstimationDomain
		{
			get { 
                // Returns null while m_spec is still null, that is, before Specification has been
                // read or set.
                if(TS == null || TS.TSData == null || m_spec == null)
                    return null;
                TSDomain span = TS.TSData.Domain;
                if(m_spec.Transform == null)
                    return span;
                // Restricts the series domain to the span given by the transformation part of the
                // specification.
                return span.Select(m_spec.Transform.Span);
			}
		}

		public void Set(TS series, Specification spec)
		{
			// Both setters run without notifying, so a single event can describe the combined
			// change: All when both changed, Data or Spec when only one did, and none otherwise.
			bool ds = SetTS(series, false);
			bool ss = SetSpec(spec, false);
			if(ds && ss) {
				Notify(TSDocumentEvent.All, METHOD);
			} else if(ds) {
				Notify(TSDocumentEvent.Data, null);
			} else if(ss) {
				Notify(TSDocumentEvent.Spec, METHOD);
			}
		}

		public void Set(TS series, Specification spec, TramoSeatsResults rslts)
		{
			bool ds = SetTS(series, false);
			bool ss = SetSpec(spec, false);
			// Assigned after SetSpec, which clears results when the specification changes, so
			// these supplied results survive; the processing itself is not run.
			m_rslts = rslts;
            if (m_rslts != null)
            {
                UpdateCollections();
            }
            else
            {
                // Null results are treated as a failed computation, so Results will not try to
                // compute them.
                m_invalid = true;
            }
			if(ds && ss) {
				Notify(TSDocumentEvent.All, METHOD);
			} else if(ds) {
				Notify(TSDocumentEvent.Data, null);
			} else if(ss) {
				Notify(TSDocumentEvent.Spec, METHOD);
			}
		}

		protected bool SetSpec(Specification spec, bool notify)
		{
			// Only the reference is compared: passing the very instance already stored counts as
			// no change and keeps the results.
			if(m_spec == spec) {
				return false;
			}
            
			if(spec == null)
				m_spec = null;
			else
				m_spec = (Specification) spec.Clone();

			ClearResults(METHOD);
			if(notify) {
				Notify(TSDocumentEvent.Spec, METHOD);
			}
			return true;
		}

		/// <summary>
		/// The argument is not used. Resetting m_invalid lets the next Results read recompute.
		/// </summary>
		public override void ClearResults(string spec) {
			m_rslts = null;
			m_diags = null;
			m_invalid = false;
			ClearCollections();
		}

		public TramoSeatsResults Results {
			get {
				// Computes only when no results are cached and no earlier attempt has failed.
				if(m_rslts == null && ! m_invalid) {
					recalc();
				}
				return m_rslts;
			}
		}

        public TSCollection FinalSeries
        {
            get { return m_finals; }
        }

        public TSCollection StochasticSeries
        {
            get { return m_stoch; }
        }

        public TSCollection PreadjustmentSeries
        {
            get { return m_det; }
        }

        public TSCollection Regressors
        {
            get { return m_regs; }
        }

		private void recalc()
		{
			// Without a series nothing is computed and m_invalid stays false, so each read of
			// Results tries again.
			if(TS == null)
				return;

			m_rslts = null;
			try {
                Monitor mon = new Monitor();
                
				// cannot be called when HasData = None
                if (TS.HasData == TSStatus.Undefined) {
                    TS.Load(TSInformationType.Data);
                }
                TSData data = TS.TSData;

				// Reading Specification here installs the default specification when none is set.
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
			catch {
				m_rslts = null;
				m_invalid = true;
			}
		}

        private void UpdateCollections()
        {
            if (m_rslts == null)
                return;

            // final series
            int i, ii;
            // Entry i of SADocument.FinalSeries fills m_finals[i]; this relies on InitCollections
            // having built the collection from the same list.
            for (i = 0; i < SADocument.FinalSeries.Count; ++i)
            {
                SASeriesInfo s = SADocument.FinalSeries[i];
                TSData d = m_rslts.Decomposition.Series(SASeriesInfo.Convert(s.Component), s.Info);
                if (d != null && (s.Info == ComponentInformation.Forecast || s.Info == ComponentInformation.StdevForecast))
                {
                    // first elt. in decomposition is last obs. of orig. data 
                    // to align correctly, we drop that item
                    d = d.Drop(1, 0);
                }
                m_finals[i].Set(d);
            }
            // stochastic series
            for (ii = 0; ii < SADocument.StochasticSeries.Count; ++ii)
            {
                TSData d = m_rslts.Seats.Decomposition.Series(
                    SASeriesInfo.Convert(SADocument.StochasticSeries[ii].Component),
                    SADocument.StochasticSeries[ii].Info);
                m_stoch[ii].Set(d);
            }
            // deterministic series
            int j;
            for (j = 0; j < SADocument.DeterministicSeries.Count; ++j)
            {
                // Deterministic components are read from the results object itself rather than
                // from a decomposition.
                TSData d = m_rslts.Series(
                    SADocument.DeterministicSeries[j].Component);
                m_det[j].Set(d);
            }
            // regressors
            // estimation span should be extended once
            // => pre-processed data does contain fcasts
            TSDomain estimationSpan = TS.TSData.Domain;
            if (m_spec != null && m_spec.Transform != null)
                estimationSpan = estimationSpan.Select(m_spec.Transform.Span);
            // The span grows by Frequency periods; for example, 120 observations with Frequency 12
            // become 132.
            estimationSpan = new
                TSDomain(estimationSpan.Start,
                         estimationSpan.Length + estimationSpan.Frequency);
            IList<TSData> data = m_rslts.PreProcessing.RegArima.Regressors(estimationSpan);
            // The regressor series are consumed in order, one per dimension of each regression
            // item, so Regressors must return them in the order of X.Items and their dimensions.
            // Series are appended to m_regs, which is emptied only by ClearCollections.
            int count=0;
            foreach (CylaTec.TimeSeries.SimpleTS.Regression.RegressionItem<CylaTec.TimeSeries.SimpleTS.Regression.ITSVariable> item in m_rslts.PreProcessing.RegArima.X.Items)
            {
                for (int subitem = 0; subitem < item.Dim; ++subitem)
                {
                    m_regs.Add(TSFactory.Instance.CreateTS(
                        new TSMoniker(null,null,item.Variable.ItemDescription(subitem) ),
                        null,data[count++]));
                }
            }
        }

        private void ClearCollections()
        {
            ClearCollection(m_finals);
            ClearCollection(m_stoch);
            ClearCollection(m_det);
            ClearCollection(m_other);
            m_regs.Clear();
        }

        private void ClearCollection(TSCollection coll)
        {
            TSData data = null;
            for (int i = 0; i < coll.Count; ++i)
            {
                // A typed null selects the TSData overload of Set, so the series objects stay in
                // the collection while their data are removed.
                coll[i].Set(data);
            }
        }

        /// <summary>
        /// Returns a copy with a new name, the series, a clone of the specification and the
        /// results.
        /// </summary>
        public override object Clone()
        {
            return new TramoSeatsDocument(this);
        }
		/// <summary>
		/// Set when a computation failed or null results were supplied; it blocks recomputation
		/// until ClearResults.
		/// </summary>
		private	bool m_invalid;
        private TramoSeatsResults m_rslts;
        private Specification m_spec;
		private InformationSet m_diags;
        private TSCollection m_finals;
        private TSCollection m_stoch;
        private TSCollection m_det;
        private TSCollection m_other;
        private TSCollection m_regs;
    }

    /// <summary>
    /// Defines the metadata keys and the fixed, ordered component lists that shape every output
    /// collection of a document.
    /// </summary>
    public class SADocument
    {
        public const string SA_CMP = "SA.Cmp";
        public const string SA_INFO = "SA.Info";
        public const string SA_DOC = "SA.Document";
        public const string SA_METHOD = "SA.Method";
        public const string SA_DESC = "SA description";

        public SADocument()
        {
        }
        internal static IList<SASeriesInfo> FinalSeries
        {
            get { return g_finals; }
        }

        internal static IList<SASeriesInfo> StochasticSeries
        {
            get { return g_stoch; }
        }
        
        internal static IList<SASeriesInfo> DeterministicSeries
        {
            get { return g_det; }
        }

        internal static IList<SASeriesInfo> OtherSeries
        {
            get { return g_others; }
        }
        
        /// <summary>
        /// Five final components followed by six forecast and forecast-deviation series. The
        /// Forecast and StdevForecast entries are the ones that UpdateCollections shortens by one
        /// element.
        /// </summary>
        private static SASeriesInfo[] g_finals = new SASeriesInfo[]
        {
            SASeriesInfo.GetInfo(SAComponentType.Y),
            SASeriesInfo.GetInfo(SAComponentType.CSA),
            SASeriesInfo.GetInfo(SAComponentType.CT),
            SASeriesInfo.GetInfo(SAComponentType.CS),
            SASeriesInfo.GetInfo(SAComponentType.CI),

            SASeriesInfo.GetInfo(SAComponentType.Y, ComponentInformation.Forecast),
            SASeriesInfo.GetInfo(SAComponentType.Y, ComponentInformation.StdevForecast),
            SASeriesInfo.GetInfo(SAComponentType.CSA, ComponentInformation.Forecast),
            SASeriesInfo.GetInfo(SAComponentType.CT, ComponentInformation.Forecast),
            SASeriesInfo.GetInfo(SAComponentType.CS, ComponentInformation.Forecast),
            SASeriesInfo.GetInfo(SAComponentType.CI, ComponentInformation.Forecast)
        };

        /// <summary>
        /// Read from the SEATS decomposition: five components followed by eight forecast and
        /// forecast-deviation series.
        /// </summary>
        private static SASeriesInfo[] g_stoch = new SASeriesInfo[]
        {
            SASeriesInfo.GetInfo(SAComponentType.YL),
            SASeriesInfo.GetInfo(SAComponentType.SA),
            SASeriesInfo.GetInfo(SAComponentType.T),
            SASeriesInfo.GetInfo(SAComponentType.S),
            SASeriesInfo.GetInfo(SAComponentType.I),

            SASeriesInfo.GetInfo(SAComponentType.SA, ComponentInformation.Forecast),
            SASeriesInfo.GetInfo(SAComponentType.T, ComponentInformation.Forecast), 
            SASeriesInfo.GetInfo(SAComponentType.S, ComponentInformation.Forecast),
            SASeriesInfo.GetInfo(SAComponentType.I, ComponentInformation.Forecast),
            SASeriesInfo.GetInfo(SAComponentType.SA, ComponentInformation.StdevForecast),
            SASeriesInfo.GetInfo(SAComponentType.T, ComponentInformation.StdevForecast),
            SASeriesInfo.GetInfo(SAComponentType.S, ComponentInformation.StdevForecast),
            SASeriesInfo.GetInfo(SAComponentType.I, ComponentInformation.StdevForecast)
        };

        private static SASeriesInfo[] g_det = new SASeriesInfo[]
            {
                SASeriesInfo.GetInfo(SAComponentType.Yc),
                SASeriesInfo.GetInfo(SAComponentType.YL),
                SASeriesInfo.GetInfo(SAComponentType.YCal),
                SASeriesInfo.GetInfo(SAComponentType.DET),
                SASeriesInfo.GetInfo(SAComponentType.CAL),
                SASeriesInfo.GetInfo(SAComponentType.MHE),
                SASeriesInfo.GetInfo(SAComponentType.OMHE),
                SASeriesInfo.GetInfo(SAComponentType.RMDE),
                SASeriesInfo.GetInfo(SAComponentType.TDE),
                SASeriesInfo.GetInfo(SAComponentType.EE),
                SASeriesInfo.GetInfo(SAComponentType.OT),
                SASeriesInfo.GetInfo(SAComponentType.OS),
                SASeriesInfo.GetInfo(SAComponentType.OI),
                SASeriesInfo.GetInfo(SAComponentType.OTOT),
                SASeriesInfo.GetInfo(SAComponentType.REGY),
                SASeriesInfo.GetInfo(SAComponentType.REGSA),
                SASeriesInfo.GetInfo(SAComponentType.REGT),
                SASeriesInfo.GetInfo(SAComponentType.REGS),
                SASeriesInfo.GetInfo(SAComponentType.REGI),
                SASeriesInfo.GetInfo(SAComponentType.REGTOT),
            };
        /// <summary>
        /// The only entry of OtherSeries, built from a name and a description rather than from a
        /// component type.
        /// </summary>
        private static SASeriesInfo[] g_others = new SASeriesInfo[] 
            { new SASeriesInfo("RES","White-noise residuals")};

        /// <summary>
        /// Names each series by the given string and records only the method and the document in
        /// its metadata.
        /// </summary>
        public static TSCollection Create(IList<string> items, string method, string doc){
            TSCollection coll = TSFactory.Instance.CreateTSCollection();
            foreach (string s in items)
            {
                TS ts = TSFactory.Instance.CreateTS();
                ts.Moniker.Name = s;
                MetaData m = new MetaData();
                m.Dictionary.Add(SA_METHOD, method);
                m.Dictionary.Add(SA_DOC, doc);
                ts.Set(m);
                coll.Add(ts);
            }
            return coll;
        }

        public static TSCollection Create(IList<SASeriesInfo> items, string method, string doc, bool desc)
        {
            TSCollection coll = TSFactory.Instance.CreateTSCollection();
             foreach (SASeriesInfo s in items)
             {
                 TS ts = TSFactory.Instance.CreateTS();
                 // With desc, the description becomes the series name; otherwise the short name is
                 // used and the description is kept under SA_DESC.
                 if (desc)
                 {
                     ts.Moniker.Name = s.ToString();
                 }
                 else
                 {
                     ts.Moniker.Name = s.Name;
                 }
                 MetaData m = new MetaData();
                 m.Dictionary.Add(SA_METHOD, method);
                 m.Dictionary.Add(SA_DOC, doc);
                 m.Dictionary.Add(SA_CMP, s.Component.ToString());
                 m.Dictionary.Add(SA_INFO, s.Info.ToString());
                 if (!desc)
                     m.Dictionary.Add(SA_DESC, s.ToString());
                 ts.Set(m);
                 coll.Add(ts);
             }
             return coll;
        }
    }
}
