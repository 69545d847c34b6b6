/*
 * Stores the series produced by a seasonal decomposition, keyed by component type and kind of
 * information, and records the decomposition mode given at construction. Estimators fill it
 * through AddSeries, and callers read it back through Series or the two shortcut accessors. Each
 * reader returns null for any pair not yet stored. A static table, built on first use, maps
 * component types to display names.
 */
using System.Collections.Generic;

using CylaTec.TimeSeries.SimpleTS.Data ;

namespace CylaTec.SeasonalAdjustment {
    public class Decomposition {
      /// <summary>
      /// Only trend, seasonal and irregular are listed, so the raw series and the seasonally
      /// adjusted series can be stored but are not reported by Components.
      /// </summary>
      private static         ComponentType[]                       g_cmps = new ComponentType[] { ComponentType.Trend    , ComponentType.Seasonal , ComponentType.Irregular };

      private static Dictionary<ComponentType, string>             g_dic ;

      internal       Dictionary<SaId, TimeSeries.SimpleTS.Data.TSData> m_series ;
      
      private        DecompositionMode                             m_mode;

      public Decomposition (DecompositionMode mode) {
        m_series = new Dictionary<SaId, TimeSeries.SimpleTS.Data.TSData>()   ;
        m_mode = mode ;
      }

      public TimeSeries.SimpleTS.Data.TSData Series (ComponentType ctype, ComponentInformation info) {
        TimeSeries.SimpleTS.Data.TSData result ;
        if ( m_series.TryGetValue (new SaId (ctype, info), out result) ) {
          return result ;
        } else {
          return null ;
        }
      }

      public IList<ComponentType> Components { get { return g_cmps ; } }

      public TimeSeries.SimpleTS.Data.TSData SeasonalComponent() {
        TimeSeries.SimpleTS.Data.TSData result ;
        if ( m_series.TryGetValue (new SaId (ComponentType.Seasonal, ComponentInformation.Value), out result) ) {
          return result ;
        } else {
          return null ;
        }
      }

      public TimeSeries.SimpleTS.Data.TSData SeasonallyAdjustedSeries() {
          TimeSeries.SimpleTS.Data.TSData result;
        if ( m_series.TryGetValue(new SaId(ComponentType.SeasonallyAdjusted, ComponentInformation.Value), out result) ) {
          return result ;
        } else {
          return null ;
        }
      }

      public void AddSeries (TimeSeries.SimpleTS.Data.TSData ts, ComponentType ctype, ComponentInformation info) {
        SaId id = new SaId (ctype, info) ;
        // Removing the old entry first lets a second call with the same type and information
        // replace the earlier series, where a plain Add would throw.
        if ( m_series.ContainsKey (id) )
          m_series.Remove (id) ;

        m_series.Add (id, ts) ;
      }

      /// <summary>
      /// The name table is built on the first call, and a type absent from it makes the indexer
      /// throw KeyNotFoundException.
      /// </summary>
      public static string ComponentDescription (ComponentType cmp) {
        if ( g_dic == null ) {
          InitDictionnary () ;
        }

        return g_dic[cmp] ;
      }

      public DecompositionMode Mode { get { return m_mode; } }

      private static void InitDictionnary () {
        g_dic = new Dictionary<ComponentType, string>() ;
        g_dic.Add (ComponentType.Series              , "Series"              ) ;
        g_dic.Add (ComponentType.Trend               , "Trend"               ) ;
        g_dic.Add (ComponentType.Seasonal            , "Seasonal"            ) ;
        g_dic.Add (ComponentType.SeasonallyAdjusted  , "Seasonally adjusted" ) ;
        g_dic.Add (ComponentType.Irregular           , "Irregular"           ) ; 
      }

    }
}
