using System ;
using CylaTec.TimeSeries.SimpleTS.Data ;
using CylaTec.TimeSeries.SimpleTS.Regression ;
using CylaTec.TimeSeries.SimpleTS.Analysis ;
using CylaTec.SeasonalAdjustment.X13 ;
using CylaTec.Information ;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
	/// <summary>
	/// Summary description for TramoSeatsResults.
	/// </summary>
	public class TramoSeatsResults : IRegArimaSeasonalAdjustment
	{
		#region build the decomposition results
		#region workers
		Decomposition                                    m_finals ;
        #endregion
        /// <summary>
		/// build the decomposition results
		/// </summary>
		internal void Load (TSData series, Specification spec, C2Net.Results rslts)
		{
			bool uselog = rslts.IsLogTransformed ;
			// A log-transformed series gives a multiplicative decomposition, otherwise additive.
			m_finals = new Decomposition (uselog ? DecompositionMode.Multiplicative : DecompositionMode.Additive) ;
			// seats. before tramo because of base
			m_seats.Load (series, uselog, m_base, rslts) ;
			// tramo
			m_tramo.Load (series, spec, m_base, rslts) ;
			// The final components are written into m_finals last, after both seats and tramo have
			// been loaded; the original series is then added as the Series component.
			rslts.FinalComponents.Load (series.Domain, m_finals, m_base, rslts.IsLogTransformed) ;
			m_finals.AddSeries (series, ComponentType.Series, ComponentInformation.Value) ;
		}
		#endregion
		#region IRegArimaSeasonalAdjustment Members

		public double Base
		{
			get { return m_base ; }
			set { m_base = value ; }
		}

		public RegArimaPreProcessing PreProcessing
		{
			get { return m_tramo ; }
		}

		public SeatsResults Seats
		{
			get { return m_seats ; }
		}

		#endregion

		#region workers
		double m_base = 1 ;
		TramoResults m_tramo = new TramoResults ();
		SeatsResults m_seats = new SeatsResults () ;
		#endregion

		#region ISeasonalAdjustment Members

		/// <summary>
		/// the decomposition matrix
		/// </summary>
		public Decomposition Decomposition
		{
			get { return m_finals ; }
		}

		/// <summary>
		/// decomposition mode. RegArima mode otherwise
		/// </summary>
		public DecompositionMode Mode
		{
			// Unlike m_finals, which Load builds from rslts, this reads the mode from the Tramo
			// RegArima transform.
			get { return m_tramo.RegArima.Y.Builder.IsLog ? DecompositionMode.Multiplicative : DecompositionMode.Additive ; }
		}

		/// <summary>
		/// return time series either in from SAComponentType, or TramoResultsType.
		/// </summary>
		/// <param name="cmp"></param>
		/// <returns></returns>
		public TSData Series (SAComponentType cmp)
		{
			switch (cmp)
			{
				// The C-prefixed types read the final decomposition, and the plain letters read
				// the Seats decomposition.
				case SAComponentType.Y:
					return m_finals.Series (ComponentType.Series, ComponentInformation.Value) ;
				case SAComponentType.CS:
					return m_finals.Series (ComponentType.Seasonal, ComponentInformation.Value) ;
				case SAComponentType.CSA:
					return m_finals.Series (ComponentType.SeasonallyAdjusted, ComponentInformation.Value) ;
				case SAComponentType.CT:
					return m_finals.Series (ComponentType.Trend, ComponentInformation.Value) ;
				case SAComponentType.CI:
					return m_finals.Series (ComponentType.Irregular, ComponentInformation.Value) ;
				case SAComponentType.S:
					return m_seats.Decomposition.Series (ComponentType.Seasonal, ComponentInformation.Value) ;
				case SAComponentType.SA:
					return m_seats.Decomposition.Series (ComponentType.SeasonallyAdjusted, ComponentInformation.Value) ;
				case SAComponentType.T:
					return m_seats.Decomposition.Series (ComponentType.Trend, ComponentInformation.Value) ;
				case SAComponentType.I:
					return m_seats.Decomposition.Series (ComponentType.Irregular, ComponentInformation.Value) ;
			}
			// Any component not listed above is passed to the Tramo results.
			return m_tramo.Series (cmp) ;
		}

		#endregion

		#region ITSDataOutput Members

		/// <summary>
		/// returns the contect of the object, actually TR, Y, YC and LY
		/// </summary>
		public System.Collections.Generic.IList<string> TSContent
		{
			get { throw new NotImplementedException() ; }
		}

		/// <summary>
		/// content of the information set
		/// </summary>
		public System.Collections.Generic.IList<string> Content
		{
			get { throw new NotImplementedException() ; }
		}

		/// <summary>
		/// Returns the partial outputs, which are time series.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public TSData TSOutput(string key)
		{
			// "F" and "Fe" give the forecasts of the series and their standard deviations.
			if (key == "F")
				return m_finals.Series (ComponentType.Series, ComponentInformation.Forecast) ;
			if (key == "Fe")
				return m_finals.Series (ComponentType.Series, ComponentInformation.StdevForecast) ;
			SAComponentType t = SAComponentType.Undefined ;
			Type type = typeof (SAComponentType) ;
			// Any other key is matched against an SAComponentType member name; keys are
			// case-sensitive, and an unknown key gives null.
			System.Reflection.FieldInfo info = type.GetField (key) ;
			if (info != null)
			{
				t = (SAComponentType)info.GetValue (null) ;
				return Series (t) ;
			}
			return null ;
		}

		/// <summary>
		/// Returns a scalar output
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public double Output (string key)
		{
			return m_tramo.Output (key) ;
		}

		/// <summary>
		/// returns the domain for this series. Utility property for all time series outputs.
		/// </summary>
		public TSDomain Domain
		{
			get { return m_tramo.RegArima.Y.OriginalData.Domain ; }
		}

		/// <summary>
		/// fills an information set with the series output. Creates the hierarchy as required.
		/// </summary>
		/// <param name="info"></param>
		public void Fill(InformationSet info)
		{
			// The span is taken from the final Series component, so Load must have run first.
			TSDomain d = this.Series (SAComponentType.Y).Domain;
			InformationSet dom = info.SubSet ("span") ;
			dom.Set<TSPeriod> ("start", d.Start) ;
			dom.Set<TSPeriod> ("end", d.LastPeriod) ;
			dom.Set<int> ("n", d.Length) ;

			info.Set<SAProcessing.SAMethod>("method", SAProcessing.SAMethod.TramoSeats);
			info.Set<DecompositionMode> ("decomposition", m_finals.Mode) ;
			CylaTec.SeasonalAdjustment.SAProcessing.RegArimaDetails.Fill (this.PreProcessing, info) ;
		}
		#endregion
	}
}
