namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
	/// <summary>
	/// Regression results.
	/// </summary>
	internal class Regression
	{
		internal Regression()
		{
		}

		// Add an element to the Regression spec
		unsafe internal bool rentry(int *buffer, int size, X12Code code)
		{
			switch(code)
			{
				case X12Code.PDEC:
					// A PDEC entry carries the Easter duration as its first integer.
					m_calendar.EasterDuration = *buffer;
					return true;
			}
			return false;
		}

		// Add an element to the Regression spec
		unsafe internal bool rentry(double *buffer, int size, X12Code code)
		{
			int n;
			switch(code)
			{
				case X12Code.PDTDAY:
				// The first double is a flag; only a nonzero flag is followed by triples. The
				// count comes from the remaining size, for example size 7 gives 2 coefficients.
				if(size > 1 && 0.0 != *buffer)
				{
					n = (size-1)/3;
					m_calendar.SetTD(buffer+1, n);
				}
				// A known code is reported as handled even when there are no values in it.
				return true;
				
				case X12Code.PDEAST:
				if(size > 1 && 0.0 != *buffer)
				{
					// size is 4
					m_calendar.SetEaster(buffer+1);
				}
				return true;

				case X12Code.PDOTHR:
				if(size > 1 && 0.0 != *buffer)
				{
					n = (size-1)/3;
					m_calendar.SetOthers(buffer+1, n);
				}
				return true;
			}

			// Unknown codes are not consumed, so the caller can try other handlers.
			return false;
		}

		/// <summary>
		/// Retrieves the number of regresson coefficients present. Equal to the
		/// number of variables in the model.
		/// </summary>
		internal int RegsCount
		{
			get
			{
				if(m_regs != null)
					return m_regs.Length;
				return 0;
			}
		}

		/// <summary>
		/// Retrieves the n'th regression coefficient (0-based)
		/// </summary>
		/// <returns>A structure containing coefficients</returns>
		internal Coeff RegCoeff(int idx)
		{
			return m_regs[idx];
		}

		internal int MissingsCount
		{
			get
			{
				if(m_missings != null)
					return m_missings.Length;
				return 0;
			}
		}

		internal Missing MissingEstimate(int idx)
		{
			return m_missings[idx];
		}

		internal double[] InterpolatedSeries
		{
			get
			{
				return m_interpolated;
			}
		}

		/// <summary>
		/// Gets the forecasts as calculated
		/// </summary>
		internal double[] Forecast
		{
			get
			{
				return m_fcast;
			}
		}

		/// <summary>
		/// Gets the forecast standard error as calculated
		/// </summary>
		internal double[] ForecastErrors
		{
			get
			{
				return m_fcastse;
			}
		}

		internal Calendar Calendar
		{
			get
			{
				return m_calendar;
			}
		}
		
		private Coeff[] m_regs = null;
		private Missing[] m_missings = null;
		private Calendar m_calendar = new Calendar();

		// Series related stuff, set in preprocess
		private double[] m_interpolated = null;
		private double[] m_fcast = null;
		private double[] m_fcastse = null;
	}
}
