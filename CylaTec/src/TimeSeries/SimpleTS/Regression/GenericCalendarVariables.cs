/*
 * Supplies calendar-effect regression variables in two forms behind the same ICalendarVariables
 * interface. GregorianCalendarVariables holds only a day-of-week kind, a length-of-period kind and
 * an ICalendarProvider. It forwards the data, dimension and item-description requests to that
 * provider. UserDefinedCalendarVariables wraps an array of single-series variables, one regression
 * column each, and takes its frequency, domain and significance from the first of them. Both
 * report a calendar-effect component, and their clones reuse the same provider or variable
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// Class to hold gregorian calendar variables.
    /// </summary>
    public class GregorianCalendarVariables : ICalendarVariables
    {
        #region --- Members ---------

        /// <summary>
        /// Shared, not copied, by the copy constructor and Clone, so every clone uses the same
        /// provider instance.
        /// </summary>
        ICalendarProvider m_provider;
        DayOfWeekType m_dkind;
        LengthOfPeriodType m_pkind;

        #endregion

        #region --- Initializers ---------

        /// <summary>
        /// Builds the variables on a new DefaultCalendarProvider.
        /// </summary>
        public static GregorianCalendarVariables Default( DayOfWeekType dkind, LengthOfPeriodType lkind )
        {
            GregorianCalendarVariables tdgroup = new GregorianCalendarVariables( 
                new DefaultCalendarProvider(), dkind, lkind );
            return tdgroup;
        }

        public GregorianCalendarVariables( ICalendarProvider provider, DayOfWeekType dkind, LengthOfPeriodType pkind )
        {
            m_provider = provider;
            m_dkind = dkind;
            m_pkind = pkind;      
        }

        public GregorianCalendarVariables( GregorianCalendarVariables group )
        {
            m_provider = group.m_provider;
            m_dkind = group.m_dkind;
            m_pkind = group.m_pkind;
        }

        #endregion

        #region --- IList Members ---------

        /// <summary>
        /// Delegates entirely to the provider, which fills the entries of data from index start
        /// onward for the domain and the two stored kinds.
        /// </summary>
        public void Data( TSDomain domain, IList<RC> data, int start )
        {
            m_provider.CalendarData( m_dkind, m_pkind, domain, data, start );
        }

        public ComponentType Component
        {
            get { return ComponentType.CalendarEffect; }
        }

        public String Description
        {
            get
            {
                // Only these two day-of-week kinds have a description; any other kind yields an
                // empty string.
                switch (m_dkind)
                {
                    case DayOfWeekType.WorkingDays : return "Working days";
                    case DayOfWeekType.TradingDays: return "Trading days";
                    default:return "";
                }
            }
        }

        #endregion

        #region --- ICommonMember Members ---------

        public String ItemDescription( int item )
        {
            // Items 0 to ndesc-1 are the day-of-week regressors and item ndesc is the
            // length-of-period regressor. For example, with 6 day-of-week items, item 6 asks the
            // provider about the period kind, and item 7 or beyond returns an empty string.
            int ndesc = m_provider.TDCount( m_dkind );

            if (item < ndesc ) return m_provider.GetDescription( m_dkind, item ); 
            if (item == ndesc ) return m_provider.GetDescription( m_pkind ); 
            return "";
        }

        #endregion
        #region --- ICloneable Members ---------

        public object Clone()
        {
            return new GregorianCalendarVariables( this );
        }

        #endregion

        #region --- Properties ---------

        public DayOfWeekType DayOfWeek { get { return m_dkind; } }
        public LengthOfPeriodType LengthOfPeriod { get { return m_pkind; } }
        public ICalendarProvider Provider { get { return m_provider; } }
        /// <summary>
        /// The number of regression columns, as decided by the provider for this pair of kinds.
        /// </summary>
        public int Dim { get { return m_provider.Dim( m_dkind, m_pkind ); } }
        /// <summary>
        /// Not tied to any definition frequency or domain: fixed at 0 and null.
        /// </summary>
        public int DefinitionFrequency { get { return 0; } }
        public TSDomain DefinitionDomain { get { return null; } }

        #endregion

        #region --- Operators ---------

        public bool Equals( ITSVariable other )
        {
            GregorianCalendarVariables gcv = other as GregorianCalendarVariables;
            if( gcv == null ) return false;
            // Needs the same two kinds and an equal provider; any other ITSVariable type,
            // including UserDefinedCalendarVariables, is unequal.
            return m_dkind == gcv.m_dkind && m_pkind == gcv.m_pkind && gcv.m_provider.Equals( m_provider );
        }

        public bool IsSignificant( CylaTec.TimeSeries.SimpleTS.Data.TSDomain domain )
        {
            // Reported as significant for every domain.
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Class to hold generic calendar variable.
    /// </summary>

    public class UserDefinedCalendarVariables : ICalendarVariables
    {
        #region --- Members ---------

        /// <summary>
        /// One variable per regression column, so Dim is the array length.
        /// </summary>
        AbstractSingleTSVariable[] m_data;

        #endregion

        #region --- Initializers ---------

        public UserDefinedCalendarVariables( IList<AbstractSingleTSVariable> data )
        {
            // ToArray gives a private array, though the variable objects themselves stay shared
            // with the caller's list.
            m_data = data.ToArray();
        }

        #endregion

        #region --- Property implementors ---------

        /// <summary>
        /// This member and the two below read only the first variable, so an empty list makes them
        /// throw IndexOutOfRangeException.
        /// </summary>
        public int DefinitionFrequency { get { return m_data[0].DefinitionFrequency; } }

        public TSDomain DefinitionDomain { get { return m_data[0].DefinitionDomain; } }

        public bool IsSignificant( CylaTec.TimeSeries.SimpleTS.Data.TSDomain domain )
        {
            return m_data[0].IsSignificant( domain );
        }

        public int Dim
        {
            get { return m_data.Length; }
        }

        #endregion

        #region --- ITSVariable Members ---------

        public String Description { get { return "User-defined trading days";} }

        /// <summary>
        /// Unlike the Gregorian case, an idx outside 0 to Dim-1 throws instead of returning an
        /// empty string.
        /// </summary>
        public String ItemDescription( int idx ) { return m_data[idx].Description; }

        /// <summary>
        /// Gets the defined variable 
        /// </summary>
        /// <param name="domain">Time domain</param>
        /// <param name="data">Data list where variable is to be stored.</param>
        /// <param name="start">Start index into data list where variable goes</param>
        public void Data( TSDomain domain, IList<RC> data, int start )
        {
            for( int i=0 ; i<m_data.Length ; i++ )
            {
                // Variable i writes entry start+i, starting from the domain's first period, so
                // data needs at least start+Dim entries.
                m_data[i].Data( domain.Start, data[start+i] );
            }
        }

        public ComponentType Component
        {
            get { return ComponentType.CalendarEffect; }
        }

        #endregion

        #region --- IEquatable<ITSVariable> Members ---------

        public bool Equals( ITSVariable other )
        {
            UserDefinedCalendarVariables udtd = other as UserDefinedCalendarVariables;
            if( udtd == null ) return false;
            // Equality is delegated to LEquals over the two variable arrays.
            return CylaTec.Utilities.Utilities.LEquals( udtd.m_data, this.m_data );
        }

        #endregion

        #region --- ICloneable Members ---------

        public object Clone()
        {
            // The constructor copies the array, so the clone gets its own array over the same
            // variable objects.
            return new UserDefinedCalendarVariables( m_data );
        }

        #endregion
    }
}
