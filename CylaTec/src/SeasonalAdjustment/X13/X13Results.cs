using System;

namespace CylaTec.SeasonalAdjustment.X13
{
    using CylaTec.SeasonalAdjustment.SAProcessing;
    using CylaTec.Information;
    using System.Reflection;
    using CylaTec.TimeSeries.SimpleTS.Analysis;
    using CylaTec.TimeSeries.SimpleTS.Data;
    using CylaTec.SeasonalAdjustment.LORSAVAN;

    /// <summary>
    /// Implement the result object of the x13 procedure.
    /// </summary>
    public partial class X13Results : IRegArimaSeasonalAdjustment, ISeasonalAdjustment, ITSDataOutput
    {
        #region Member Variables
        /// <summary>
        /// The preprocessing results.
        /// </summary>
        private RegArimaPreProcessing m_regarima;
        /// <summary>
        /// x11 results.
        /// </summary>
        private X11Results m_x11results;
        /// <summary>
        /// The decomposition of the series.
        /// </summary>
        private Decomposition m_decomposition;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="preprocessing">the regarima preprocessing results</param>
        /// <param name="x11">the results of x11</param>
        public X13Results(RegArimaPreProcessing preprocessing,
                    X11Results x11)
        {
            // The two inputs are stored by reference and not copied.
            m_regarima = preprocessing;
            m_x11results = x11;
            // A log-transformed series yields a multiplicative decomposition and any other yields
            // an additive one; nothing in this class ever fills the decomposition.
            m_decomposition = new Decomposition(
                preprocessing.RegArima.Y.Builder.IsLog ?
                DecompositionMode.Multiplicative :
                DecompositionMode.Additive);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Get the regarima preprocessing results.
        /// </summary>
        public RegArimaPreProcessing PreProcessing
        {
            get { return m_regarima; }
        }

        /// <summary>
        /// Get the x11 results.
        /// </summary>
        public X11Results X11Results
        {
            get { return m_x11results; }
        }

        /// <summary>
        /// Get the decomposition.
        /// </summary>
        public Decomposition Decomposition
        {
            get
            {
                return m_decomposition;
            }
        }

        /// <summary>
        /// Get the mode.
        /// </summary>
        public DecompositionMode Mode
        {
            get
            {
                return m_decomposition.Mode;
            }
        }

        #endregion

        #region IRegArimaSeasonalAdjustment Members

        /// <summary>
        /// A double output stored in doc type <c>Double</c>.
        /// </summary>
        /// <param name="key">the key of the string to be retrieved</param>
        /// <returns>the result or NaN if it's not a double</returns>
        public double Output(string key)
        {
            return m_regarima.Output(key);
        }

        #endregion

        #region ITSDataOutput Members
        /// <summary>
        /// Get the domain of the time series.
        /// </summary>
        public TSDomain Domain
        {
            get
            {
                return m_regarima.RegArima.Y.OriginalData.Domain;
            }
        }

        /// <summary>
        /// Get a TSData series stored in doc type <c>TimeSeries</c>.
        /// </summary>
        /// <param name="key">the key of the string to be retrieved</param>
        /// <returns>the result or null if it fails</returns>
        public TSData TSOutput(string key)
        {
            SAComponentType cmp = SAComponentType.Undefined;
            Type t = typeof(SAComponentType);
            // The key must be the exact name of a public static SAComponentType member, matched
            // case-sensitively; any other name returns null.
            FieldInfo info = t.GetField(key);
            if (info != null)
            {
                cmp = (SAComponentType)info.GetValue(null);
                return Series(cmp);
            }
            return null;
        }
        #endregion

        #region ISeasonalAdjustment Members

        /// <summary>
        /// Get the time series associated with a type.
        /// </summary>
        /// <param name="cmp">the type of component requested</param>
        /// <returns>null if not available, the time series otherwise</returns>
        public TSData Series(SAComponentType cmp)
        {
            switch (cmp)
            {
                case SAComponentType.Y:
                    return m_decomposition.Series(CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Series,
                        ComponentInformation.Value);
                case SAComponentType.S:
                    {
                        TSData data;
                        if (m_x11results.DTables.TryGetValue("D10", out data))
                            return data;
                    }
                    break;
                case SAComponentType.SI:
                    {
                        TSData data;
                        if (m_x11results.DTables.TryGetValue("D8", out data))
                            return data;
                    }
                    break;
                // The C-prefixed components are read from the decomposition and not from the X-11
                // tables.
                case SAComponentType.CS:
                    return m_decomposition.Series(CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Seasonal,
                        ComponentInformation.Value);
                case SAComponentType.SA:
                    {
                        TSData data;
                        if (m_x11results.DTables.TryGetValue("D11", out data))
                            return data;
                    }
                    break;
                case SAComponentType.CSA:
                    return m_decomposition.Series(CylaTec.TimeSeries.SimpleTS.Data.ComponentType.SeasonallyAdjusted,
                        ComponentInformation.Value);
                case SAComponentType.T:
                    {
                        TSData data;
                        if (m_x11results.DTables.TryGetValue("D12", out data))
                            return data;
                    }
                    break;
                case SAComponentType.CT:
                    return m_decomposition.Series(CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Trend,
                        ComponentInformation.Value);
                case SAComponentType.I:
                    {
                        TSData data;
                        if (m_x11results.DTables.TryGetValue("D13", out data))
                            return data;
                    }
                    break;
                case SAComponentType.CI:
                    return m_decomposition.Series(CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Irregular,
                        ComponentInformation.Value);
                // Any other component type is delegated to the RegArima preprocessing.
                default:
                    return m_regarima.Series(cmp);
            }
            return null;
        }
        #endregion

        #region ISubOptions Members

        /// <summary>
        /// Fill the specification details in an information set.
        /// </summary>
        /// <param name="info">the information set</param>
        public void Fill(InformationSet info)
        {
            RegArimaDetails.Fill(m_regarima, info);
        }
        #endregion
    }
}
