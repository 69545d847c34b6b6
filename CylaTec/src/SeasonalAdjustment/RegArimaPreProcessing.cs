namespace CylaTec.SeasonalAdjustment
{
	using System;
	using SArima;
	using TimeSeries.SimpleTS.Regression;
	using TimeSeries.SimpleTS.Data;
	using Data;

	/// <summary>
	/// Pre-processing results derived from a fitted regression-ARIMA model. Residuals and
	/// likelihood are computed lazily from RegArima and then kept, so replacing RegArima does not
	/// refresh values already computed.
	/// </summary>
	public class RegArimaPreProcessing
	{
		#region Internal regression results

		CylaTec.TimeSeries.SimpleTS.Regression.RegressionModel<SArimaStochasticComponent> m_regarima;

		/// <summary>
		/// Gets or sets the Regression and Arima models
		/// </summary>
		public TimeSeries.SimpleTS.Regression.RegressionModel<SArimaStochasticComponent> RegArima
		{
			get { return m_regarima; }
			set { m_regarima = value; }
		}
		#endregion Internal regression results

		#region Residuals

		Residuals m_residuals;

		/// <summary>
		/// Gets the residuals for the regARIMA output.
		/// </summary>
		public Residuals Residuals
		{
			get
			{
				// Computed on first read; a setter-assigned value is returned unchanged.
				if (m_residuals == null)
					ComputeResiduals();
				return m_residuals;
			}
			set { m_residuals = value; }
		}

		private void ComputeResiduals()
		{
			TimeSeries.SimpleTS.Regression.RegArimaFullResiduals errors = new TimeSeries.SimpleTS.Regression.RegArimaFullResiduals(m_regarima);
			TimeSeries.SimpleTS.Data.TSData res = errors.Residuals;

			// When the model yields no residuals an empty Residuals object is kept, so the getter
			// never returns null after the first read and never retries.
			m_residuals = new TimeSeries.SimpleTS.Regression.Residuals();
			if (res != null)
			{
				// Degrees of freedom use the ARIMA parameters plus regressors, with one extra
				// regressor when a mean is estimated. For example 3 ARIMA parameters, 5 regression
				// variables and a mean give Calc(3, 6).
				int nparameters = m_regarima.StochasticComponent.Arima.Specification.ParametersCount;
				int nxvar = m_regarima.X.VariablesCount;
				if (m_regarima.StochasticComponent.MeanCorrection)
					nxvar += 1;

				m_residuals.Domain = res.Domain;
				m_residuals.Values = res.Values.InternalStorage();
				m_residuals.Calc(nparameters, nxvar);
			}
		}
		#endregion Residuals

		#region Pre-Computed regARIMA Statistics

		private LikelihoodStatistics m_ll;

		/// <summary>
		/// Gets a number pre-computed regression output values
		/// </summary>
		public TimeSeries.SimpleTS.Regression.LikelihoodStatistics Likelihood
		{
			get
			{
				// Computed on first read by estimating again from the current RegArima.
				if (m_ll == null)
					ComputeLL();
				return m_ll;
			}
			set { m_ll = value; }
		}
		internal void ComputeLL()
		{
			DefaultRegArimaEstimation<SArimaModel> e = new DefaultRegArimaEstimation<SArimaModel>();
			e.Estimate(m_regarima, m_regarima.StochasticComponent.Arima.Specification.ParametersCount, null);

			m_ll = e.Statistics;
		}
		#endregion Pre-Computed regARIMA Statistics

		#region Accessors

		/// <summary>
		/// Accessors to regression values.
		/// </summary>
		/// <param name="type">The variable</param>
		/// <note>
		/// Variables
		/// YL               Modified Series               Y only in case prior adjustment is None
		/// YC               Interpolated Series
		/// CAL              Calendar Effect 			      None if additiveSAX or pseudoadditiveSAX
		/// DET              All regression effects (SAXreg1=0)
		/// SAXreg1=1        Otherwise
		/// DETSA            regression         
		/// SAXreg1=0        T + I
		/// DETS             regression Seasonal and CalendarEffect
		/// SAXreg1=1        Otherwise
		/// EE               Easter Effect
		/// MHE              Moving Holiday Effect (same as KI)	  None if EE=1 and SAX series is an additive series
		/// OMHE 		      Other Moving Holiday Effect   			  None if additiveSAX series
		/// OI 			      Additive Outliers		 			        None if OI option not set
		/// OT    			    Transitory Change               None if OT option not set
		/// REGI 		        Irregular Regression Effect				None if regi option not set
		/// REGS             Seasonal Regression effect          None if REGS option not set
		/// REGSA		        Seasonally Adj. Regression effect 	None if REGT option and SAXREGI option not set
		/// SAXreg1=0
		/// REGT			      Trend Regression effect				      None if REGT option not set
		/// REGTOT 		      Trend and OT effect					        None if OT option or REGT option not set
		/// REGY 		        Series Regression effect				    None if REGY option or test is on raw series
		/// RMDE			      Ramadan Holiday Effect				      None if Ramadan variable requested
		/// TDE					    Trading Day Effect 					        None if not included in regressors (or raw)
		/// Y					      Interpolated Series
		/// YL					    Linearized Series
		/// NOTE:
		///      OTOT              includes trend outliers and level shifts
		///      OMHE              Other Moving Holiday         = MHE - (RMDE or EE if present)
		///      Multiple outliers appear aggregated unless the output X11Seats.OutRegEffects is true.
		///      SAXreg1           ARIMA component output is SArimaComponents.
		///      SAXREG1            X12ARIMA Result File form attribute of the ARIMA component
		///      NOT ALL OPTIONS ARE AVAILABLE DUE TO OUTPUT LIMITATION. PLEASE SEE X12ArimaHelper.
		/// </note>
		/// <returns>TSData representing the requested outputs</returns>
		public TSData Series(SAComponentType type)
		{
			TSData regEffect;

			switch (type)
			{
				case SAComponentType.Y: return m_regarima.Y.OriginalData;
				case SAComponentType.Yc: // Interpolated Seriess
					return m_regarima.InterpolatedSeries(false);
				case SAComponentType.YCal:
					TSData m = m_regarima.InterpolatedSeries(false);
					TSData effect = RegressionEffect(SAComponentType.CAL, m_regarima.Y.OriginalData.Domain);
					// Removes the calendar effect in the series scale: divides in log models,
					// where effects are multiplicative, and subtracts otherwise.
					return m_regarima.Y.Builder.IsLog ? m / effect : m - effect;
				case SAComponentType.YL: // Modified Series Y only in case prior adjustment is None
					return m_regarima.LinearizedSeries(false);
				case SAComponentType.L: //Linearized Series
					return m_regarima.LinearizedSeries(true);
			}

			// Any type not handled above falls through to RegressionEffect, which returns null for
			// unknown types.
			regEffect = RegressionEffect(type, m_regarima.Y.OriginalData.Domain);
			return regEffect;
		}

		/// <summary>
		/// Gets a calendar regression coefficient or an ARIMA parameter by its output key.
		/// Returns NaN when the key is unknown or the value is not available.
		/// </summary>
		public double Output(string key)
		{
			switch (key)
			{
				case "Monday": return td(0);
				case "Tuesday": return td(1);
				case "Wednesday": return td(2);
				case "Thursday": return td(3);
				case "Friday": return td(4);
				case "Saturday": return td(5);
				case "Sunday": return td(6);
				case "Week Days": return wd();
				case "Easter": return easter();
				case "Phi[1]": return phi(1);
				case "Phi[2]": return phi(2);
				case "Phi[3]": return phi(3);
				case "Phi[4]": return phi(4);
				case "BPhi[1]": return bphi(1);
				case "Theta[1]": return th(1);
				case "Theta[2]": return th(2);
				case "Theta[3]": return th(3);
				case "Theta[4]": return th(4);
				case "BTheta[1]": return bth(1);
				default: return double.NaN;
			}
		}

		private double easter()
		{
			// With no estimation the coefficients are unavailable and NaN is returned.
			if (m_regarima.Estimation == null)
				return double.NaN;

			RegressionItemSelection<EasterVariable> m_easter = m_regarima.X.Select<EasterVariable>();
			// Only the first Easter regressor is reported.
			return m_easter.ItemsCount == 0 ? double.NaN : m_regarima.Estimation.Coefficients[m_easter[0].Position];
		}

		private double bth(int p)
		{
			SArimaStochasticComponent arma = m_regarima.StochasticComponent;
			// p is 1-based. An order above the model's order gives 0.0, read as an absent
			// coefficient, not NaN. p is assumed to be at least 1.
			return p > arma.BQ ? 0.0 : arma.BTheta[p - 1].Value;
		}

		private double th(int p)
		{
			SArimaStochasticComponent arma = m_regarima.StochasticComponent;
			return p > arma.Q ? 0.0 : arma.Theta[p - 1].Value;
		}

		private double bphi(int p)
		{
			SArimaStochasticComponent arma = m_regarima.StochasticComponent;
			return p > arma.BP ? 0.0 : arma.BPhi[p - 1].Value;
		}

		private double phi(int p)
		{
			SArimaStochasticComponent arma = m_regarima.StochasticComponent;
			return p > arma.P ? 0.0 : arma.Phi[p - 1].Value;
		}

		private double wd()
		{
			if (m_regarima.Estimation == null)
				return double.NaN;

			RegressionItemSelection<GregorianCalendarVariables> m_td = m_regarima.X.Select<GregorianCalendarVariables>();
			// Accepts only a first calendar regressor of dimension 1 or 2; any other dimension
			// gives NaN.
			if (m_td.ItemsCount != 0)
				if (m_td[0].Item.Dim == 1 || m_td[0].Item.Dim == 2)
					return m_regarima.Estimation.Coefficients[m_td[0].Position];
			return double.NaN;
		}

		private double td(int p)
		{
			if (m_regarima.Estimation == null)
				return double.NaN;

			RegressionItemSelection<GregorianCalendarVariables> m_td = m_regarima.X.Select<GregorianCalendarVariables>();
			if (m_td.ItemsCount != 0)
				if (m_td[0].Item.Dim == 6 || m_td[0].Item.Dim == 7)
				{
					// Indices 0 to 5 are read directly as coefficients starting at the regressor's
					// position.
					if (p < 6)
					{
						RC x = m_regarima.Estimation.Coefficients;
						return x[m_td[0].Position + p];
					}

					// The last day is the negative sum of the six estimated ones, so the seven
					// effects sum to zero. For example coefficients 0.1, 0.2, -0.1, 0, 0.05, 0.05
					// give -0.3 for index 6.
					RC effect = m_regarima.Estimation.Coefficients.Range(m_td[0].Position, m_td[0].Position + 6);
					return -effect.Sum();
				}
			return double.NaN;
		}

		/// <summary>
		/// Retrieves a regression series for a given type
		/// </summary>
		/// <param name="type"> </param>
		/// <param name="domain">Domain which will dictate the period for wich the series  will be returned</param>
		/// <returns>
		/// <para>A regrssion effect. The effect is returned in original scale. If possible, it wil avoid
		/// returning additive effects. For example ALL will never return if log. CAL will not either.</para>
		/// <para><remarks>Just because a requested series is not available it will return an empty effect
		/// or null. For examples 'OS' series is not avaliable if seasonal model is not on, whereas 'AO' might
		/// be avaliable if a model is regression with no outlier present at seasonal type</remarks></para></returns>
		public TSData RegressionEffect(SAComponentType type, TSDomain domain)
		{
			// Log models combine effects multiplicatively, others additively; this decides every
			// combination below.
			bool isLog = m_regarima.Y.Builder.IsLog;
			switch (type)
			{
				case SAComponentType.CAL: // Calendar Effect
					return m_regarima.CalendarEffect(domain, false);

				case SAComponentType.DET:
					return m_regarima.RegressionEffects(domain, false);

				case SAComponentType.DETY: //Regression: Series
					return m_regarima.RegEffect<ITSVariable>(domain, ComponentType.Series, false);

				case SAComponentType.DETS: //Regression: Seasonal and Calendar Effect
					TSData rs = m_regarima.RegEffect<ITSVariable>(domain, ComponentType.Seasonal, false);
					TSData rce = m_regarima.RegEffect<ITSVariable>(domain, ComponentType.CalendarEffect, false);

					// Either part may be null when no matching regressors exist; a single part is
					// returned as is, and null only when both are missing.
					if (rs == null && rce == null) return null;
					if (rs == null) return rce;
					if (rce == null) return rs;

					return isLog ? rs * rce : rs + rce;

				case SAComponentType.DETT: // Regression: Trend
					return m_regarima.RegEffect<ITSVariable>(domain, ComponentType.Trend, false);

				case SAComponentType.DETI: // Regression: Irregular
					return m_regarima.RegEffect<ITSVariable>(domain, ComponentType.Irregular, false);

				case SAComponentType.DETSA: //Regression: Seasonally Adjusted
					TSData rt = m_regarima.RegEffect<ITSVariable>(domain, ComponentType.Trend, false);
					TSData ri = m_regarima.RegEffect<ITSVariable>(domain, ComponentType.Irregular, false);

					if (rt == null && ri == null) return null;
					if (rt == null) return ri;
					if (ri == null) return rt;

					return isLog ? rt * ri : rt + ri;

				case SAComponentType.EE: // Easter Effect
					return m_regarima.RegEffect<EasterVariable>(domain, false, ComponentType.Seasonal);

				case SAComponentType.MHE:
					return m_regarima.RegEffect<IMovingHoliday>(domain, false, ComponentType.Seasonal);

				case SAComponentType.OI:// Additive Outliers
					return m_regarima.OutliersEffect(domain, ComponentType.Irregular, false);

				case SAComponentType.OMHE: // Other Moving Holiday         = MHE - (RMDE or EE if present)
					TSData mhe = m_regarima.RegEffect<IMovingHoliday>(domain, false, ComponentType.Seasonal);
					if (mhe == null)
						return null;

					TSData ee = m_regarima.RegEffect<EasterVariable>(domain, false, ComponentType.Seasonal);
					// Easter and Ramadan effects are taken out of the moving-holiday total,
					// dividing in log models and subtracting otherwise.
					if (ee != null)
						mhe = isLog ? mhe / ee : mhe - ee;

					TSData rmd = m_regarima.RegEffect<RamadanVariable>(domain, false, ComponentType.Seasonal);
					if (rmd != null)
						mhe = isLog ? mhe / rmd : mhe - rmd;

					return mhe;

				case SAComponentType.OS:
					return m_regarima.OutliersEffect(domain, ComponentType.Seasonal, false);

				case SAComponentType.OT:
					return m_regarima.OutliersEffect(domain, ComponentType.Trend, false);

				case SAComponentType.OTOT:
					return m_regarima.OutliersEffect(domain, false);

				case SAComponentType.REGI: // Irregular Regression Effect             
					return m_regarima.RegEffect<ITSRegVariable>(domain, ComponentType.Irregular, false);

				case SAComponentType.REGS: // Seasonal Regression effect
					TSData rs2 = m_regarima.RegEffect<ITSRegVariable>(domain, ComponentType.Seasonal, false);
					TSData rce2 = m_regarima.RegEffect<ITSRegVariable>(domain, ComponentType.CalendarEffect, false);

					if (rs2 == null && rce2 == null) return null;
					if (rs2 == null) return rce2;
					if (rce2 == null) return rs2;

					return isLog ? rs2 * rce2 : rs2 + rce2;

				case SAComponentType.REGSA:  //Seasonally Adj. Regression effect
					TSData rt2 = m_regarima.RegEffect<ITSRegVariable>(domain, ComponentType.Trend, false);
					TSData ri2 = m_regarima.RegEffect<ITSRegVariable>(domain, ComponentType.Irregular, false);

					if (rt2 == null && ri2 == null) return null;
					if (rt2 == null) return ri2;
					if (ri2 == null) return rt2;

					return isLog ? rt2 * ri2 : rt2 + ri2;

				case SAComponentType.REGT: // Trend Regression effect
					return m_regarima.RegEffect<ITSRegVariable>(domain, ComponentType.Trend, false);

				case SAComponentType.REGTOT: // Trend and OT effect
					return m_regarima.RegEffect<ITSRegVariable>(domain, false, ComponentType.CalendarEffect);

				case SAComponentType.REGY:
					return m_regarima.RegEffect<ITSRegVariable>(domain, ComponentType.Series, false);

				case SAComponentType.RMDE: // Ramadan Holiday Effect
					return m_regarima.RegEffect<RamadanVariable>(domain, false, ComponentType.Seasonal);

				case SAComponentType.TDE: // Trading Day Effect
					return m_regarima.TradingDaysEffect(domain, false);
			}
			return null;
		}

		#endregion Accessors

		#region Functionality

		public RegArimaPreProcessing()
		{
		}
		#endregion Functionality
	}
}
