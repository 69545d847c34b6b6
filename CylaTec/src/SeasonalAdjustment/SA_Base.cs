using System.Collections.Generic;
#region using TSTookit namespaces
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Information;
using CylaTec.TimeSeries.SimpleTS.Regression;
#endregion

namespace CylaTec.SeasonalAdjustment

{
    #region class SAForecasts
    /// <summary>
    /// Class containing the informations that describes the forecasted components
    /// of a time series.
    /// </summary>
    /// <remarks> This Class is generic. it is tretained to be used by various seasonal adjustment methods, through
    /// the use of the ISASpecification in the second constructor. </remarks>
    public class SAForecasts : ISASpecification 
    {
        #region Methods (public)


        #region Clone
        /// <summary>
        /// Clone the colletondata object, using a deep copy constructor
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new SAForecasts(this);
        }

        public IList<string> Summary()
        {
            return new string[0];
        }
        #endregion Clone

        #endregion

        #region Constructors
        

        #region Deep Copy Constructor
        /// <summary>
        /// Create a copy of the given forecasts
        /// </summary>
        /// <param name="sf">The forecasts to copy</param>
        public SAForecasts(SAForecasts sf)
        {
            m_mul = sf.m_mul;
            m_seas = sf.m_seas;
            m_cal = sf.m_cal;
            // The method is deep-copied, while the series are shared by reference.
            m_method  = (ISASpecification) sf.m_method.Clone ();
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Create the forecasts for the given method and seasonal adjustment results
        /// </summary>
        /// <param name="method">The seasonal adjustment specification</param>
        /// <param name="rslt">The seasonal adjustment results</param>
        public SAForecasts(ISASpecification method , ISeasonalAdjustment rslt )
        {
            // Only the decomposition mode is taken from the results. The seasonal and calendar
            // series stay null.
            m_mul = (rslt.Mode == DecompositionMode.Multiplicative);

            m_method = method ;
            return ;

        }
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// Context used to lookup calendar
        /// </summary>
        public TSContext Context
        {
            get { return m_method .Context ;}
            set {  m_method.Context  = value ;}
        }
        #endregion

        #region Members (private)
        bool m_mul;
        TSData m_seas;
        TSData m_cal;
        ISASpecification m_method  ;

        #endregion

    }
    #endregion

    #region SimpleSACollectionData
    /// <summary>
    /// Collection of Seasonal/ARIMA models results
    /// </summary>
    public partial class SimpleSADecomposition :  ISeasonalAdjustment 
    {
        #region Constructors

        #region Default Constructor
        /// <summary>
        /// Create an empty collection of Seasonal Adjustment data
        /// </summary>
        public SimpleSADecomposition()
        {
            return ;
        }
        #endregion

        #endregion

        #region TSDataCollection  members
        public void Fill(InformationSet info)
        {
        }

        #endregion

        #region Members (private)
        #endregion;


    }
    #endregion

}
